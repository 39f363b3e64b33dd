/// <summary>
/// After-images are turned on for the monster. The trigger has no end time, so the off skill or
/// other code has to stop it.
/// </summary>
public class CMonsterSkillAfterEffectOn : CMonsterSkill
{
	public override void Start()
	{
		// 잔상 효과를 켬
		CSimulationManager kSimulationManager = (CSimulationManager)this.Manager(CManager.EManagerID.MI_SIMULATION_MANAGER);

		// 몬스터에 잔상 안 붙어 있을 경우, 추가한다.
		kSimulationManager.CreateAfterEffect(this.monster, 5);
		
		// 몬스터에서 잔상의 종료는 투명화와 이동 부분에서 설정 함
		CTriggerManager kTriggerManager = (CTriggerManager)this.Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
		kTriggerManager.CreateTrigger(new CTriggerAfterEffect(UnityEngine.Time.time, float.MaxValue, this.monster.UnitIndex, 0.1f, 0.5f));
	}

	public override void Update()
	{
	}
}
