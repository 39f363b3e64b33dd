using UnityEngine;

/// <summary>
/// A shell that climbs m_OffSet above the line and drops onto the target, where its explosion
/// missiles (m_ExplosionMissile) scatter.
/// </summary>
public class CMissileCluster : CMissile
{
	private float m_fOffSet;

	public CMissileCluster(float fOffSet)
	{
		m_fOffSet = fOffSet;
	}

	public override void Update()
	{
		float t = Mathf.Clamp01(m_fTime);
		Vector3 vPos = LinePoint(t);
		vPos.y += 4.0f * m_fOffSet * t * (1.0f - t);
		m_move.curPos = vPos;
	}
}
