/*
 * A map action that records its first-run game time only once, then on every run asks the map
 * manager to clear the action background music.
 */
using System;

public class CMapActBGMOff : CMapAction
{
	public CMapActBGMOff() {
		actionType = CMapAction.e_Action.bgmOff;
	}
	
	public override void Clear()
	{
		isStarted = false;
		startTime = 0;
		isEnd = false;
		isRunning = false;
	}
	
	public override void Action( CGameMain rCGameMain ) {
		if(isStarted == false) {
			isStarted = true;
			startTime = rCGameMain.GameTime();
		}
		
		CMapManager rMapManager = (CMapManager)rCGameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
		
		rMapManager.ClearActionBGM();
	}
}
