using System;

public class CMapActNextRound : CMapAction
{
	public CMapActNextRound() {
		meAction = CMapAction.e_Action.nextRound;
	}
	
	public override void Clear()
	{
		bExcute = false;
		fStartTime = 0;
		bComplete = false;
		bExcuteEnd = false;
	}
	
	/// <summary>
	/// Only the first call records the start time; every call asks the map manager to play the
	/// final shot again.
	/// </summary>
	public override void Action( CGameMain rCGameMain ) {
		if(bExcute == false) {
			bExcute = true;
			fStartTime = rCGameMain.GameTime();
		}
		
		CMapManager rMapManager = (CMapManager)rCGameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
		
		rMapManager.PlayFinalShoot(0);
	}
}
