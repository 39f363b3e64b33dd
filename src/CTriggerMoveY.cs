/*
 * Interpolates a monster's visual position from where it started to m_Dest over the trigger's
 * span, leaving move.curPos unchanged; other unit types are not moved.
 */
using UnityEngine;

public class CTriggerMoveY : CTrigger {
	private Vector3 m_Src = Vector3.zero;
	private Vector3 m_Dest = Vector3.zero;

	public CTriggerMoveY(float fStartTime, float fEndTime, int iEntityID, Vector3 vDest) : base(fStartTime, fEndTime, iEntityID) {
		m_Dest = vDest;
	}

	public override void Start() {
	}

	public override void OnDestroy() {
	}

	public override void Update() {
		CUnitManager pUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUnit pTarget = pUnitManager.GetUnit(m_iID);
		
		if(pTarget != null) {
			// 초기 화면 Y.
			if(m_Src.Equals(Vector3.zero)) {
				m_Src = pTarget.move.curPos;
			}

			// Height.
			float fPercent = CDefine.CalPercent(m_fEndTime - m_fStartTime, Time.time - m_fStartTime);
			CDefine.vValue = m_Src + ((m_Dest - m_Src) * fPercent);

			if(pTarget.UnitType == CUnit.e_UnitType.monster) {
				pTarget.Visual.m_fxTransform.position = CDefine.vValue;
			}
		}
	}
}
