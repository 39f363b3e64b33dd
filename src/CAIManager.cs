using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Creates the player and monster skills and runs them, with the monsters' path AI, each frame.
/// </summary>
public class CAIManager : CManager
{
	List<CPlayerSkill>	m_listPlayerSkill	= new List<CPlayerSkill>();
	List<CMonsterSkill>	m_listMonsterSkill	= new List<CMonsterSkill>();

	public CAIManager( EManagerID p_ManagerID, float p_fLoadLagTime ) : base( p_ManagerID, p_fLoadLagTime )
	{
	}

	public override void OnDestroy()
	{
		m_listPlayerSkill.Clear();
		m_listMonsterSkill.Clear();
	}

	public override void Init()
	{
	}

	public override IEnumerator LoadFromFile()
	{
		yield return null;
		CGameMain lpGameMain = (CGameMain)Manager( EManagerID.MI_GAME_MAIN );
		lpGameMain.AddManagerLoadComplete();
	}

	public override void Update()
	{
		for( int i = 0; i < m_listPlayerSkill.Count; )
		{
			CPlayerSkill skill = m_listPlayerSkill[i];
			if( skill.removeInEndOfLifeTime )
			{
				m_listPlayerSkill.RemoveAt( i );
				continue;
			}
			skill.Update();
			++i;
		}

		for( int i = 0; i < m_listMonsterSkill.Count; )
		{
			CMonsterSkill skill = m_listMonsterSkill[i];
			if( skill.IsDestroyed )
			{
				m_listMonsterSkill.RemoveAt( i );
				continue;
			}
			skill.Update();
			++i;
		}

		CUnitManager unitMgr = (CUnitManager)Manager( EManagerID.MI_UNIT_MANAGER );
		// The hero's shot motion once played (its clip's length), the hero reloads: AttackReload clears
		// the animator's state, so it goes back to idle.
		CUnit user = unitMgr.GetUserUnit();
		if( user != null && user.GetAnimState() == CAnimatorController.e_State.AttackShoot
			&& 1f <= user.AnimatorController.GetAnimator().GetCurrentAnimatorStateInfo( 0 ).normalizedTime )
			user.AttackReload();
		for( int i = 0; i < unitMgr.UnitList.Count; i++ )
		{
			CUnit unit = unitMgr.UnitList[i];
			if( unit == null || unit.UnitType == CUnit.e_UnitType.user || unit.die )
				continue;
			// The time since its last attack (its card's attack speed is the time between two).
			unit.attackTimeNow += Time.deltaTime;
			UpdatePath( unit );
		}
	}

