/*
 * A map action that records its first-run game time once, then calls the map manager's
 * PlayFinalShoot with 0 on every run.
 */
using System;

public class CMapActNextRound : CMapAction
{
	public CMapActNextRound() {
		actionType = CMapAction.e_Action.nextRound;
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
		
		rMapManager.PlayFinalShoot(0);
	}
}
