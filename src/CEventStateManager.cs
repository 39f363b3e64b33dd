/*
 * Keeps the shared CState event state in step once per update. A requested state_event becomes
 * current once its begin time arrives. A current state that differs from debug_last_state reverts
 * to it after a positive end time passes. Loading only waits for the game-main manager and then
 * reports completion.
 */
using System.Collections;
using UnityEngine;

public class CEventStateManager : CManager
{
	public CEventStateManager(CManager.EManagerID a, float b) : base(a, b)
	{
	}

	public override void OnDestroy()
	{
	}

	public override void Init()
	{
	}

	public override IEnumerator LoadFromFile()
	{
		CGameMain commonObj;
		// Yields first, then polls once per frame until the game-main manager is registered in the
		// shared list.
		while (true)
		{
			yield return (object)null;
			commonObj = (CGameMain)this.Manager(CManager.EManagerID.MI_GAME_MAIN);
			if (commonObj == null)
			{
				continue;
			}
			break;
		}
		commonObj.AddManagerLoadComplete();
	}

	public override void Update()
	{
		if (CSingleton<CState>.Instance.debug_current_state == CSingleton<CState>.Instance.state_event)
		{
			this.UpdateEventState();
		}
		// Sets both current and last, so the revert check below cannot fire in the same update.
		if (CSingleton<CState>.Instance.debug_current_state != CSingleton<CState>.Instance.state_event && CSingleton<CState>.Instance.state_event_change_begin_time <= Time.time)
		{
			CSingleton<CState>.Instance.debug_current_state = CSingleton<CState>.Instance.state_event;
			CSingleton<CState>.Instance.debug_last_state = CSingleton<CState>.Instance.state_event;
			CSingleton<CState>.Instance.debug_update_time = Time.time;
		}
		// An end time of 0 disables the revert, and it is reset to 0 after firing so the revert
		// happens once.
		if (CSingleton<CState>.Instance.debug_current_state != CSingleton<CState>.Instance.debug_last_state && Time.time >= CSingleton<CState>.Instance.state_event_change_end_time && 0f < CSingleton<CState>.Instance.state_event_change_end_time)
		{
			CSingleton<CState>.Instance.state_event_change_end_time = 0f;
			CSingleton<CState>.Instance.debug_current_state = CSingleton<CState>.Instance.debug_last_state;
			CSingleton<CState>.Instance.state_event = CSingleton<CState>.Instance.debug_last_state;
		}
	}

	public void UpdateEventState()
	{
		switch (CSingleton<CState>.Instance.debug_current_state)
		{
		case CState.E_EVENT_STATES.ESTATE_INIT:
			break;
		case CState.E_EVENT_STATES.ESTATE_INTRO:
			break;
		case CState.E_EVENT_STATES.ESTATE_END_GAME:
			break;
		}
	}
}
