using UnityEngine;

/// <summary>
/// A homing missile: flies at its speed and turns toward the target unit by at most m_Degree
/// degrees a second. With no living target it flies straight on.
/// </summary>
public class CMissileGuid : CMissile
{
	private float m_fDegree;
	private int m_nTargetIndex;
	private Vector3 m_vDirection = Vector3.zero;

	public CMissileGuid(float fDegree, int nTargetIndex)
	{
		m_fDegree = fDegree;
		m_nTargetIndex = nTargetIndex;
	}

	public override void Update()
	{
		if (m_vDirection == Vector3.zero)
		{
			m_vDirection = (m_MoveToPosi - m_Position).normalized;
			if (m_vDirection == Vector3.zero)
				m_vDirection = Vector3.forward;
		}

		CUnit target = m_nTargetIndex != 0 ? GetUnit(m_nTargetIndex) : null;
		if (target != null && target.die == false && target.move != null)
		{
			Vector3 vTarget = target.move.curPos;
			vTarget.y = m_move.curPos.y;
			Vector3 vWant = (vTarget - m_move.curPos).normalized;
			if (vWant != Vector3.zero)
			{
				float fMaxRadian = (m_fDegree == 0 ? 360.0f : m_fDegree) * Mathf.Deg2Rad * Time.deltaTime;
				float fRadian = Vector3.Angle(m_vDirection, vWant) * Mathf.Deg2Rad;
				m_vDirection = fRadian <= fMaxRadian ? vWant : Vector3.Slerp(m_vDirection, vWant, fMaxRadian / fRadian).normalized;
			}
			m_MoveToPosi = target.move.curPos;
		}

		m_move.curPos += m_vDirection * (m_fSpeed * Time.deltaTime);
	}
}
