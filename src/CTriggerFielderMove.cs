/*
 * Drives a unit along a straight path from m_vScrPos to m_vDestPos, writing NetData position and
 * rotation rather than the transform. The constructor derives a ramp time and a speed from the
 * distance and duration. Update splits time into an opening ramp, a cruise, a closing ramp and a
 * final snap. Along the way it turns the unit from m_vScrDir toward the path heading and then to
 * m_vDestDir, and it reports the current speed to the animation controller.
 */
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////
// CTriggerFielderMove.
public class CTriggerFielderMove : CTrigger {

	////////////////////////////////////////////////////////////////////////////
	// 멤버 변수
	private float m_fSpeed = 0.0f;
	private float m_fAccTime = 0.0f;		// 초당 가속도 시간 set
	private float m_fDestAccTime = 0.0f;	// 초당 감속도 시간 set
	private bool m_bIsAccer = false;		// 도달지점의 처음속도가 0에서 시작하는지
	private bool m_bIsDec = false;			// 도달지점의 마지막속도가 0에서 시작하는지
	private Vector3 m_vScrPos = Vector3.zero;
	private Vector3 m_vDestPos = Vector3.zero;
	private Vector3 m_vScrDir = Vector3.zero;
	private Vector3 m_vDestDir = Vector3.zero;

