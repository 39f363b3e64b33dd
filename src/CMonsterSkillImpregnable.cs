/// <summary>
/// 무적 스킬.
/// </summary>
public class CMonsterSkillImpregnable : CMonsterSkill
{
	public override void Start()
	{
	}

	public override void Update()
	{
	}
}
