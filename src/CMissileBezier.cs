using UnityEngine;

/// <summary>
/// Curves sideways on a quadratic Bezier: the control point is the middle of the flight moved
/// m_OffSet to the side.
/// </summary>
public class CMissileBezier : CMissile
{
	private float m_fOffSet;

	public CMissileBezier(float fOffSet)
	{
		m_fOffSet = fOffSet;
	}

	public override void Update()
	{
		float t = Mathf.Clamp01(m_fTime);
		Vector3 vControl = LinePoint(0.5f) + SideDirection() * m_fOffSet;
		m_move.curPos = BezierPoint(m_Position, vControl, m_MoveToPosi, t);
	}
}
