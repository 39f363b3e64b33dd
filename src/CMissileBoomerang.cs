using UnityEngine;

/// <summary>
/// Flies out to the target on a curve m_OffSet to the side during the first half of the flight
/// and comes back to its owner on the other side during the second half.
/// </summary>
public class CMissileBoomerang : CMissile
{
	private float m_fOffSet;

	public CMissileBoomerang(float fOffSet)
	{
		m_fOffSet = fOffSet;
	}

	public override void Update()
	{
		float t = Mathf.Clamp01(m_fTime);
		Vector3 vSide = SideDirection() * m_fOffSet;

		if (t < 0.5f)
		{
			float fOut = t * 2.0f;
			m_move.curPos = LinePoint(fOut) + vSide * Mathf.Sin(fOut * Mathf.PI);
		}
		else
		{
			float fBack = (t - 0.5f) * 2.0f;
			Vector3 vHome = m_Position;
			if (m_pUnit != null && m_pUnit.move != null)
			{
				vHome = m_pUnit.move.curPos;
				vHome.y = m_Position.y;
			}
			m_move.curPos = m_MoveToPosi + (vHome - m_MoveToPosi) * fBack - vSide * Mathf.Sin(fBack * Mathf.PI);
		}
	}
}
