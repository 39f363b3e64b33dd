/*
 * Moves a unit or a bare visual over the trigger's span, optionally along a vertical arc. A
 * nonzero m_Distance selects polar mode, which steps each Update by m_Distance units per second
 * toward m_Direction; otherwise the target is interpolated from m_Src to m_Dest. Start records the
 * current position as the source when none was given, and the starting height for the arc, so it
 * must run before Update. Targets come from the unit manager when m_iID is set, and otherwise from
 * the visual manager by m_iEntityID.
 */
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////
// CTriggerMove.
public class CTriggerMove : CTrigger {

	////////////////////////////////////////////////////////////////////////////
	// 멤버 변수
	// Polar 좌표
	private float m_Direction = 0.0f;
	private float m_Distance = 0.0f;
	private float m_Height = 0.0f;
	private float m_OldPositionY = 0.0f;
	private Vector3 m_Src = Vector3.zero;
	private Vector3 m_Dest = Vector3.zero;
	/// <summary>
	/// When true, each new position is snapped onto the nav mesh, and a failed sample ends the move
	/// early.
	/// </summary>
	private bool m_IsCheckNavMesh = true;

	////////////////////////////////////////////////////////////////////////////
	// 생성자
	public CTriggerMove(float fStartTime,
		                float fEndTime,
	                    int iEntityID,
	                    float fDirection,
	                    float fDistance,
		                bool bCheckNavMesh = true,
		                float fHeight = 0.0f) : base( fStartTime,
		                                       fEndTime,
                                               iEntityID ) {

		m_Direction		= fDirection;
		m_Distance		= fDistance;
		m_IsCheckNavMesh = bCheckNavMesh;
		m_Height		= fHeight;
	}

	/// <summary>
	/// Source-to-destination form. A source of Vector3.zero is treated as unset and replaced in
	/// Start.
	/// </summary>
	public CTriggerMove(float fStartTime,
		                float fEndTime,
		                int iEntityID,
		                Vector3 vSrc,
		                Vector3 vDest,
		                bool bCheckNavMesh = true,
		                float fHeight = 0.0f) : base( fStartTime,
		                                       fEndTime,
		                                       iEntityID ) {

		m_Src			 = vSrc;
		m_Dest			 = vDest;
		m_IsCheckNavMesh = bCheckNavMesh;
		m_Height		 = fHeight;
	}

	/// <summary>
	/// Destination-only form. The source stays zero, so Start fills it from the target's current
	/// position.
	/// </summary>
	public CTriggerMove(float fStartTime,
		                float fEndTime,
	                    int iEntityID,
	                    Vector3 vDest,
		                bool bCheckNavMesh = true,
		                float fHeight = 0.0f) : base( fStartTime,
		                                       fEndTime,
		                                       iEntityID ) {

		m_Dest			 = vDest;
		m_IsCheckNavMesh = bCheckNavMesh;
		m_Height		 = fHeight;
	}

	public CTriggerMove( float fStartTime,
		                 float fEndTime,
		                 short nHandleID,
	                     float fDirection,
	                     float fDistance,
	                     bool bCheckNavMesh = true,
	                     float fHeight = 0.0f) : base( fStartTime,
		                                        fEndTime,
		                                        nHandleID ) {

		m_Direction		= fDirection;
		m_Distance		= fDistance;
		m_IsCheckNavMesh = bCheckNavMesh;
		m_Height		= fHeight;
	}

	public CTriggerMove( float fStartTime,
		                 float fEndTime,
		                 short nHandleID,
	                     Vector3 vSrc,
	                     Vector3 vDest,
	                     bool bCheckNavMesh = true, 
		                 float fHeight = 0.0f) : base( fStartTime,
		                                        fEndTime,
		                                        nHandleID ) {

		m_Src			 = vSrc;
		m_Dest			 = vDest;
		m_IsCheckNavMesh = bCheckNavMesh;
		m_Height		 = fHeight;
	}

	public CTriggerMove( float fStartTime,
		                 float fEndTime,
		                 short nHandleID,
	                     Vector3 vDest,
	                     bool bCheckNavMesh = true,
		                 float fHeight = 0.0f) : base( fStartTime,
		                                        fEndTime,
		                                        nHandleID ) {

		m_Dest			 = vDest;
		m_IsCheckNavMesh = bCheckNavMesh;
		m_Height		 = fHeight;
	}