	/// <summary>
	/// Builds the skill of the hero's slot from the skill table and starts it; false when the slot
	/// has no skill or its type has no class.
	/// </summary>
	public bool CreatePlayerSkill( CUnit unit, byte nSlotIndex, bool bForce )
	{
		if( unit == null || unit.PlayerUnit == null )
			return false;

		CPlayerInfo.cEquipSkill equipSkill = unit.PlayerUnit.GetEquipSkillInfo( nSlotIndex );
		if( equipSkill == null )
			return false;
		// A skill of this slot already running (not yet shot nor ended) is not started twice, unless
		// forced; one that is done leaves the hero's list for the new one.
		CPlayerSkill oldSkill = unit.PlayerUnit.GetHavePlayerSkill( nSlotIndex );
		if( !bForce && oldSkill != null && !oldSkill.removeInEndOfLifeTime && unit.PlayerUnit.m_bUseSkillSlot == nSlotIndex )
			return false;
		// While the slot cools down (its gauge is not full and no banked use is left) it is refused.
		if( !bForce && equipSkill.m_fGauge_Current < equipSkill.m_fGauge_Max
			&& !( 0 < equipSkill.m_bHitCountDecreaseActiveUseSkillHitCount && 0 < equipSkill.m_bHitCountDecreaseActiveCount ) )
			return false;

		CSkillControl skillCtl = (CSkillControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_SKILL_CONTROL );
		stSkillInfo skillInfo = skillCtl.GetSkillInfo( equipSkill.m_iSkillIndex );

		CPlayerSkill skill = null;
		// The skill table's type names the class (e_Type value fireArrow -> CPlayerSkillFireArrow).
		switch( skillInfo.enumType.ToString() )
		{
		case "silverArrow":			skill = new CPlayerSkillSilverArrow();		break;
		case "fireArrow":			skill = new CPlayerSkillFireArrow();		break;
		case "iceArrow":			skill = new CPlayerSkillIceArrow();			break;
		case "fireBall":			skill = new CPlayerSkillFireBall();			break;
		case "iceRaiser":			skill = new CPlayerSkillIceRaiser();		break;
		case "meteo":				skill = new CPlayerSkillMeteo();			break;
		case "forceField":			skill = new CPlayerSkillForceField();		break;
		case "heavyBlow":			skill = new CPlayerSkillHeavyBlow();		break;
		case "dashAttack":			skill = new CPlayerSkillDashAttack();		break;
		case "backStepCounter":	skill = new CPlayerSkillBackStepCounter();	break;
		case "punchRush":			skill = new CPlayerSkillPunchRush();		break;
		case "straightPunch":		skill = new CPlayerSkillStraightPunch();	break;
		case "luci3":				skill = new CPlayerSkillLuci3();			break;
		case "streakArrow":			skill = new CPlayerSkillStreakArrow();		break;
		case "multiShot":			skill = new CPlayerSkillMultiShot();		break;
		}
		if( skill == null )
			return false;

		if( oldSkill != null )
		{
			unit.PlayerUnit.RemoveSkill( oldSkill );
			m_listPlayerSkill.Remove( oldSkill );
		}
		// The slot in use: the shot (CAnimatorUser.SkillShoot) goes to this slot's skill.
		unit.PlayerUnit.m_bUseSkillSlot = nSlotIndex;
		skill.manager = m_pMngArray;
		skill.SetData( unit, skillInfo, equipSkill );
		skill.Init();
		unit.PlayerUnit.AddSkill( skill );
		unit.PlayerUnit.m_bNoSkillFlag = false;
		m_listPlayerSkill.Add( skill );
		skill.Start();
		return true;
	}

	/// <summary>
	/// Builds the monster skill of the given table index (see CCardControl.GetMonsterSkill).
	/// </summary>
	public CMonsterSkill CreateMonsterSkill( CUnit unit, int nSkillIndex, bool bStart, bool bAdd, bool bWorldSkill, bool bPassive )
	{
		CCardControl cardCtl = (CCardControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_CARD_CONTROL );
		return CreateMonsterSkill( unit, nSkillIndex, cardCtl.GetMonsterSkill( nSkillIndex ), bStart, bAdd, bWorldSkill );
	}

	/// <summary>
	/// Builds the monster skill of the first table row of that type.
	/// </summary>
	public CMonsterSkill CreateMonsterSkill( CUnit unit, stMonsterSkill.e_Type eType, bool bStart, bool bAdd, bool bWorldSkill = false )
	{
		CCardControl cardCtl = (CCardControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_CARD_CONTROL );
		stMonsterSkill info = cardCtl.GetMonsterSkill( eType );
		info.Type = eType;
		return CreateMonsterSkill( unit, info.index, info, bStart, bAdd, bWorldSkill );
	}

