/// <summary>
/// Skill whose Start and Update are both empty, so running it does nothing.
/// </summary>
public class CMonsterSkillPullImmune : CMonsterSkill
{
	public override void Start()
	{
	}

	public override void Update()
	{
	}
}
