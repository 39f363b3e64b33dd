using UnityEngine;

/// <summary>
/// Arrows shot one after another: each shot fires one normal missile until the level's missile
/// count is used up; while arrows remain, the fire button stays live (CInputManager).
/// </summary>
public class CPlayerSkillStreakArrow : CPlayerSkill
{
	private int m_iMissileCount;

	public int GetMissileCount()
	{
		return m_iMissileCount;
	}

	public override void Start()
	{
		m_iMissileCount = m_stSL != null ? m_stSL.nMissileCount : 1;
		StartEffect();
	}

	public override void Update()
	{
		ArrowEffectPosition();
	}

	public override bool Shoot(Ray ray)
	{
		if (m_iMissileCount <= 0)
			return false;

		ShootNormalMissile(ray);
		m_bBulletCount++;
		m_iMissileCount--;

		if (m_iMissileCount <= 0)
			OnDestroy();
		return true;
	}

	public override void DamageAfterProcess()
	{
	}

	public override void HitAfterProcess(Vector3 hitPosition, float extraValue = 0.0f)
	{
	}
}
