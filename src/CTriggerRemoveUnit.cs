/*
 * Each Update asks the unit manager to remove the unit with ID m_iID, passing false; no lookup or
 * null check happens here.
 */
using UnityEngine;

public class CTriggerRemoveUnit : CTrigger {

	public CTriggerRemoveUnit(float fStartTime, float fEndTime, int iEntityID) : base(fStartTime, fEndTime, iEntityID) {
	}
	
	public override void Start() {
	}

	public override void OnDestroy() {
	}

	public override void Update() {
		CUnitManager pUnitManager =  (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		pUnitManager.RemoveUnit(m_iID, false);
	}
}
