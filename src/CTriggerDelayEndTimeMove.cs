/*
 * Schedules a CTriggerMove relative to a unit's animation start. Each Update looks the unit up and
 * registers a new move with the trigger manager. The move starts m_fDelayTime after
 * NetData.m_fStartAnimationTime and lasts m_fEndTime. The three constructors mirror CTriggerMove's
 * polar, source-to-destination and destination-only forms, and Update picks the form from which
 * fields are nonzero. Every generated move checks the nav mesh and has no height arc.
 */
using UnityEngine;

public class CTriggerDelayEndTimeMove : CTrigger {
	private float m_fDirection = 0.0f;
	private float m_fDistance = 0.0f;
	private float m_fDelayTime = 0.0f;
	/// <summary>
	/// Holds the spawned move's duration, taken from fEndDelayTime, not this trigger's own end
	/// time.
	/// </summary>
	private float m_fEndTime = 0.0f;
	private Vector3 m_vSrc = Vector3.zero;
	private Vector3 m_vDest = Vector3.zero;

	public CTriggerDelayEndTimeMove(
		float fStartTime, float fEndTime, int iEntityID,
		float fDirection, float fDistance, float fDelayTime,
		float fEndDelayTime)
	: base(fStartTime, fEndTime, iEntityID) {
		m_fDirection = fDirection;
		m_fDistance = fDistance;
		m_fDelayTime = fDelayTime;
		m_fEndTime = fEndDelayTime;
	}
	
	public CTriggerDelayEndTimeMove(
		float fStartTime, float fEndTime, int iEntityID,
		Vector3 vSrc, Vector3 vDest, float fDelayTime,
		float fEndDelayTime)
	: base(fStartTime, fEndTime, iEntityID) {
		m_vSrc = vSrc;
		m_vDest = vDest;
		m_fDelayTime = fDelayTime;
		m_fEndTime = fEndDelayTime;
	}
	
	public CTriggerDelayEndTimeMove(
		float fStartTime, float fEndTime, int iEntityID,
		Vector3 vDest, float fDelayTime,
		float fEndDelayTime)
	: base(fStartTime, fEndTime, iEntityID) {
		m_vDest = vDest;
		m_fDelayTime = fDelayTime;
		m_fEndTime = fEndDelayTime; 
	}

	public override void Start() {
	}

	public override void OnDestroy() {
	}

	public override void Update() {
		CUnitManager pUnitManager =  (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUnit pUnit = pUnitManager.GetUnit(EntityID);
		
		if(pUnit != null) {
			// Each Update call registers another CTriggerMove.
			CTriggerManager pTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
			// A direction of exactly 0 cannot select the polar form, and a zero source counts as
			// unset and falls to the destination-only form. Example: an animation start of 10, a
			// delay of 0.5 and a duration of 1 give a move from 10.5 to 11.5.
			if(m_fDirection != 0.0f) {
				pTriggerManager.CreateTrigger(new CTriggerMove(pUnit.NetData.m_fStartAnimationTime + m_fDelayTime,
				                                               pUnit.NetData.m_fStartAnimationTime + m_fDelayTime + m_fEndTime,
				                                               pUnit.EntityID,
		                                                       m_fDirection,
		                                                       m_fDistance,
								                               true,
								                               0.0f));

			}else if(m_vSrc != Vector3.zero) {
				pTriggerManager.CreateTrigger(new CTriggerMove(pUnit.NetData.m_fStartAnimationTime + m_fDelayTime,
				                                               pUnit.NetData.m_fStartAnimationTime + m_fDelayTime + m_fEndTime,
				                                               pUnit.EntityID,
	                                                           m_vSrc,
	                                                           m_vDest,
								                               true,
								                               0.0f));

			}else {
				pTriggerManager.CreateTrigger(new CTriggerMove(pUnit.NetData.m_fStartAnimationTime + m_fDelayTime,
				                                               pUnit.NetData.m_fStartAnimationTime + m_fDelayTime + m_fEndTime,
				                                               pUnit.EntityID,
	                                                           m_vDest,
								                               true,
								                               0.0f));

			}
		}
	}

}
