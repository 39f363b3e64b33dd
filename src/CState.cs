using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's states: which screen runs (GameState), the battle's event state and its timed changes
/// (applied by CEventStateManager), the patch screen's step and the device checks it runs.
/// </summary>
public class CState
{
	public enum GAME_STATE
	{
		GAME_STATE_PATCH = 0,
		GAME_STATS_TITLE,
		GAME_STATE_MAIN,
		GAME_STATE_LOADING,
		GAME_STATE_PLAY,
		GAME_STATE_RESULT,
	}

	public enum E_EVENT_STATES
	{
		ESTATE_NONE = 0,
		ESTATE_INIT,
		ESTATE_INTRO,
		ESTATE_BOSS_APPEAR,
		ESTATE_PLAYING,
		ESTATE_CONTINUE,
		ESTATE_RESULT,
		ESTATE_END_GAME,
	}

	/// <summary>
	/// The patch screen's steps in the order it runs them; max is the last (nothing left to do).
	/// </summary>
	public enum E_PATCH_STATE
	{
		kakaoLogo = 0,
		companyLogo,
		termsCheck,
		deviceCheck,
		versionCheck,
		fileCheck,
		kakao,
		max,
	}

	/// <summary>
	/// The device checks in the order the patch screen runs them.
	/// </summary>
	public enum e_deviceCheck
	{
		defaultLanguage = 0,
		checkNetworkState,
		checkVersion,
		initPaymentSystem,
		checkSign,
		checkLVL,
	}

	/// <summary>
	/// Seconds a device check may wait for its answer before the retry popup shows.
	/// </summary>
	private const string DEVICE_CHECK_WAIT_SEC = "10";

	private GAME_STATE m_eGameState = GAME_STATE.GAME_STATE_PATCH;
	public GAME_STATE GameState { get { return m_eGameState; } set { m_eGameState = value; } }

	#region Event state
	private E_EVENT_STATES m_eCurrentEvent = E_EVENT_STATES.ESTATE_NONE;
	/// <summary>
	/// The state before the current one.
	/// </summary>
	public E_EVENT_STATES m_ePreviousEvent = E_EVENT_STATES.ESTATE_NONE;

	/// <summary>
	/// The event state in force; setting another one keeps the old one in m_ePreviousEvent.
	/// </summary>
	public E_EVENT_STATES debug_current_state
	{
		get { return m_eCurrentEvent; }
		set
		{
			if (value != m_eCurrentEvent)
				m_ePreviousEvent = m_eCurrentEvent;
			m_eCurrentEvent = value;
		}
	}

	/// <summary>
	/// The state asked for; it comes into force at state_event_change_begin_time.
	/// </summary>
	public E_EVENT_STATES state_event = E_EVENT_STATES.ESTATE_NONE;
	public float state_event_change_begin_time = 0f;
	/// <summary>
	/// The state to go back to at state_event_change_end_time (0: no return planned).
	/// </summary>
	public E_EVENT_STATES debug_last_state = E_EVENT_STATES.ESTATE_NONE;
	public float state_event_change_end_time = 0f;
	public float debug_update_time = 0f;

	/// <summary>
	/// Asks for a state from now; AddEventStateChangeTime delays it.
	/// </summary>
	public void ChangeEventState(E_EVENT_STATES eState)
	{
		state_event = eState;
		state_event_change_begin_time = Time.time;
	}

	/// <summary>
	/// Delays the asked-for state by fTime seconds: from now when bFromNow, else from the time set.
	/// </summary>
	public void AddEventStateChangeTime(float fTime, bool bFromNow = false)
	{
		if (bFromNow)
			state_event_change_begin_time = Time.time + fTime;
		else
			state_event_change_begin_time += fTime;
	}

	/// <summary>
	/// A new stage starts with no event state and plays from its first frame.
	/// </summary>
	public void InitGamePlayState()
	{
		m_eGameState = GAME_STATE.GAME_STATE_PLAY;
		m_eCurrentEvent = E_EVENT_STATES.ESTATE_NONE;
		m_ePreviousEvent = E_EVENT_STATES.ESTATE_NONE;
		state_event = E_EVENT_STATES.ESTATE_NONE;
		debug_last_state = E_EVENT_STATES.ESTATE_NONE;
		state_event_change_begin_time = 0f;
		state_event_change_end_time = 0f;
		debug_update_time = 0f;
	}
	#endregion

	#region Patch state
	public E_PATCH_STATE m_ePatchState = E_PATCH_STATE.kakaoLogo;
	public E_PATCH_STATE m_eNewPatchState = E_PATCH_STATE.kakaoLogo;
	/// <summary>
	/// m_eNewPatchState comes into force once Time.time reaches this.
	/// </summary>
	public float m_fSkipLogoTime = 0f;
	#endregion

	#region Device check
	private e_deviceCheck m_eDeviceCheck = e_deviceCheck.defaultLanguage;
	private Dictionary<e_deviceCheck, bool> m_dicTryDeviceCheck = new Dictionary<e_deviceCheck, bool>();
	private Dictionary<e_deviceCheck, bool> m_dicReceiveDeviceCheck = new Dictionary<e_deviceCheck, bool>();

	public void SetDeviceCheck(e_deviceCheck eCheck)
	{
		m_eDeviceCheck = eCheck;
	}

	public e_deviceCheck GetDeviceCheck()
	{
		return m_eDeviceCheck;
	}

	/// <summary>
	/// A check sent waits for its answer: if none comes in time, the UI offers to try again. false
	/// lets the check be sent again.
	/// </summary>
	public void SetTryDeviceCheck(e_deviceCheck eCheck, bool bTry, CUI cUI)
	{
		m_dicTryDeviceCheck[eCheck] = bTry;
		m_dicReceiveDeviceCheck[eCheck] = false;
		if (cUI == null)
			return;

		cUI.StopCoroutine("IE_TryDeviceCheck");
		if (bTry)
			cUI.StartCoroutine("IE_TryDeviceCheck", DEVICE_CHECK_WAIT_SEC);
	}

	public bool GetTryDeviceCheck(e_deviceCheck eCheck)
	{
		bool bTry;
		return m_dicTryDeviceCheck.TryGetValue(eCheck, out bTry) && bTry;
	}

	public void SetReceiveDeviceCheck(e_deviceCheck eCheck, bool bReceive, CUI cUI)
	{
		m_dicReceiveDeviceCheck[eCheck] = bReceive;
		if (cUI != null && bReceive)
			cUI.StopCoroutine("IE_TryDeviceCheck");
	}

	public bool GetReceiveDeviceCheck(e_deviceCheck eCheck)
	{
		bool bReceive;
		return m_dicReceiveDeviceCheck.TryGetValue(eCheck, out bReceive) && bReceive;
	}

	/// <summary>
	/// All checks done: the next patch screen runs them again from the first.
	/// </summary>
	public void ClearDeviceCheck(CUI cUI)
	{
		if (cUI != null)
			cUI.StopCoroutine("IE_TryDeviceCheck");
		m_dicTryDeviceCheck.Clear();
		m_dicReceiveDeviceCheck.Clear();
		m_eDeviceCheck = e_deviceCheck.defaultLanguage;
	}
	#endregion
}
