using UnityEngine;

/// <summary>
/// Holds the monster idle for a time (the after-delay of its last skill), then ends.
/// </summary>
public class CMonsterSkillDelay : CMonsterSkill
{
	private float m_fDelay;
	private float m_fEndTime;

	public void SetDelay(float fDelay)
	{
		m_fDelay = fDelay;
		m_fEndTime = Time.time + fDelay;
	}

	public override void Start()
	{
		m_fEndTime = Time.time + m_fDelay;
		monster.Idle();
	}

	public override void Update()
	{
		if (m_fEndTime < Time.time)
			OnDestroy();
	}
}
