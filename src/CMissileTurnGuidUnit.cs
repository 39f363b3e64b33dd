using UnityEngine;

/// <summary>
/// Circles a unit at a radius (the table's target x), m_Degree degrees a second, starting from
/// the side the missile was launched at.
/// </summary>
public class CMissileTurnGuidUnit : CMissile
{
	private float m_fDegree;
	private int m_nUnitIndex;
	private float m_fRadius;
	private float m_fStartAngle = float.NaN;

	public CMissileTurnGuidUnit(float fDegree, int nUnitIndex, float fRadius)
	{
		m_fDegree = fDegree;
		m_nUnitIndex = nUnitIndex;
		m_fRadius = fRadius;
	}

	public override void Update()
	{
		CUnit unit = GetUnit(m_nUnitIndex);
		if (unit == null || unit.move == null)
			return;

		Vector3 vCenter = unit.move.curPos;
		if (float.IsNaN(m_fStartAngle))
			m_fStartAngle = Mathf.Atan2(m_Position.z - vCenter.z, m_Position.x - vCenter.x);

		float fAngle = m_fStartAngle + m_fDegree * Mathf.Deg2Rad * (Time.time - m_LaunchStartTime);
		Vector3 vPos = vCenter;
		vPos.x += Mathf.Cos(fAngle) * m_fRadius;
		vPos.z += Mathf.Sin(fAngle) * m_fRadius;
		vPos.y = m_Position.y;
		m_move.curPos = vPos;
	}
}
