/*
 * Temporarily scales a non-Player unit's attack and move speed. Start sets the NetData bonus
 * fields from the ratio and saves the nav agent speed. OnDestroy zeroes the bonuses and puts the
 * saved agent speed back. Both refresh the motion speed.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////////
// CTriggerMonsterAddSpeed.
public class CTriggerMonsterAddSpeed : CTrigger {
	private float m_fSpeedRatio = 0.0f;
	private float m_fAgentSpeed = 0.0f;

	public CTriggerMonsterAddSpeed(float fStartTime, float fEndTime, int iEntityID, float fSpeedRatio) : base(fStartTime, fEndTime, iEntityID) {
		m_fSpeedRatio = fSpeedRatio;
	}

	public override void Start() {
		CUnitManager pUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUnit pUnit = pUnitManager.GetUnit(EntityID);
		
		if(pUnit != null && pUnit.m_iUnitType != CUnit.e_UnitType.Player) {
			// The bonus is the base speed times (ratio − 1). A ratio of 1.5 on an attack speed of
			// 2 adds 1, a ratio of 1 adds nothing, and a ratio below 1 gives a negative bonus.
			pUnit.NetData.m_fPlusAttSpeed = pUnit.NetData.m_fAttSpeed * ( m_fSpeedRatio - 1.0f);
			pUnit.NetData.m_fPlusMoveSpeed = pUnit.NetData.m_fMoveSpeed * ( m_fSpeedRatio - 1.0f);
			m_fAgentSpeed = pUnit.GetNavMeshAgentSpeed();
			pUnit.SetMonsterCurrentMotionSpeed(CAnimatorController.e_State.None);
		}
	}

	public override void OnDestroy() {
		CUnitManager pUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUnit pUnit = pUnitManager.GetUnit(EntityID);
		
		if(pUnit != null && pUnit.m_iUnitType != CUnit.e_UnitType.Player) {
			pUnit.NetData.m_fPlusAttSpeed = 0.0f;
			pUnit.NetData.m_fPlusMoveSpeed = 0.0f;
			pUnit.SetNavMeshAgentSpeed(m_fAgentSpeed);
			pUnit.SetMonsterCurrentMotionSpeed(CAnimatorController.e_State.None);
		}
	}

	public override void Update() {
	}
}