	////////////////////////////////////////////////////////////////////////////
	// 시작 함수.
	public override void Start() {

		// Unit targets take precedence over visual targets; with both IDs zero, Start does
		// nothing.
		if( m_iID != 0 ) {
			CUnitManager pUnitManager = (CUnitManager)Manager( CManager.EManagerID.MI_UNIT_MANAGER );
			CUnit pTarget = pUnitManager.GetUnit( m_iID );
			
			if( pTarget != null ) {
				// Polar mode needs no source, only the starting height when an arc is requested.
				if( m_Distance != 0.0f ) {
					if( m_Height != 0.0f ) {
						m_OldPositionY = pTarget.move.curPos.y;
					}
				}else {
					if( m_Src.Equals( Vector3.zero ) ) {
						m_Src = pTarget.move.curPos;
					}
					
					if(m_Height != 0.0f) {
						m_OldPositionY = pTarget.move.curPos.y;
					}
				}
			}
		}else if( m_iEntityID != 0 ) {
			CVisualManager pVisualManager = (CVisualManager)Manager( CManager.EManagerID.MI_START_INIT );
			CVisual pTarget = pVisualManager.GetVisual( m_iEntityID );

			if( pTarget != null ) {
				Vector3 vPos = pTarget.m_fxTransform.position;

				if( m_Distance != 0.0f ) {
					if( m_Height != 0.0f ) {
						m_OldPositionY = vPos.y;
					}
				}else {
					if( m_Src.Equals( Vector3.zero ) ) {
						m_Src = vPos;
					}

					if( m_Height != 0.0f ) {
						m_OldPositionY = vPos.y;
					}
				}
			}
		}
	}

	public override void OnDestroy() {
	}

