/*
 * Toggles one collision part of a unit. Each Update looks the unit up by m_iID and calls
 * EnableCollision with the stored part, on/off flag and team, and does nothing if the unit is
 * gone.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////////////////
// CTriggerEnableCollision.
public class CTriggerEnableCollision : CTrigger {
	CCollisionProcess.e_CollisionPart m_eCollisionPart;
	bool m_bEnable = false;
	int m_iUnitTeam = 0;

	public CTriggerEnableCollision(float fStartTime, float fEndTime, int iEntityID, 
		CCollisionProcess.e_CollisionPart ePart, bool bEnable, int iUnitTeam = 0) : base(fStartTime, fEndTime, iEntityID) {
		m_eCollisionPart = ePart;
		m_bEnable = bEnable;
		// The team is 0 when the caller gives none.
		m_iUnitTeam = iUnitTeam;
	}
	
	public override void Start() {
	}

	public override void OnDestroy() {
	}

	public override void Update() {
		CUnitManager pUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUnit pTarget = pUnitManager.GetUnit(m_iID);

		if(pTarget != null) {
			pTarget.EnableCollision(m_eCollisionPart, m_bEnable, m_iUnitTeam);
		}
	}
}
