/*
 * A map action that scales chosen monster stats by one rate on units whose monster card index
 * matches a listed index, either by scanning every unit or for one given unit.
 */
using System;
using System.Collections.Generic;

public class CMapActChangeStats : CMapAction
{
	private float mfChangeRate;
	private List< int > mvList = new List< int >();
	private List< stMonsterSkill.e_Stats > mvStats = new List< stMonsterSkill.e_Stats >();
	
	public CMapActChangeStats( List< int > rIndex, List< stMonsterSkill.e_Stats > rStats, float fRate )
	{
		actionType = CMapAction.e_Action.changeStats;
		mvList = rIndex;
		mvStats = rStats;
		mfChangeRate = fRate;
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
		CUnitManager rUnitManager = (CUnitManager)rCGameMain.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		
		CUnit rUnit = null;
		for(int i=0; i<rUnitManager.UnitList.Count; i++) {
			rUnit = rUnitManager.UnitList[i];
			if(rUnit == null)continue;
			// Index-0 units are skipped, as are units with no monster part and dead units.
			if(rUnit.UnitIndex == 0)continue;
			if(rUnit.MonsterUnit == null)continue;
			if(rUnit.die)continue;
			for(int j=0; j<mvList.Count; j++) {
				// An entry of 0 matches every card, so a list holding both 0 and the unit's own
				// index applies the rate twice.
				if(rUnit.MonsterUnit.monsterCardInfo.Card_index == mvList[j] || mvList[j] == 0)
				{
					for(int k=0; k<mvStats.Count; k++) {
						rUnit.ChangeStatsMonster(mvStats[k], mfChangeRate);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Unlike the scan above, this overload checks neither null, death nor index 0, so the caller
	/// must pass a unit with a MonsterUnit.
	/// </summary>
	public void Action( CUnit rUnit ) {
		for(int j=0; j<mvList.Count; j++) {
			if(rUnit.MonsterUnit.monsterCardInfo.Card_index == mvList[j] || mvList[j] == 0)
			{
				for(int k=0; k<mvStats.Count; k++) {
					rUnit.ChangeStatsMonster(mvStats[k], mfChangeRate);
				}
			}
		}
	}
}
