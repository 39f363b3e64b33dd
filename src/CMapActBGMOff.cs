using System;

public class CMapActBGMOff : CMapAction
{
	public CMapActBGMOff() {
		meAction = CMapAction.e_Action.bgmOff;
	}
	
	public override void Clear()
	{
		bExcute = false;
		fStartTime = 0;
		bComplete = false;
		bExcuteEnd = false;
	}
	
	/// <summary>
	/// Clears the action BGM on every call; the start time is set only on the first.
	/// </summary>
	public override void Action( CGameMain rCGameMain ) {
		if(bExcute == false) {
			bExcute = true;
			fStartTime = rCGameMain.GameTime();
		}
		
		CMapManager rMapManager = (CMapManager)rCGameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
		
		rMapManager.ClearActionBGM();
	}
}
