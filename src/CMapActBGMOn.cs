/*
 * A map action that records its first-run game time once, then on every run hands its list of
 * music file names to the map manager's SetActionBGM.
 */
using System;
using System.Collections.Generic;

public class CMapActBGMOn : CMapAction
{
	List<String> mvFilenameBGM;		// 백그라운드 뮤직
	
	public CMapActBGMOn( List<String> rFilenameBGM ) {
		actionType = CMapAction.e_Action.bgmOn;
		// The list is stored by reference, so later changes made by the caller appear in the next
		// run.
		mvFilenameBGM = rFilenameBGM;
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
		
		rMapManager.SetActionBGM(mvFilenameBGM);
	}
}
