using System;
using System.Collections.Generic;

public class CMapActBGMOn : CMapAction
{
	List<String> mvFilenameBGM;		// 백그라운드 뮤직
	
	public CMapActBGMOn( List<String> rFilenameBGM ) {
		meAction = CMapAction.e_Action.bgmOn;
		mvFilenameBGM = rFilenameBGM;
	}
	
	public override void Clear()
	{
		bExcute = false;
		fStartTime = 0;
		bComplete = false;
		bExcuteEnd = false;
	}
	
	/// <summary>
	/// Every call re-sends the same BGM list; only the start time is set once.
	/// </summary>
	public override void Action( CGameMain rCGameMain ) {
		if(bExcute == false) {
			bExcute = true;
			fStartTime = rCGameMain.GameTime();
		}
		
		CMapManager rMapManager = (CMapManager)rCGameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
		
		rMapManager.SetActionBGM(mvFilenameBGM);
	}
}