	CMonsterSkill CreateMonsterSkill( CUnit unit, int nSkillIndex, stMonsterSkill info, bool bStart, bool bAdd, bool bWorldSkill )
	{
		if( unit == null || unit.MonsterUnit == null )
			return null;

		CMonsterSkill skill = null;
		switch( info.Type )
		{
		case stMonsterSkill.e_Type.walkRunChange:				skill = new CMonsterSkillWalkRunChange();				break;
		case stMonsterSkill.e_Type.walkRunChangeRandom:			skill = new CMonsterSkillWalkRunChangeRandom();			break;
		case stMonsterSkill.e_Type.rush:						skill = new CMonsterSkillRush();						break;
		case stMonsterSkill.e_Type.rushEndDisappear:			skill = new CMonsterSkillRushEndDisappear();			break;
		case stMonsterSkill.e_Type.waveInvoke:					skill = new CMonsterSkillWaveInvoke();					break;
		case stMonsterSkill.e_Type.superArmor:					skill = new CMonsterSkillSuperArmor();					break;
		case stMonsterSkill.e_Type.run:							skill = new CMonsterSkillRun();							break;
		case stMonsterSkill.e_Type.walk:						skill = new CMonsterSkillWalk();						break;
		case stMonsterSkill.e_Type.normalAttackImmune:			skill = new CMonsterSkillNormalAttackImmune();			break;
		case stMonsterSkill.e_Type.attackEscapeAndDisappear:	skill = new CMonsterSkillAttackEscapeAndDisappear();	break;
		case stMonsterSkill.e_Type.superArmorWeekPoint:			skill = new CMonsterSkillSuperArmorWeekPoint();			break;
		case stMonsterSkill.e_Type.moveRandom:					skill = new CMonsterSkillMoveRandom();					break;
		case stMonsterSkill.e_Type.hitKnuckBack:				skill = new CMonsterSkillHitKnuckBack();				break;
		case stMonsterSkill.e_Type.impregnable:					skill = new CMonsterSkillImpregnable();					break;
		case stMonsterSkill.e_Type.divide:						skill = new CMonsterSkillDivide();						break;
		case stMonsterSkill.e_Type.changeMoveAI:				skill = new CMonsterSkillChangeMoveAI();				break;
		case stMonsterSkill.e_Type.movePoisonOn:				skill = new CMonsterSkillMovePoisonOn();				break;
		case stMonsterSkill.e_Type.movePoisonOff:				skill = new CMonsterSkillMovePoisonOff();				break;
		case stMonsterSkill.e_Type.metamorphosis:				skill = new CMonsterSkillMetamorphosis();				break;
		case stMonsterSkill.e_Type.unbeatableKey:				skill = new CMonsterSkillUnbeatAbleKey();				break;
		case stMonsterSkill.e_Type.afterEffectOn:				skill = new CMonsterSkillAfterEffectOn();				break;
		case stMonsterSkill.e_Type.afterEffectOff:				skill = new CMonsterSkillAfterEffectOff();				break;
		case stMonsterSkill.e_Type.unbeatableMarkOn:			skill = new CMonsterSkillUnbeatAbleMarkOn();			break;
		case stMonsterSkill.e_Type.unbeatableMarkOff:			skill = new CMonsterSkillUnbeatAbleMarkOff();			break;
		case stMonsterSkill.e_Type.vampiricOn:					skill = new CMonsterSkillVampiricOn();					break;
		case stMonsterSkill.e_Type.vampiricOff:					skill = new CMonsterSkillVampiricOff();					break;
		case stMonsterSkill.e_Type.superArmorRange:				skill = new CMonsterSkillSuperArmorRange();				break;
		case stMonsterSkill.e_Type.autoTargetFalse:				skill = new CMonsterSkillAutoTargetFalse();				break;
		case stMonsterSkill.e_Type.pullImmune:					skill = new CMonsterSkillPullImmune();					break;
		case stMonsterSkill.e_Type.jump:						skill = new CMonsterSkillJump();						break;
		case stMonsterSkill.e_Type.delay:						skill = new CMonsterSkillDelay();						break;
		}
		if( skill == null )
			return null;

		skill.ManagerList = m_pMngArray;
		skill.SetData( unit, nSkillIndex, info, bWorldSkill );
		skill.Init();
		if( bAdd )
		{
			unit.MonsterUnit.skillList.Add( skill );
			m_listMonsterSkill.Add( skill );
		}
		if( bStart )
			skill.Start();
		return skill;
	}

	/// <summary>
	/// Starts again the monster's skills that do not move it (its passive ones).
	/// </summary>
	public void CreateMonsterPassiveSkill( CUnit unit, bool bWorldSkill )
	{
		List<CMonsterSkill> skills = unit.MonsterUnit.skillList;
		int nCount = skills.Count;
		for( int i = 0; i < nCount; i++ )
		{
			if( skills[i] == null || stMonsterSkill.IsDontMoveSkill( skills[i].SkillInfo.Type ) )
				continue;
			CreateMonsterSkill( unit, skills[i].SkillIndex, skills[i].SkillInfo, true, true, bWorldSkill );
		}
	}

	/// <summary>
	/// True when the monster has reached its destination (or the given point, when not zero).
	/// </summary>
	public bool ArrivalDestination( CUnit unit, Vector3 vecTarget )
	{
		if( unit == null || unit.move == null )
			return true;
		Vector3 vecDest = ( vecTarget == Vector3.zero ) ? unit.GetDestination() : vecTarget;
		Vector3 vecDiff = vecDest - unit.move.curPos;
		vecDiff.y = 0f;
		float fStop = unit.GetStoppingDistance();
		if( fStop < 0.1f )
			fStop = 0.1f;
		return vecDiff.magnitude <= fStop;
	}

