/*
 * Forces a unit's animator into a fixed state. Each Update looks the unit up by m_iID and calls
 * SetAnimState with the stored state and flag, unless the unit is dead or already in that state.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////////////////
// CTriggerAnimStateChange.
public class CTriggerAnimStateChange : CTrigger {
	private int m_iAnimState = 0;
	private bool m_bHitTeshState = false;

	public CTriggerAnimStateChange(float fStartTime, float fEndTime, int iEntityID, int iAnimState, bool bHitTeshState = false) : base(fStartTime, fEndTime, iEntityID) {
		m_iAnimState = iAnimState;
		m_bHitTeshState = bHitTeshState;
	}
	
	public override void Start() {

	}

	public override void OnDestroy() {
	}

	public override void Update() {
		CUnitManager pUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUnit pUnit = pUnitManager.GetUnit(m_iID);
		
		if(pUnit != null && pUnit.AnimatorController != null) {
			// 강성, 강공 용 임시.
			if(pUnit.UnitInfo.fHp <= 0.0f) {
				return;
			}else if(m_iAnimState == (int)pUnit.AnimatorController.GetAnimState() ) {
				return;
			}

			pUnit.SetAnimState(m_iAnimState, m_bHitTeshState);
		}
	}
}
