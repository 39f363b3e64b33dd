/*
 * Clears every monster and Object unit once, in Start. For each one it releases the weapon
 * visuals, destroys the unit's visual, calls its OnDestroy and drops it from the unit manager's
 * list. Update does nothing.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////////////////
// CTriggerRemoveMonsterAll.
public class CTriggerRemoveMonsterAll : CTrigger {
	
	public CTriggerRemoveMonsterAll(float fStartTime, float fEndTime) : base(fStartTime, fEndTime) {
	}
	
	public override void Start() {
		CUnitManager pUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUnit pUnit = null;
		
		for(int i = 0; i < pUnitManager.m_kUnitList.Count;) {
			pUnit = pUnitManager.m_kUnitList[i];
			
			if(pUnit != null) {
                if(pUnit.m_iUnitType == CUnit.e_UnitType.monster || pUnit.m_iUnitType == CUnit.e_UnitType.Object) {
					// 처리 시작. 
					CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);

					if(pUnit.m_kWeaponController != null) {
						// Weapon visuals are only marked unused, while the unit's own visual is
						// destroyed.
						pVisualManager.SetUseVisual(pUnit.m_kWeaponController.HandleID, false);
					}

					if(pUnit.m_kCashWeaponController != null) {
						pVisualManager.SetUseVisual(pUnit.m_kCashWeaponController.HandleID, false);
					}

					pVisualManager.DestroyVisual(pUnit.UnitHandleID);
					pVisualManager.SetUseVisual(pUnit.m_iVisualHandleID, false);

					// 제거.
					pUnit.OnDestroy();
					// Removal moves the next unit into index i, so the loop continues without
					// advancing; null entries and other unit types do advance i.
					pUnitManager.m_kUnitList.Remove(pUnit);
					pUnit = null;

					continue;
				}
			}
			++i;
		}
	}
	
	public override void OnDestroy() {
	}
	
	public override void Update() {
	}
}
