using UnityEngine;

/// <summary>
/// Falls straight down onto the target from m_OffSet above it.
/// </summary>
public class CMissileArrowShower : CMissile
{
	private float m_fOffSet;

	public CMissileArrowShower(float fOffSet)
	{
		m_fOffSet = fOffSet;
	}

	public override void Update()
	{
		float t = Mathf.Clamp01(m_fTime);
		Vector3 vTop = m_MoveToPosi;
		vTop.y += m_fOffSet;
		m_move.curPos = vTop + (m_MoveToPosi - vTop) * t;
	}
}
