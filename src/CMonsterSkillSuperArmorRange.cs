/// <summary>
/// This class only serves as a marker whose values are read elsewhere.
/// </summary>
public class CMonsterSkillSuperArmorRange : CMonsterSkill
{
	public override void Start()
	{
		/// Timeline에서 값만 가져오면 되서 아무 작업도 하지 않음.
	}

	public override void Update()
	{
		/// Timeline에서 값만 가져오면 되서 아무 작업도 하지 않음.
	}
}
