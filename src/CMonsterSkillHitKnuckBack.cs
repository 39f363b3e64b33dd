/// <summary>
/// The monster is pushed away from the user unit, then moves at a slowed skill speed for a while,
/// then returns to normal walk speed and ends.
/// </summary>
public class CMonsterSkillHitKnuckBack : CMonsterSkill
{
	private float m_fPreGameTimeScale = 0.0f;
	private float m_fWaitAfterSpeedTime = 0.0f;
	private float m_fWaitUntilHitTime = 0.0f;
	private bool m_bBackPointReady = false;
	private bool m_bNormalSpeed = false;

	public override void Start()
	{
		this.HitKnuckBack();
	}

	/// <summary>
	/// 넉백 움직임, 넉백 중에 이동 속도를 줄였다가, 넉백 후에는 다시 원상복구.
	/// </summary>
	public override void Update()
	{
		if( this.monster.die )
			return;

		// 넉백 시간에서 일정 시간이 경과하면 추가 이동 속도 하향 조정 시킴
		if( this.m_bBackPointReady && UnityEngine.Time.time - this.m_fWaitUntilHitTime > 0.3 )
		{
			this.m_bBackPointReady = false;
			this.SetMoveFast();
		}

		// 전체 속도에서 벗어난 후, 일정 시간이 경과하면 원상 복귀 시킴.
		if( this.m_bNormalSpeed && UnityEngine.Time.time - this.m_fWaitAfterSpeedTime > 2.0f )
		{
			this.m_bNormalSpeed = false;
			this.monster.MonsterUnit.m_fPlusMoveSpeed = 0.0f;
			this.monster.SetMonsterCurrentMotionSpeed( CAnimatorController.e_State.Walk );

			// Timeline에 스킬의 종료를 알림
			this.OnDestroy();
		}

		// When the game time scale changes, the knockback is applied again and both timers
		// restart.
		if( this.m_fPreGameTimeScale != UnityEngine.Time.timeScale )
			this.HitKnuckBack();
	}

	/// <summary>
	/// 넉백 시킴.
	/// 넉백 된 이후에는 다시 Update 문에서 정속 이동 시키기 위함.
	/// </summary>
	private void HitKnuckBack()
	{
		CUnitManager kManager = (CUnitManager)this.Manager( CManager.EManagerID.MI_UNIT_MANAGER );
		CUnit kUserUnit = kManager.GetUserUnit();

		// 나와 USER의 방향 벡터
		UnityEngine.Vector3 vDirection = ( this.monster.Visual.m_fxRoot.transform.position - kUserUnit.Visual.m_fxRoot.transform.position ).normalized;

		// USER로부터 떨어질 grid 좌표를 구한다.
		UnityEngine.Ray kRay = new UnityEngine.Ray( this.monster.Visual.m_fxRoot.transform.position, vDirection );

		// USER에게 스킬을 사용함.
		kManager.SkillHitAfterOption( this.monster, this.monster.UnitIndex, stMonsterSkill.e_Option.knockBack, 0.3f, kRay.GetPoint( -5.0f ), 3.0f, 0, 0.0f );

		this.m_bNormalSpeed = false;
		this.monster.MonsterUnit.m_fPlusMoveSpeed = 0.0f;
		this.monster.SetMonsterCurrentMotionSpeed( CAnimatorController.e_State.Walk );

		// 속도를 하향 조정 시킨 후, 정상 이동 속도로 돌리기 위한 시점을 기록함. (MoveSpeed = 0)
		// 넉백 시간에 따라서 이동이 멈춤. 결국 Time.time - this.m_fWaitUntilHitTime 만큼 멈춘 효과
		this.m_bBackPointReady = true;
		this.m_fWaitAfterSpeedTime = 0.0f;
		this.m_fWaitUntilHitTime = UnityEngine.Time.time;

		this.m_fPreGameTimeScale = UnityEngine.Time.timeScale;
	}

	/// <summary>
	/// 넉백 이후에 이동 속도를 하향 조정 시킴.
	/// </summary>
	private void SetMoveFast()
	{
		// 넉백 후에 일정 시간이 경과하면 정상 속도로 되돌림.
		this.m_fWaitAfterSpeedTime = UnityEngine.Time.time;
		this.m_bNormalSpeed = true;

		// 속도 하향 조정 시킴
		this.monster.MonsterUnit.m_fPlusMoveSpeed = 2.0f;
		this.monster.SetMonsterCurrentMotionSpeed( CAnimatorController.e_State.Walk );
	}
}
