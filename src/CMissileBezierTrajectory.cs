using UnityEngine;

/// <summary>
/// Arcs upward on a quadratic Bezier: the control point is the middle of the flight raised by
/// the launch angle (m_Degree).
/// </summary>
public class CMissileBezierTrajectory : CMissile
{
	private float m_fDegree;

	public CMissileBezierTrajectory(float fDegree)
	{
		m_fDegree = fDegree;
	}

	public override void Update()
	{
		float t = Mathf.Clamp01(m_fTime);
		Vector3 vControl = LinePoint(0.5f);
		vControl.y += m_fLength * 0.5f * (float)System.Math.Tan(m_fDegree * Mathf.Deg2Rad);
		m_move.curPos = BezierPoint(m_Position, vControl, m_MoveToPosi, t);
	}
}
