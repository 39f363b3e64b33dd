using UnityEngine;

/// <summary>
/// Spirals around the straight line: a circle of radius m_OffSet, two turns per flight.
/// </summary>
public class CMissileSpriral : CMissile
{
	private float m_fOffSet;

	public CMissileSpriral(float fOffSet)
	{
		m_fOffSet = fOffSet;
	}

	public override void Update()
	{
		float fAngle = m_fTime * 4.0f * Mathf.PI;
		Vector3 vPos = LinePoint(m_fTime);
		vPos += SideDirection() * (Mathf.Cos(fAngle) * m_fOffSet);
		vPos.y += Mathf.Sin(fAngle) * m_fOffSet;
		m_move.curPos = vPos;
	}
}
