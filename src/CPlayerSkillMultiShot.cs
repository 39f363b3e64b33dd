using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Several arrows at once, spread over the level's angle. Each monster is hit by one arrow of
/// the cast only: CCollisionProcess asks IsHitMonster and records AddHitMonster.
/// </summary>
public class CPlayerSkillMultiShot : CPlayerSkill
{
	private List<int> m_listHitMonster = new List<int>();

	public bool IsHitMonster(int iUnitIndex)
	{
		return m_listHitMonster.Contains(iUnitIndex);
	}

	public void AddHitMonster(int iUnitIndex)
	{
		m_listHitMonster.Add(iUnitIndex);
	}

	public override void Start()
	{
		m_listHitMonster.Clear();
		StartEffect();
	}

	public override void Update()
	{
		ArrowEffectPosition();
	}

	public override bool Shoot(Ray ray)
	{
		int iCount = (m_stSL != null && m_stSL.nMissileCount > 0) ? m_stSL.nMissileCount : 1;
		float fAngle = m_stSL != null ? m_stSL.nAngle : 0.0f;
		float fStep = iCount > 1 ? fAngle / (iCount - 1) : 0.0f;

		for (int i = 0; i < iCount; i++)
		{
			float fDegree = iCount > 1 ? -fAngle * 0.5f + fStep * i : 0.0f;
			Vector3 vDir = Quaternion.AngleAxis(fDegree, Vector3.up) * ray.direction;
			ShootNormalMissile(new Ray(ray.origin, vDir));
			m_bBulletCount++;
		}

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
