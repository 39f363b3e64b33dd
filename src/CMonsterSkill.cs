/*
 * Abstract base for a monster skill. SetData gives it its unit, index, table row and world flag,
 * the ManagerList setter gives it the managers that Manager looks up by ID, and subclasses supply
 * Start and Update. OnDestroy undoes each type's visual and trigger side effects and resets the
 * unit's attack-speed and weapon-collision state. It then schedules any delay skill, child skill
 * and after-process trigger, and marks the skill destroyed. The helpers fire the skill's missiles,
 * play its animation, create super-armor companion skills and spread the skill to nearby units.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class CMonsterSkill
{
	/// <summary>
	/// Set to true on the companion skills that StartProcessSuperArmor creates.
	/// </summary>
	public bool						autoDelete;					///< 자동 삭제 유무

	protected stMonsterSkill		skillInfo;					///< 몬스터 스킬 정보
	protected int					skillIndex;					///< 몬스터 스킬 인덱스

	protected List<CManager>		managerList;				///< 매니저 리스트
	protected CUnit					monster;					///< 몬스터 정보

	protected bool					worldSkill;					///< 월드 스킬 유무
	protected bool					conditionalRemove;			///< 조건에 의해서 사라지는 여부
	/// <summary>
	/// Set at the end of OnDestroy, or on its early exit, and read through IsDestroyed.
	/// </summary>
	protected bool					destroyed;					///< 없어질지 말지..
	public bool						m_bOption;					///< 옵션(상태이상) 면역 사용 여부

	public abstract void	Start();
	public abstract void	Update();

	public void				OnDestroy()
	{
		// While the game play is tearing down its managers, only the flag is set, and every
		// cleanup step and follow-up trigger below is skipped.
		if ( CSingletonMono<CGamePlay>.Instance.GetOnDestroyManager() )
		{
			destroyed = true;
			return;
		}

		CTriggerManager		triggerManager = Manager( CManager.EManagerID.MI_TRIGGER_MANAGER ) as CTriggerManager;

		// Target types restore the unit's shader, unbeatableMarkOn fades its effect with a
		// scale-fade trigger, unbeatableKey hides its visual, and afterEffectOn hides the
		// after-effect visuals. Other types need no undo here.
		switch ( skillInfo.Type )
		{
		case stMonsterSkill.e_Type.whiteTarget:
		case stMonsterSkill.e_Type.redTarget:
		case stMonsterSkill.e_Type.clearQuestTarget:
		case stMonsterSkill.e_Type.questTarget:
		{
			CVisualManager		visualManager = Manager( CManager.EManagerID.MI_START_INIT ) as CVisualManager;
			visualManager.RestoreShader( monster.Visual.nVisualIndex );
		}
		break;
		case stMonsterSkill.e_Type.unbeatableMarkOn:
		{
			CMonsterSkillUnbeatAbleMarkOn	markOnSkill = this as CMonsterSkillUnbeatAbleMarkOn;

			// A zero effect ID means there is nothing to fade.
			if ( markOnSkill != null && markOnSkill.m_sFxID != 0 )
				triggerManager.CreateTrigger( new CTriggerScaleFade( Time.time, 1.0f, markOnSkill.m_sFxID ) );
		}
		break;
		case stMonsterSkill.e_Type.unbeatableKey:
		{
			CMonsterSkillUnbeatAbleKey	keySkill = this as CMonsterSkillUnbeatAbleKey;

			if ( keySkill != null && keySkill.m_sFxID != 0 )
			{
				CVisualManager		visualManager = Manager( CManager.EManagerID.MI_START_INIT ) as CVisualManager;
				visualManager.SetUseVisual( keySkill.m_sFxID, false );
			}
		}
		break;
		case stMonsterSkill.e_Type.afterEffectOn:
		{
			// Each after-effect visual is switched off, and the unit's CTriggerAfterEffect
			// triggers are removed.
			for ( int i = 0; i < monster.AfterEffectList.Count; i++ )
			{
				CVisualManager		visualManager = Manager( CManager.EManagerID.MI_START_INIT ) as CVisualManager;
				visualManager.SetUseVisual( monster.AfterEffectList[ i ].m_cEffect.nVisualIndex, false );
				triggerManager.RemoveTrigger( monster.UnitIndex, typeof( CTriggerAfterEffect ) );
			}
		}
		break;
		}

		// Clears the melee speed override written by SetSkillAnimation, so later missile delays
		// are not scaled by this skill's speed.
		monster.MonsterUnit.attackSpeedInfo.Clear();
		monster.SetCollisionSkillIndex( CCollisionProcess.e_CollisionPart.WEAPON, 0 );

		// With a nonzero skill_delay, a delay skill holds the unit and the child skill waits until
		// the delay ends. For example, a delay of 1.5 at time 10 starts the child at 11.5.
		if ( skillInfo.skill_delay != 0.0f )
		{
			CAIManager		aiManager = Manager( CManager.EManagerID.MI_AI_MANAGER ) as CAIManager;
			CMonsterSkillDelay		delaySkill = aiManager.CreateMonsterSkill( monster, stMonsterSkill.e_Type.delay, true, true ) as CMonsterSkillDelay;

			if ( delaySkill != null )
				delaySkill.SetDelay( skillInfo.skill_delay );

			if ( skillInfo.child != 0 )
				triggerManager.CreateTrigger( new CTriggerCreateMonsterSkill( Time.time + skillInfo.skill_delay, 0.0f, monster.UnitIndex, skillInfo.child, true, true ) );
		}
		else
		if ( skillInfo.child != 0 )
		{
			triggerManager.CreateTrigger( new CTriggerCreateMonsterSkill( Time.time, 0.0f, monster.UnitIndex, skillInfo.child, true, true ) );
		}

		// Always scheduled at the end of skill_delay, which is now when the delay is zero.
		triggerManager.CreateTrigger( new CTriggerMonsterSkillAfterProcess( Time.time + skillInfo.skill_delay, 0.0f, monster.UnitIndex, skillInfo.nCode ) );
		
		destroyed = true;
	}
	
	public void			Init()
	{
	}

	/// <summary>
	/// Returns null when the skill has no card list, otherwise the missile IDs it kept and fired.
	/// </summary>
	protected List<int>	LaunchMissile( Vector3 targetPosition )
	{
		if ( skillInfo.card_index == null )
			return null;

		List<int>	missile_list = new List<int>();
		missile_list.AddRange( skillInfo.card_index );

		// 선호도 필터가 사용되었으면
		if ( skillInfo.count != 0 )
		{
			// 최대 발사할 수 이상을 걸러냄
			for ( int i = 0; i < skillInfo.card_index.Count - skillInfo.count; i++ )
			{
				// Removes card_index.Count minus count entries at random, using a different table
				// key for each removal. For example, 5 cards and count 2 give 3 removals, leaving
				// 2. When count is at least the card count, nothing is removed.
				int	missile_index = CSingleton<CRandomTable>.Instance.GetRandom( 56 + i, 0, missile_list.Count );
				missile_list.RemoveAt( missile_index );
			}
		}
		
		CMissileManager		missileManager = Manager( CManager.EManagerID.MI_MISSILE_MANAGER ) as CMissileManager;

		// ID 는 조정이 가능성이 있어서 인덱스를 잡아줌
		for ( int i = 0; i < missile_list.Count; i++ )
		{
			stMissileInfo		missileInfo = missileManager.GetMissileInfo( missile_list[ i ] );

			// An info with key 0 fires nothing.
			if ( missileInfo.m_nKey == 0 )
				continue;

			string		boneName = missileInfo.m_FirePosition;
			float		launchDelay = missileInfo.m_StartDelay;
			Vector3		launchOffset = missileInfo.m_StartPosition;
			string		launchSound = missileInfo.m_SoundStart;

			for ( byte count = 0; count < missileInfo.m_Count; count++ )
			{
				// Shots are staggered by the interval delay. For example, start 0.2 and interval
				// 0.1 give shot 2 a delay of 0.4, and a melee speed of 2 turns that into 0.2.
				float	delay = launchDelay + ( count * missileInfo.m_IntervalDelay );

				// 밀리 타입이고, 공속이 0 이 아니면
				if ( monster.MonsterUnit.attackSpeedInfo.isMelee == true && monster.MonsterUnit.attackSpeedInfo.speed != 0 )
					delay /= monster.MonsterUnit.attackSpeedInfo.speed;

				int		countIndex = count;

				// Spreads shots to alternate sides of the centre: counts 0, 1, 2, 3 and 4 give
				// directions 0, 1, -1, 2 and -2, which then scale m_Interval.
				int	direction = ( count % 2 == 0 )? direction = ( ( countIndex / 2 ) * -1 ) : ( direction = ( countIndex / 2 ) + 1 );

				Vector3		spread = missileInfo.m_Interval;
				spread *= ( float )direction;

				// 미사일 생성
				missileManager.CreateMissile( monster,
					targetPosition, missile_list[ i ], launchSound,
					skillInfo.nCode, Time.time + delay,
					boneName, launchOffset,
					Vector3.zero,
					CUnit.e_UnitType.user,
					spread );

				// The launch sound plays only with the first shot of each missile entry.
				launchSound = string.Empty;
			}
		}

		return missile_list;
	}

	public List<CManager>	ManagerList			{ set { managerList = value; } get { return managerList; } }
	/// <summary>
	/// The enum value is used as the list index. An unset list or an ID past the end gives null.
	/// </summary>
	public CManager			Manager( CManager.EManagerID managerId )
	{
		if ( managerList == null )
			return null;

		if ( ( int )managerId >= managerList.Count )
			return null;
		else
			return managerList[ ( int )managerId ];
	}

	public void				SetSkillAnimation()
	{
		// Skill 애니메이션이 있으면
		if ( skillInfo.animation != null && skillInfo.animation != string.Empty )
		{			
			CVisualControl		visualControl = CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_VISUAL_CONTROL ) as CVisualControl;
			CAnimatorController.e_State		animState = visualControl.GetAnimAtString( skillInfo.animation );
			
			// 근접 스킬 애니매이션이라면 애니메이션 객체한테 공격 완료 했는지 체크
			if ( CAnimatorController.AttackMeleeMotion( animState ) )
			{
				monster.AnimatorController.checkAttackEnd		= true;
				monster.AnimatorController.attackEnd			= false;
			}

			monster.SetAnimState( ( int )animState, true );
			
			// Walk and Run animations also set the matching walk state and start the unit walking.
			if ( animState == CAnimatorController.e_State.Walk )
			{
				monster.MonsterUnit.walkState = CMonsterInfo.e_WalkState.walk;
				monster.Walk( true );
			}
			else
			if ( animState == CAnimatorController.e_State.Run )
			{
				monster.MonsterUnit.walkState = CMonsterInfo.e_WalkState.run;
				monster.Walk( true );
			}

			// If the animation name holds any digit, its last character minus one becomes the sub
			// state. For example, "Attack2" gives 1, and a name with no digit keeps 0.
			bool	result = System.Text.RegularExpressions.Regex.IsMatch( skillInfo.animation, "[0-9]" );
			float	subState = 0.0f;

			if ( result )
			{
				subState = float.Parse( skillInfo.animation.Substring( skillInfo.animation.Length - 1, 1 ) ) - 1;
				monster.SetAnimSubState( subState );
			}

			// 공격 속도가 지정되어 있으면 그 값으로 대체함
			if ( skillInfo.animation_speed != 0.0f )
			{
				// Recorded for LaunchMissile, which divides shot delays by this speed, and cleared
				// again in OnDestroy.
				monster.MonsterUnit.attackSpeedInfo.isMelee		= true;
				monster.MonsterUnit.attackSpeedInfo.animState	= animState;
				monster.MonsterUnit.attackSpeedInfo.subState	= subState;
				monster.MonsterUnit.attackSpeedInfo.speed		= skillInfo.animation_speed;
			}
		}
	}

	/// <summary>
	/// Must run before Start, Update or any helper, since they all read monster and skillInfo.
	/// </summary>
	public void			SetData( CUnit unit, int index, stMonsterSkill info, bool isWorldSkill )
	{
		monster = unit;
		skillIndex = index;
		skillInfo = info;
		worldSkill = isWorldSkill;
	}

	public void			StartProcessSuperArmor()
	{
		// Value 1 adds super armor only. Values 2, 3 and 4 add optionImmune, stunOptionImmune or
		// unbeatableOn on top of it, and any other value adds nothing. Each created skill is set
		// to auto-delete.
		switch ( skillInfo.superArmor )
		{
		case 1:
			{
				CAIManager	aiManager = Manager( CManager.EManagerID.MI_AI_MANAGER ) as CAIManager;
				CMonsterSkill	skill = aiManager.CreateMonsterSkill( monster, stMonsterSkill.e_Type.superArmor, true, true );

				if ( skill != null )
					skill.autoDelete = true;
			}
			break;
		case 2:
			{
				CAIManager	aiManager = Manager( CManager.EManagerID.MI_AI_MANAGER ) as CAIManager;
				CMonsterSkill	skill = aiManager.CreateMonsterSkill( monster, stMonsterSkill.e_Type.superArmor, true, true );

				if ( skill != null )
					skill.autoDelete = true;

				skill = aiManager.CreateMonsterSkill( monster, stMonsterSkill.e_Type.optionImmune, true, true );

				if ( skill != null )
					skill.autoDelete = true;
			}
			break;
		case 3:
			{
				CAIManager	aiManager = Manager( CManager.EManagerID.MI_AI_MANAGER ) as CAIManager;
				CMonsterSkill	skill = aiManager.CreateMonsterSkill( monster, stMonsterSkill.e_Type.superArmor, true, true );

				if ( skill != null )
					skill.autoDelete = true;

				skill = aiManager.CreateMonsterSkill( monster, stMonsterSkill.e_Type.stunOptionImmune, true, true );

				if ( skill != null )
					skill.autoDelete = true;
			}
			break;
		case 4:
			{
				CAIManager	aiManager = Manager( CManager.EManagerID.MI_AI_MANAGER ) as CAIManager;
				CMonsterSkill	skill = aiManager.CreateMonsterSkill( monster, stMonsterSkill.e_Type.superArmor, true, true );

				if ( skill != null )
					skill.autoDelete = true;

				skill = aiManager.CreateMonsterSkill( monster, stMonsterSkill.e_Type.unbeatableOn, true, true );

				if ( skill != null )
					skill.autoDelete = true;
			}
			break;
		default:
			break;
		}
	}
	
	public void			StartProcessLinkRange()
	{
		if ( skillInfo.link_range != 0.0f )
		{
			CAIManager		aiManager = Manager( CManager.EManagerID.MI_AI_MANAGER ) as CAIManager;
			CUnitManager	unitManager = Manager( CManager.EManagerID.MI_UNIT_MANAGER ) as CUnitManager;
			CUnit		unit = null;
			CTriggerManager	triggerManager = Manager( CManager.EManagerID.MI_TRIGGER_MANAGER ) as CTriggerManager;

			for ( int i = 0; i < unitManager.UnitList.Count; i++ )
			{
				unit = unitManager.UnitList[ i ];

				// Units that are missing, without an animator, dead, down, limit-active, the
				// caster itself or linkImmune are not linked.
				if ( unit == null )
					continue;

				if ( unit.AnimatorController == null )
					continue;

               	if ( unit.die == true )
					continue;

               	if ( unit.AnimatorController.isDown == true )
					continue;
				
				if ( unit.UnitInfo.bLimitActive )
					continue;
				
				if ( unit.UnitIndex == monster.UnitIndex )
					continue;

				if ( unit.MonsterUnit.GetHaveMonsterSkill( stMonsterSkill.e_Type.linkImmune ) != null )
					continue;

				// link_range is halved, so it works as a diameter on the 2D plane. For example, a
				// range of 10 reaches units within 5.
				if ( CDefine.GetDistance2D( monster.move.curPos, unit.move.curPos ) <= ( skillInfo.link_range / 2 ) )
				{
					// With a start delay, the unit idles and a trigger creates the skill after
					// that delay. Otherwise the skill is created on the unit at once.
					if ( skillInfo.start_delay != 0.0f )
					{
						unit.Idle( true );
						triggerManager.CreateTrigger( new CTriggerCreateMonsterSkill( Time.time + skillInfo.start_delay, 0.0f, unit.UnitIndex, skillInfo.nCode, true ) );
					}
					else
					{
						aiManager.CreateMonsterSkill( unit, skillInfo.nCode, true, false, true, false );
					}
				}
			}
		}
	}

	public int				SkillIndex			{ get { return skillIndex; } }
	public stMonsterSkill	SkillInfo			{ get { return skillInfo; } }
	public bool				IsWorldSkill		{ get { return worldSkill; } }
	public bool				IsDestroyed			{ get { return destroyed; } }
}
