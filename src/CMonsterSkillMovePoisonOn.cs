/// <summary>
/// While the monster is alive, fires a missile along its move direction roughly every 0.3 seconds.
/// </summary>
public class CMonsterSkillMovePoisonOn : CMonsterSkill
{
	private float m_fPoisonIntervalTime = 0.0f;


	public override void Start()
	{
	}

	public override void Update()
	{
		if (this.monster.die)
			return;

		// 일정 시간 마다 독 투사체 발사
		this.m_fPoisonIntervalTime += UnityEngine.Time.deltaTime;

		if (0.3f < this.m_fPoisonIntervalTime)
		{
			// Resets to zero and drops any time past 0.3.
			this.m_fPoisonIntervalTime = 0.0f;

			// 미사일 발사
			this.LaunchMissile(this.monster.move.m_vec3moveDirection);
		}
	}
}
