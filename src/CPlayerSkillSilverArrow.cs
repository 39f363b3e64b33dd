using UnityEngine;

/// <summary>
/// Silver arrow: the shot is one normal missile of the skill level; its penetration option is
/// handled where the missile hits (CCollisionProcess).
/// </summary>
public class CPlayerSkillSilverArrow : CPlayerSkill
{
	public override void Start()
	{
	}

	public override void Update()
	{
	}

	public override bool Shoot(Ray ray)
	{
		ShootNormalMissile(ray);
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
