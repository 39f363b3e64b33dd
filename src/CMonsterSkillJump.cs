using UnityEngine;

/// <summary>
/// The monster's jump; while the skill is held the monster cannot be pulled
/// (CTriggerPullPosition). It ends on its first Update.
/// </summary>
public class CMonsterSkillJump : CMonsterSkill
{
	public override void Start()
	{
	}

	public override void Update()
	{
		OnDestroy();
	}
}
