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
		CUnit pTarget = pUnitManager.GetUnit(EntityID);
		
		if(pTarget != null) {
			// 초기 화면 Y.
			if(m_Src.Equals(Vector3.zero)) {
				m_Src = pTarget.NetData.m_vCurrPos;
			}

			// Height.
			float fPercent = CDefine.CalPercent(m_EndTime - m_StartTime, Time.time - m_StartTime);
			CDefine.g_vTempPos = m_Src + ((m_Dest - m_Src) * fPercent);

			// Only monster visuals are moved; the net position is never written here.
			if(pTarget.m_iUnitType == CUnit.e_UnitType.monster) {
				pTarget.m_kVisualController.transform.position = CDefine.g_vTempPos;
			}
		}
	}
}