	/// <summary>
	/// Sends the monster to the regen point of that name.
	/// </summary>
	public void PathActionMoveRegenPoint( CUnit unit, string strRegenName )
	{
		CMapManager mapMgr = (CMapManager)Manager( EManagerID.MI_MAP_MANAGER );
		List<stMapRegen> lstRegen = mapMgr.GetlstMapRegen( strRegenName, null );
		if( lstRegen == null || lstRegen.Count == 0 )
			return;
		unit.SetDestination( lstRegen[0].position );
		unit.Walk( false );
	}

	/// <summary>
	/// Keeps a living monster heading for the hero, idling once it is close enough.
	/// </summary>
	public void UpdatePath( CUnit unit )
	{
		if( unit.MonsterUnit == null )
			return;
		CUnitManager unitMgr = (CUnitManager)Manager( EManagerID.MI_UNIT_MANAGER );
		CUnit user = unitMgr.GetUserUnit();
		if( user == null || user.die )
			return;

		// It stops within its attack range (the card's range) of the hero.
		unit.SetStoppingDistance( unit.cardInfo.range );
		// While its attack motion plays it stays where it is.
		if( CAnimatorController.AttackTotalMotion( unit.GetAnimState() ) )
			return;
		unit.SetDestination( user.move.curPos );
		if( ArrivalDestination( unit, Vector3.zero ) )
		{
			unit.Idle( false );
			Attack( unit, user );
		}
		else
			unit.Walk( false );
	}

	/// <summary>
	/// A monster within its range attacks the target once its attack speed has passed, by its card's
	/// attack type: a melee card swings (its weapon's collider is on from the card's attack start to its
	/// end), a shooting card throws its missile at the attack start.
	/// </summary>
	public void Attack( CUnit unit, CUnit target )
	{
		stCardInfo cardInfo = unit.cardInfo;
		if( cardInfo.aiType == stCardInfo.e_AttackAI.NONE || unit.attackTimeNow < cardInfo.att_speed )
			return;
		if( unit.UnitInfo.bHit || unit.UnitInfo.isForseState || unit.MonsterUnit.ExistsDontMoveSkill() )
			return;

		CTriggerManager triggerMgr = (CTriggerManager)Manager( EManagerID.MI_TRIGGER_MANAGER );
		switch( cardInfo.attType )
		{
		case stCardInfo.e_AttackType.HIT:
			unit.SetAnimState( (int)CAnimatorController.e_State.Attack );
			unit.EnableCollision( CCollisionProcess.e_CollisionPart.WEAPON, false, 0 );
			triggerMgr.RemoveTrigger( unit.UnitIndex, typeof( CTriggerEnableCollision ) );
			triggerMgr.CreateTrigger( new CTriggerEnableCollision( Time.time + cardInfo.atk_on, 0f, unit.UnitIndex, CCollisionProcess.e_CollisionPart.WEAPON, true, (int)CAnimatorController.e_State.Attack ) );
			triggerMgr.CreateTrigger( new CTriggerEnableCollision( Time.time + cardInfo.atk_off, 0f, unit.UnitIndex, CCollisionProcess.e_CollisionPart.WEAPON, false, 0 ) );
			break;
		case stCardInfo.e_AttackType.SHOOT:
		{
			CMissileManager missileMgr = (CMissileManager)Manager( EManagerID.MI_MISSILE_MANAGER );
			stMissileInfo missileInfo = missileMgr.GetMissileInfo( cardInfo.MssileNo );
			if( missileInfo.m_nKey == 0 )
				return;
			unit.SetAnimState( (int)CAnimatorController.e_State.AttackShoot );
			missileMgr.CreateMissile( unit, target.move.curPos, cardInfo.MssileNo, missileInfo.m_SoundStart, 0, Time.time + cardInfo.atk_on,
				missileInfo.m_FirePosition, missileInfo.m_StartPosition, Vector3.zero, CUnit.e_UnitType.user );
			break;
		}
		default:
			return;
		}
		unit.attackTimeNow = 0f;
		unit.MonsterUnit.EnemyTarget = target.UnitIndex;
		unit.SetTargetRotation( unit.move.curPos, target.move.curPos );
	}
}
