/*
 * Coroutines that wait a given number of seconds and then show or hide a UI element, destroy a
 * popup, remove a popup or clamp a draggable panel. Each runs only when started with
 * StartCoroutine, and WaitForSeconds counts scaled time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class CUI : MonoBehaviour
{
	/// <summary>
	/// The first nine values form a 3x3 screen grid row by row, so E_MID_CENTER is 4; E_TARGET is
	/// 9.
	/// </summary>
	public enum E_MOVING_UI_POSITION
	{
		E_TOP_LEFT,
		E_TOP_CENTER,
		E_TOP_RIGHT,
		E_MID_LEFT,
		E_MID_CENTER,
		E_MID_RIGHT,
		E_BOT_LEFT,
		E_BOT_CENTER,
		E_BOT_RIGHT,
		E_TARGET
	}

	public enum e_GoogleLogin
	{
		patch,
		showGoogleMenu,
		showAchievement,
		showLeaderboard,
		showCloudMenu,
		showCloudSave,
		showCloudLoad,
		option
	}

	public IEnumerator SetDelayActiveUI(float fdelay, string strUI, bool b)
	{
		yield return new WaitForSeconds(fdelay);
		this.ActiveUI(strUI, b, true);
	}

	public IEnumerator SetDestroyPopup(GameObject obj, float fdelay)
	{
		yield return new WaitForSeconds(fdelay);
		UnityEngine.Object.Destroy(obj);
	}

	public IEnumerator SetDelayRemovePopupUI(float fdelay)
	{
		yield return new WaitForSeconds(fdelay);
		this.RemovePopupUI("Equipment_up_set(Clone)");
	}

	public IEnumerator SetDragablePanel(float fdelay, string strDraggablePanel)
	{
		yield return new WaitForSeconds(fdelay);
		// The bounds clamp runs only when SetUIDraggablePanel returns true.
		if (!this.SetUIDraggablePanel(strDraggablePanel))
		{
			yield break;
		}
		this.selectedDraggablePanel.RestrictWithinBoundsForce();
		yield break;
	}
}