	////////////////////////////////////////////////////////////////////////////
	// 화면을 표현한다
	public override void Update() {

		float fHeight = 0.0f;
		if( m_Height != 0.0f ) {
			// The arc rises linearly to m_Height at the midpoint and falls back. For an m_Height
			// of 2, a fraction of 0.25 or 0.75 gives the start height plus 1, and 0.5 gives plus
			// 2.
			float fPercent = CDefine.CalPercent( m_fEndTime - m_fStartTime, Time.time - m_fStartTime );

			if( fPercent < 0.5f ) {
				fHeight = m_OldPositionY + ( fPercent * 2.0f * m_Height);
			}else {
				fHeight = m_OldPositionY + ( ( 0.5f - ( fPercent - 0.5f ) ) * 2.0f * m_Height );
			}
		}

		if( m_iID != 0 ) {
			CUnitManager pUnitManager = (CUnitManager)Manager( CManager.EManagerID.MI_UNIT_MANAGER );
			CUnit pTarget = pUnitManager.GetUnit( m_iID );
			
			if( pTarget != null ) {
				if( m_Distance != 0.0f ) {
					// CDefine.vValue is a static scratch vector, so each branch rewrites it fully
					// before use.
					CDefine.vValue = pTarget.move.curPos;
					// The direction is in radians: x decreases with its cosine and z grows with
					// its sine, scaled by frame time. Example: a direction of 0, a distance of 2
					// and a deltaTime of 0.5 move x by −1.
					CDefine.vValue.x = pTarget.move.curPos.x - m_Distance * Mathf.Cos( m_Direction ) * Time.deltaTime;
					CDefine.vValue.z = pTarget.move.curPos.z + m_Distance * Mathf.Sin( m_Direction ) * Time.deltaTime;

					if( m_IsCheckNavMesh == true ) {
						NavMeshHit MeshHit;
						// SamplePosition looks for the nearest nav mesh point within 100 units in
						// all areas (mask −1). With no hit, the end time is set to now and the
						// target is not moved.
						if( NavMesh.SamplePosition( CDefine.vValue, out MeshHit, 100.0f, -1 ) ) {
							CDefine.vValue = MeshHit.position;
							
							// A computed height of exactly 0 leaves the sampled y in place.
							if( fHeight != 0.0f ) {
								CDefine.vValue.y = fHeight;
							}

							// Writes both the logical move position and the visual transform, then
							// passes the same point to SetNavStopPosition. The unchecked branch
							// below skips that last call.
							pTarget.Visual.m_fxTransform.position = 
							pTarget.move.curPos = CDefine.vValue;

							pTarget.SetNavStopPosition( pTarget.Visual.m_fxTransform.position );
						}else {
							m_fEndTime = Time.time;
						}
					}else {
						if( fHeight != 0.0f ) {
							CDefine.vValue.y = fHeight;
						}

						pTarget.Visual.m_fxTransform.position = 
						pTarget.move.curPos = CDefine.vValue;
					}
				}else {
					float fPercent = CDefine.CalPercent( m_fEndTime - m_fStartTime, Time.time - m_fStartTime );
					// Linear interpolation: from (2,0,0) to (6,0,4) at fraction 0.5 gives (4,0,2).
					CDefine.vValue = m_Src + ( (m_Dest - m_Src) * fPercent );

					if( m_IsCheckNavMesh == true ) {
						NavMeshHit MeshHit;
						if( NavMesh.SamplePosition( CDefine.vValue, out MeshHit, 100.0f, -1 ) ) {
							CDefine.vValue = MeshHit.position;

							if( fHeight != 0.0f ) {
								CDefine.vValue.y = fHeight;
							}

							pTarget.Visual.m_fxTransform.position = 
							pTarget.move.curPos = CDefine.vValue;

							pTarget.SetNavStopPosition( pTarget.Visual.m_fxTransform.position );
						}else {
							m_fEndTime = Time.time;
						}
					}else {
						if( fHeight != 0.0f ) {
							CDefine.vValue.y = fHeight;
						}

						pTarget.Visual.m_fxTransform.position = 
						pTarget.move.curPos = CDefine.vValue;
					}
				}
			}
		}else if( m_iEntityID != 0 ) {
			CVisualManager pVisualManager = (CVisualManager)Manager( CManager.EManagerID.MI_START_INIT );
			CVisual pTarget = pVisualManager.GetVisual( m_iEntityID );
			
			if( pTarget != null ) {
				// Visual-only targets change only the transform; there is no move position or nav
				// stop update.
				Vector3 vPos = pTarget.m_fxTransform.position;
				
				if( m_Distance != 0.0f ) {
					CDefine.vValue = vPos;
					CDefine.vValue.x = vPos.x - m_Distance * Mathf.Cos( m_Direction ) * Time.deltaTime;
					CDefine.vValue.z = vPos.z + m_Distance * Mathf.Sin( m_Direction ) * Time.deltaTime;

					if( m_IsCheckNavMesh == true ) {
						NavMeshHit MeshHit;
						if( NavMesh.SamplePosition( CDefine.vValue, out MeshHit, 100.0f, -1) ) {
							CDefine.vValue = MeshHit.position;

							if( fHeight != 0.0f ) {
								CDefine.vValue.y = fHeight;
							}

							pTarget.m_fxTransform.position = CDefine.vValue;
						}else {
							m_fEndTime = Time.time;
						}
					}else {
						if( fHeight != 0.0f ) {
							CDefine.vValue.y = fHeight;
						}

						pTarget.m_fxTransform.position = CDefine.vValue;
					}
				}else {
					float fPercent = CDefine.CalPercent( m_fEndTime - m_fStartTime, Time.time - m_fStartTime );
					CDefine.vValue = m_Src + ( (m_Dest - m_Src) * fPercent );

					if( m_IsCheckNavMesh == true ) {
						NavMeshHit MeshHit;
						if( NavMesh.SamplePosition( CDefine.vValue, out MeshHit, 100.0f, -1 ) ) {
							CDefine.vValue = MeshHit.position;

							if( fHeight != 0.0f ) {
								CDefine.vValue.y = fHeight;
							}

							pTarget.m_fxTransform.position = CDefine.vValue;
						}else {
							m_fEndTime = Time.time;
						}
					}else {
						if( fHeight != 0.0f ) {
							CDefine.vValue.y = fHeight;
						}

						pTarget.m_fxTransform.position = CDefine.vValue;
					}
				}
			}
		}
	}

	/// <summary>
	/// True when source and destination match. In polar mode Start never sets m_Src, so both stay
	/// zero and this returns true.
	/// </summary>
	public bool IsStop() {
		return (m_Src == m_Dest);
	}
}
