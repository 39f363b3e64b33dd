/*
 * Removes a monster unit and counts the removal. Update adds 1 to the map manager's tally for the
 * unit's monster card index, then removes the unit.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////
// CTriggerRemoveUnitAddRemoveCount.
public class CTriggerRemoveUnitAddRemoveCount : CTrigger {
	
	public CTriggerRemoveUnitAddRemoveCount(float fStartTime, float fEndTime, int iEntityID) : base(fStartTime, fEndTime, iEntityID) {
	}
	
	public override void Start() {
	}

	public override void OnDestroy() {
	}

	public override void Update() {
		CUnitManager pUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUnit pUnit = pUnitManager.GetUnit(m_iID);
		
		// A missing unit returns early, so nothing is counted.
		if(pUnit == null) {
			return;
		}

		CMapManager pMapManager = (CMapManager)Manager(CManager.EManagerID.MI_MAP_MANAGER);
		// Counted before RemoveUnit, while pUnit is still registered.
		pMapManager.AddRemoveCount(pUnit.MonsterUnit.monsterCardInfo.Card_index, 1);
		
		// 처리.
		pUnitManager.RemoveUnit(m_iID, false);
	}
}
