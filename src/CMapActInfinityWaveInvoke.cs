/*
 * A map action that, on each run, replaces the action background music with its own list and then
 * starts several wave actions, each picked at random from a consecutive range of wave IDs. Each
 * picked wave is registered with the map manager under the first accepted action index counting up
 * from a stored start, and then run at once. Those indices are kept for GetWaveInvokeIndex.
 * IsNowProcess tells whether a given process count falls on the invoke cycle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CMapActInfinityWaveInvoke : CMapAction
{
	int miWaveInvokeCount;
	int miFirstInvokeCount;
	int miInvokeCycle;
	
	float mfAttackRate;
	float mfHPRate;
	List<int> mvEndWave = new List<int>();
	List<string> mvBGM;		// 백그라운드 뮤직
	
	// 웨이브 이벤트의 액션 인덱스 리스트
	int miStartActionIndex = 100000;
	List<int> mvActionIndex = new List<int>();
	
	public CMapActInfinityWaveInvoke( int iMinWaveID, int iMaxWaveID,
			int iWaveInvokeCount, int iFirstInvokeCount, int iInvokeCycle, List<string> rBGM, float fAttackRate, float fHPRate )
	{
		actionType = CMapAction.e_Action.infinityWaveInvoke;
		
		mvEndWave.Clear();
		// Both bounds are inclusive: min 3 and max 5 give waves 3, 4 and 5, and a min above the
		// max leaves the list empty.
		for(int i=iMinWaveID; i<=iMaxWaveID; i++) { mvEndWave.Add(i); }
		miWaveInvokeCount = iWaveInvokeCount;
		miFirstInvokeCount = iFirstInvokeCount;
		miInvokeCycle = iInvokeCycle;
		mfAttackRate = fAttackRate;
		mfHPRate = fHPRate;
		mvBGM = rBGM;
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

		// BGM 처리
		rMapManager.ClearActionBGM();
		rMapManager.SetActionBGM(mvBGM);
		
		
		CSoundControl rSoundControl = (CSoundControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_SOUND_CONTROL );
		// The sound control's current game-play BGM is reset only when a music list was given.
		if(mvBGM.Count != 0) {
			rSoundControl.curGamePlayBGM = string.Empty;
		}
		
		mvActionIndex.Clear();
		
		for(int i=0; i<miWaveInvokeCount; i++) {
			int iInvokeIndex = CSingleton<CRandomTable>.Instance.GetRandom(60+i,0,mvEndWave.Count);
			
			
			CMapActWaveInvoke rActInvoke = new CMapActWaveInvoke(mvEndWave[(int)iInvokeIndex]);
			stWaveInfo stWave = rMapManager.mvWaveInfo[rActInvoke.m_iActionWave];
			
			// While AddMapAction refuses an index, the index is raised by one. miStartActionIndex
			// is never reset, so later runs continue upward from the last index used.
			while(rMapManager.AddMapAction(miStartActionIndex, rActInvoke) == false) {
				++miStartActionIndex;
			}
			
			mvActionIndex.Add(miStartActionIndex);
			rActInvoke.Action(rCGameMain);
		}
	}
	
	public bool IsNowProcess( int iProcess ) {
		if(miFirstInvokeCount > iProcess) return false;
		// With first 2 and cycle 3, processes 2, 5 and 8 return true. miInvokeCycle must not be
		// zero, because the modulo would throw.
		return ((iProcess - miFirstInvokeCount) % miInvokeCycle) == 0;
	}
	
	public float GetInfinityAttack() { return mfAttackRate; }
	public float GetInfinityHP() { return mfHPRate; }
	
	public List<int> GetWaveInvokeIndex() {
		return mvActionIndex;
	}
}
