using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////////////////
// CTriggerRemoveMonsterAll.
public class CTriggerRemoveMonsterAll : CTrigger {
	
	public CTriggerRemoveMonsterAll(float fStartTime, float fEndTime) : base(fStartTime, fEndTime) {
	}
	
	public override void Start() {
		CUnitManager pUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUnit pUnit = null;
		
		// The index is only advanced when nothing was removed, because Remove shifts the later
		// items down.
		for(int i = 0; i < pUnitManager.UnitList.Count;) {
			pUnit = pUnitManager.UnitList[i];
			
			if(pUnit != null) {
                // Only monsters and objects are removed; players and other types stay.
                if(pUnit.UnitType == CUnit.e_UnitType.monster || pUnit.UnitType == CUnit.e_UnitType.Object) {
					// 처리 시작. 
					CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);

					// Weapon visuals are released before the unit's own visuals, while the
					// controller references can still be read.
					if(pUnit.weak_point_ring_visual != null) {
						pVisualManager.SetUseVisual(pUnit.weak_point_ring_visual.nVisualIndex, false);
					}

					if(pUnit.LodVisual != null) {
						pVisualManager.SetUseVisual(pUnit.LodVisual.nVisualIndex, false);
					}

					pVisualManager.DestroyVisual(pUnit.Visual.nVisualIndex);
					pVisualManager.SetUseVisual(pUnit.Visual.nVisualIndex, false);

					// 제거.
					pUnit.OnDestroy();
					pUnitManager.UnitList.Remove(pUnit);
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
