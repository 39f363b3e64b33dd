using UnityEngine;

/// <summary>
/// Thrown in an arc: the straight line plus a parabola whose height comes from the launch angle
/// (m_Degree) over the flight length, raised by the table's offset.
/// </summary>
public class CMissileTrajectory : CMissile
{
	private float m_fDegree;
	private float m_fOffSet;

	public CMissileTrajectory(float fDegree, float fOffSet)
	{
		m_fDegree = fDegree;
		m_fOffSet = fOffSet;
	}

	public override void Update()
	{
		float t = Mathf.Clamp01(m_fTime);
		float fHeight = m_fLength * 0.25f * (float)System.Math.Tan(m_fDegree * Mathf.Deg2Rad) + m_fOffSet;

		Vector3 vPos = LinePoint(t);
		vPos.y += 4.0f * fHeight * t * (1.0f - t);
		m_move.curPos = vPos;
	}
}
