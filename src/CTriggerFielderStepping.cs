/*
 * Slides a unit from m_vScrPos toward m_vDestPos at constant speed. Each Update sets NetData
 * position from the elapsed time and, when both controllers exist, reports that speed to the
 * animation controller.
 */
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////
// CTriggerFielderStepping.
public class CTriggerFielderStepping : CTrigger {

	////////////////////////////////////////////////////////////////////////////
	// 멤버 변수
	private float m_fSpeed = 0.0f;
	private Vector3 m_vScrPos = Vector3.zero;
	private Vector3 m_vDestPos = Vector3.zero;

	////////////////////////////////////////////////////////////////////////////
	// 생성자
	public CTriggerFielderStepping(	float fStartTime,
									float fEndTime,
									int iEntityID,
									Vector3 vScrPos,
									Vector3 vDestPos) : base(fStartTime, fEndTime, iEntityID) {
		m_vScrPos = vScrPos;
		m_vDestPos = vDestPos;

		// Speed is the 2D distance over the duration; for example, 4 units over 2 s gives 2 units
		// per second.
		float fDis = CDefine.GetDistance2D( vScrPos, vDestPos );
		m_fSpeed = fDis / ( fEndTime - fStartTime );
	}

	////////////////////////////////////////////////////////////////////////////
	// 시작 함수.
	public override void Start() {
	}

	public override void OnDestroy() {
	}

	////////////////////////////////////////////////////////////////////////////
	// 화면을 표현한다
	public override void Update() {
		CUnitManager pUnitManager = (CUnitManager)Manager( CManager.EManagerID.MI_UNIT_MANAGER );
		CUnit pTarget = pUnitManager.GetUnit( EntityID );
			
		if( pTarget != null ) {
			Vector3 vDir = m_vDestPos - m_vScrPos;
			// Position depends only on the time since m_StartTime: half a second into that
			// example, the unit is 1 unit along the line. If the source equals the destination,
			// normalizing leaves a zero direction and the unit stays at the source.
			vDir.Normalize();
			pTarget.NetData.m_vCurrPos = m_vScrPos + ( vDir * ( m_fSpeed * ( Time.time - m_StartTime ) ) );
			pTarget.NetData.m_vCurrRot = CDefine.GetRotation2D( m_vDestPos, Vector3.zero );

			if( pTarget.m_kMotionController != null && pTarget.m_kAnimController != null ) {
				pTarget.m_kAnimController.SetMoveSpeed( m_fSpeed );
			}
		}
	}
}