	////////////////////////////////////////////////////////////////////////////
	// 생성자
	public CTriggerFielderMove(	float fStartTime,
								float fEndTime,
								int iEntityID,
								Vector3 vScrPos,
								Vector3 vDestPos,
								Vector3 vScrDir,
								Vector3 vDestDir,
								bool bIsAccer,
								bool bIsDec) : base(fStartTime, fEndTime, iEntityID) {
		m_vScrPos = vScrPos;
		m_vDestPos = vDestPos;
		m_vScrDir = vScrDir;
		m_vDestDir = vDestDir;
		m_bIsAccer = bIsAccer;
		m_bIsDec = bIsDec;

		float fMaxAccTime = 3.0f;	// 최대 가속 시간
		float  fMaxAccSpeed = 0.5f; // 최대 가속 속력도

		float fDis = CDefine.GetDistance2D( m_vScrPos, m_vDestPos );

		// Ramp time grows with duration up to 3 s and is 0.5 beyond that; both branches give 0.5
		// at exactly 3 s. Example: a 1.2 s move gets 0.2 s ramps. Expects fEndTime above
		// fStartTime, since the divisions below use the duration.
		if( fEndTime - fStartTime > fMaxAccTime ) {
			m_fDestAccTime = m_fAccTime = fMaxAccSpeed;
		}else {
			m_fDestAccTime = m_fAccTime = (fMaxAccSpeed / fMaxAccTime) * (fEndTime - fStartTime);
		}

		// Speed is chosen so the area under the speed curve equals the distance d. With both ramps
		// it is d/(T-a), with neither d/T, and with one 2d/(2T-a). For d = 10, T = 1.2 and a = 0.2
		// these give 10, 8.33 and about 9.09.
		m_fSpeed = ( fDis / ( fEndTime - fStartTime - m_fAccTime ) );

		if( bIsAccer == false && bIsDec == false ) {
			m_fSpeed = ( fDis / ( fEndTime - fStartTime ) );
		}

		if( bIsDec != bIsAccer ) {
			m_fSpeed = ( ( 2.0f * fDis ) / ( 2.0f * ( fEndTime - fStartTime ) - m_fAccTime ) );
		}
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

			float fMoveSpeed = 0.0f;

			Vector3 vDir = m_vDestPos - m_vScrPos;
			vDir.Normalize();
			Vector3 vRotToMonster = CDefine.GetRotation2D( m_vScrPos, m_vDestPos );

			// In the opening phase with acceleration, speed rises linearly from 0, so the distance
			// covered after time e is v·e²/(2a). Without acceleration the unit moves at full
			// speed. Either way, the heading turns by fPercent of the gap.
			if( Time.time < ( m_StartTime + m_fAccTime ) ) {
				if(m_bIsAccer == false) {
					fMoveSpeed = m_fSpeed;
					pTarget.NetData.m_vCurrPos = m_vScrPos + ( Time.time - m_StartTime ) * vDir * fMoveSpeed;
				}else {
					fMoveSpeed = m_fSpeed * ( ( Time.time - m_StartTime ) / m_fAccTime );
					pTarget.NetData.m_vCurrPos = m_vScrPos + ( Time.time - m_StartTime ) * vDir * fMoveSpeed / 2.0f;
				}

				float fPercent = CDefine.CalPercent( m_fAccTime, Time.time - m_StartTime );

				// Wraps the gap into 0 to 360 and then takes the shorter way round. From 350 to 10
				// the gap becomes 20 and the heading increases. From 10 to 350 the gap is 340, so
				// the unit turns 20 the other way.
				float fDis = vRotToMonster.y - m_vScrDir.y;

				while( fDis < 0.0f ) {
					fDis += 360.0f;
				}
				
				if( fDis > 360.0f ) {
					fDis = fDis % 360.0f;
				}

				if( 180.0f < fDis ) {
					fDis = 360.0f - fDis;
					pTarget.NetData.m_vCurrRot.y = m_vScrDir.y - (fDis * fPercent);
				}else {
					pTarget.NetData.m_vCurrRot.y = m_vScrDir.y + (fDis * fPercent);
				}

			} else if(Time.time < (m_EndTime - m_fDestAccTime)) {
				fMoveSpeed = m_fSpeed;
				if(m_bIsAccer == false) {
					pTarget.NetData.m_vCurrPos = m_vScrPos + ( vDir * m_fSpeed * ( ( Time.time - m_StartTime ) ) );
				}else {
					// Adds the v·a/2 covered during the ramp, so the cruise continues from where
					// the ramp ended.
					pTarget.NetData.m_vCurrPos = m_vScrPos + (vDir * ((m_fSpeed * m_fAccTime) / 2.0f + (m_fSpeed * ((Time.time - m_StartTime) - m_fAccTime))));
				}

				pTarget.NetData.m_vCurrRot = CDefine.GetRotation2D( m_vScrPos, m_vDestPos );

			} else if(Time.time < m_EndTime) {
				if(m_bIsDec == false) {
					fMoveSpeed = m_fSpeed;
					pTarget.NetData.m_vCurrPos = m_vDestPos - vDir * fMoveSpeed * ( m_EndTime - Time.time );
				}else {
					// Mirrors the opening ramp: speed falls linearly to 0 at m_EndTime, leaving
					// v·r²/(2a) still to cover with r seconds remaining.
					fMoveSpeed = m_fSpeed / m_fDestAccTime * ( m_EndTime - Time.time );
					pTarget.NetData.m_vCurrPos = m_vDestPos - vDir * fMoveSpeed * ( m_EndTime - Time.time ) / 2.0f;
				}

				float fPercent = CDefine.CalPercent( m_fDestAccTime, Time.time - ( m_EndTime - m_fDestAccTime ) );
				float fDis = m_vDestDir.y - vRotToMonster.y;

				while( fDis < 0.0f ) {
					fDis += 360.0f;
				}

				if( fDis > 360.0f ) {
					fDis = fDis % 360.0f;
				}

				if( 180.0f < fDis ) {
					fDis = 360.0f - fDis;
					pTarget.NetData.m_vCurrRot.y = vRotToMonster.y - (fDis * fPercent);
				}else {
					pTarget.NetData.m_vCurrRot.y = vRotToMonster.y + (fDis * fPercent);
				}
			
				
			} else if(Time.time > m_EndTime) {
				pTarget.NetData.m_vCurrPos = m_vDestPos;
				pTarget.NetData.m_vCurrRot.y = m_vDestDir.y;
			}
			
			if( pTarget.m_kMotionController != null && pTarget.m_kAnimController != null ) {
				pTarget.m_kAnimController.SetMoveSpeed( fMoveSpeed );
			}
			
		}
	}
}
