/// <summary>
/// This ends an active unbeatableMarkOn skill on the same monster, if there is one, then ends
/// itself.
/// </summary>
public class CMonsterSkillUnbeatAbleMarkOff : CMonsterSkill
{
	public override void Start()
	{
		// MonsterSkill스킬 리스트 map에서 동적으로 생성된 무적 표시 스킬을 찾는다
		CMonsterSkill kPrevSkill = this.monster.MonsterUnit.GetHaveMonsterSkill(stMonsterSkill.e_Type.unbeatableMarkOn);
		if (null != kPrevSkill)
			kPrevSkill.OnDestroy(); // 켜져 있는 스킬을 종료 상태로 만들어서 스킬을 종료시킨다.
		
		this.OnDestroy();
	}

	public override void Update()
	{
	}
}
