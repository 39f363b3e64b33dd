using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Owns every unit of the battle (the hero, monsters, the boss): creates them from the tables,
/// finds targets, applies damage and removes the dead.
/// </summary>
public class CUnitManager : CManager
{
	public enum e_CriticalType
	{
		none,
		critical,
	}

	/// <summary>
	/// A monster waiting to be created on the next update (map actions reserve them).
	/// </summary>
	class cReserveMonster
	{
		public int		m_iActionId;
		public int		m_iIndex;
		public int		m_iCardId;
		public string	m_strRegen;
		public float	m_fRegenPower;
	}

	public List<CUnit>			UnitList				= new List<CUnit>();
	public GameObject			m_transRoot;
	public bool					m_bWarnningBossPattern	= false;

	List<cReserveMonster>		m_listReserve			= new List<cReserveMonster>();
	int							m_iNextUnitIndex		= 1000;
	Vector3						m_vecHitPoint			= Vector3.zero;
	CCollisionProcess.cHitInfo.e_Type	m_eHitType		= CCollisionProcess.cHitInfo.e_Type.none;

	public CUnitManager( EManagerID p_ManagerID, float p_fLoadLagTime ) : base( p_ManagerID, p_fLoadLagTime )
	{
	}

	public override void OnDestroy()
	{
		for( int i = 0; i < UnitList.Count; i++ )
		{
			if( UnitList[i] != null )
				UnitList[i].OnDestroy();
		}
		UnitList.Clear();
		m_listReserve.Clear();
	}

	public override void Init()
	{
		m_transRoot = new GameObject( "UnitRoot" );
	}

	public override IEnumerator LoadFromFile()
	{
		yield return null;
		CGameMain lpGameMain = (CGameMain)Manager( EManagerID.MI_GAME_MAIN );
		lpGameMain.AddManagerLoadComplete();
	}

	public override void Update()
	{
		lackProcess();
	}

	/// <summary>
	/// Creates the monsters reserved since the last update.
	/// </summary>
	public void lackProcess()
	{
		if( m_listReserve.Count == 0 )
			return;
		List<cReserveMonster> listReserve = new List<cReserveMonster>( m_listReserve );
		m_listReserve.Clear();

		CMapManager mapMgr = (CMapManager)Manager( EManagerID.MI_MAP_MANAGER );
		for( int i = 0; i < listReserve.Count; i++ )
		{
			cReserveMonster reserve = listReserve[i];
			Vector3 vecPos = Vector3.zero;
			List<stMapRegen> lstRegen = mapMgr.GetlstMapRegen( reserve.m_strRegen, null );
			if( lstRegen != null && lstRegen.Count > 0 )
				vecPos = lstRegen[0].position;
			// A regen power spreads the monsters on a circle around the regen point, in degrees.
			if( reserve.m_fRegenPower != 0f )
				vecPos += Quaternion.Euler( 0f, reserve.m_fRegenPower, 0f ) * Vector3.forward * 2f;

			CUnit unit = CreateMonster( reserve.m_iActionId, reserve.m_iIndex, reserve.m_iCardId, reserve.m_strRegen, vecPos, 0f );
			if( unit == null )
				continue;
			// The map action that reserved it keeps the unit, to know when its monsters are dead.
			CMapAction action = mapMgr.GetMapAction( reserve.m_iActionId );
			if( action is CMapActCreateMonster )
				( (CMapActCreateMonster)action ).SetSaveUnit( unit.UnitIndex );
			else if( action is CMapActWaveInvoke )
				( (CMapActWaveInvoke)action ).SetSaveUnit( unit.UnitIndex, (byte)reserve.m_iIndex );
		}
	}

	public void ReserveCreateMonster( int iActionId, int iIndex, int iCardId, string strRegen, float fRegenPower )
	{
		cReserveMonster reserve = new cReserveMonster();
		reserve.m_iActionId		= iActionId;
		reserve.m_iIndex		= iIndex;
		reserve.m_iCardId		= iCardId;
		reserve.m_strRegen		= strRegen;
		reserve.m_fRegenPower	= fRegenPower;
		m_listReserve.Add( reserve );
	}

	public void ClearReserveCreateMonster()
	{
		m_listReserve.Clear();
	}

	/// <summary>
	/// Creates the hero of that user with the character it plays.
	/// </summary>
	public CUnit CreateUser( CUser user, int nUnitIndex, int nCharacterNo )
	{
		CCharacterControl charCtl = (CCharacterControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_CHARACTER_CONTROL );
		stCharacterInfo info = charCtl.GetCharacterInfo( nCharacterNo );
		string strModel = ( info.m_ModelNames != null && info.m_ModelNames.Count > 0 ) ? info.m_ModelNames[0] : nCharacterNo.ToString();

		CPlayerInfo playerInfo = user.eUserInfo.GetMainPlayer();
		playerInfo.m_stCI = info;

		CUserControl userCtl = (CUserControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_USER_CONTROL );
		userCtl.AddUser( user );
		CUnit unit = CreateUnit( nUnitIndex, user.nHashCode, CUnit.e_UnitType.user, playerInfo, "Prefabs/Character/" + strModel, Vector3.zero );
		// InitUnit has set the hero's stats (ResetStatsPoint); the unit's max HP is the hero's.
		playerInfo.fMaxHP = playerInfo.MaxHP;
		return unit;
	}

	/// <summary>
	/// Creates a monster of that card at the position; null when the card is unknown.
	/// </summary>
	public CUnit CreateMonster( int iActionId, int iIndex, int iCardId, string strRegen, Vector3 vecPosition, float fRotation = 0f )
	{
		CCardControl cardCtl = (CCardControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_CARD_CONTROL );
		stCardInfo cardInfo = cardCtl.GetCardInfo( iCardId );
		if( cardInfo.Card_index == 0 )
			return null;

		CMonsterInfo monsterInfo = new CMonsterInfo();
		monsterInfo.monsterCardInfo = cardInfo;

		CUnit unit = CreateUnit( m_iNextUnitIndex++, 0, CUnit.e_UnitType.monster, monsterInfo, "Prefabs/Monster/" + cardInfo.prefab, vecPosition );
		unit.Visual.m_fxTransform.rotation = Quaternion.Euler( 0f, fRotation, 0f );
		return unit;
	}

	CUnit CreateUnit( int nUnitIndex, long lAccountID, CUnit.e_UnitType eType, CUnitInfo unitInfo, string strPath, Vector3 vecPosition )
	{
		CVisualManager visualMgr = (CVisualManager)Manager( EManagerID.MI_START_INIT );

		CUnit unit = new CUnit();
		unit.UnitIndex	= nUnitIndex;
		unit.AccountID	= lAccountID;
		unit.UnitType	= eType;
		unit.UnitInfo	= unitInfo;
		unit.Visual		= visualMgr.AddNotUseVisual( strPath, true, vecPosition, Quaternion.identity );
		unit.Visual.bIsUnitBody = true;
		if( m_transRoot != null )
			unit.Visual.m_fxTransform.parent = m_transRoot.transform;
		unit.Visual.m_fxTransform.position = vecPosition;

		GameObject goUnit = unit.Visual.m_fxRoot;
		if( goUnit.GetComponent<Animator>() == null )
			goUnit.AddComponent<Animator>();
		unit.NavMeshAgent = goUnit.GetComponent<NavMeshAgent>();
		if( unit.NavMeshAgent == null )
			unit.NavMeshAgent = goUnit.AddComponent<NavMeshAgent>();
		if( eType == CUnit.e_UnitType.user )
		{
			unit.AnimatorController = goUnit.GetComponent<CAnimatorUser>();
			if( unit.AnimatorController == null )
				unit.AnimatorController = goUnit.AddComponent<CAnimatorUser>();
		}
		else
		{
			unit.AnimatorController = goUnit.GetComponent<CAnimatorMonster>();
			if( unit.AnimatorController == null )
				unit.AnimatorController = goUnit.AddComponent<CAnimatorMonster>();
		}
		unit.AnimatorController.SetUnit( unit );

		UnitList.Add( unit );
		unit.InitUnit();
		unit.InitCollision();
		unit.move.curPos = vecPosition;
		return unit;
	}

	public CUnit GetUserUnit()
	{
		for( int i = 0; i < UnitList.Count; i++ )
		{
			if( UnitList[i] != null && UnitList[i].UnitType == CUnit.e_UnitType.user )
				return UnitList[i];
		}
		return null;
	}

	/// <summary>
	/// Another user's hero, by its account (PvP).
	/// </summary>
	public CUnit GetOtherUserUnit( long lAccountID )
	{
		for( int i = 0; i < UnitList.Count; i++ )
		{
			CUnit unit = UnitList[i];
			if( unit != null && unit.UnitType == CUnit.e_UnitType.user && unit.AccountID != lAccountID )
				return unit;
		}
		return null;
	}

	public CUnit GetUnit( int nUnitIndex )
	{
		for( int i = 0; i < UnitList.Count; i++ )
		{
			if( UnitList[i] != null && UnitList[i].UnitIndex == nUnitIndex )
				return UnitList[i];
		}
		return null;
	}

	/// <summary>
	/// The living monster of the boss grade, or null.
	/// </summary>
	public CUnit GetBossUnit()
	{
		for( int i = 0; i < UnitList.Count; i++ )
		{
			CUnit unit = UnitList[i];
			if( unit != null && !unit.die && unit.UnitType == CUnit.e_UnitType.monster && unit.cardInfo.grade == stCardInfo.e_Grade.BOSS )	// the boss grade marks the boss
				return unit;
		}
		return null;
	}

	/// <summary>
	/// Adds the units of that card to the list and returns the first one.
	/// </summary>
	public CUnit GetCardUnit( int iCardId, ref List<CUnit> listUnit )
	{
		CUnit first = null;
		for( int i = 0; i < UnitList.Count; i++ )
		{
			CUnit unit = UnitList[i];
			if( unit == null || unit.UnitType == CUnit.e_UnitType.user || unit.cardInfo.Card_index != iCardId )
				continue;
			if( first == null )
				first = unit;
			if( listUnit != null )
				listUnit.Add( unit );
		}
		return first;
	}

	/// <summary>
	/// Whether the attacker may hit the target: both exist, are alive (unless bIncludeDead) and are
	/// on opposite sides (unless bOnlyEnemy is false).
	/// </summary>
	public bool AttackAble( CUnit attacker, CUnit target, bool bIncludeDead = false, bool bOnlyEnemy = true )
	{
		if( attacker == null || target == null || attacker == target )
			return false;
		if( !bIncludeDead && ( attacker.die || target.die ) )
			return false;
		if( !bOnlyEnemy )
			return true;
		bool bAttackerUser = attacker.UnitType == CUnit.e_UnitType.user || attacker.UnitType == CUnit.e_UnitType.mercenary;
		bool bTargetUser = target.UnitType == CUnit.e_UnitType.user || target.UnitType == CUnit.e_UnitType.mercenary;
		return bAttackerUser != bTargetUser;
	}

	public CUnit SearchToNearestEnemy( CUnit unit, bool bIncludeDead, bool bOnlyEnemy )
	{
		CUnit nearest = null;
		float fNearest = float.MaxValue;
		for( int i = 0; i < UnitList.Count; i++ )
		{
			CUnit target = UnitList[i];
			if( !AttackAble( unit, target, bIncludeDead, bOnlyEnemy ) )
				continue;
			float fDistance = ( target.move.curPos - unit.move.curPos ).sqrMagnitude;
			if( fDistance < fNearest )
			{
				fNearest = fDistance;
				nearest = target;
			}
		}
		return nearest;
	}

	/// <summary>
	/// The nearest enemy for auto fire, skipping the one given.
	/// </summary>
	public CUnit AutoFireSearchToNearestEnemy( CUnit unit, bool bIncludeDead, bool bOnlyEnemy, CUnit except )
	{
		CUnit nearest = null;
		float fNearest = float.MaxValue;
		for( int i = 0; i < UnitList.Count; i++ )
		{
			CUnit target = UnitList[i];
			if( target == except || !AttackAble( unit, target, bIncludeDead, bOnlyEnemy ) )
				continue;
			float fDistance = ( target.move.curPos - unit.move.curPos ).sqrMagnitude;
			if( fDistance < fNearest )
			{
				fNearest = fDistance;
				nearest = target;
			}
		}
		return nearest;
	}

	/// <summary>
	/// Damage of one hit: attack times the rate, less the target's defence, doubled on a critical,
	/// plus the extra value; never below 1.
	/// </summary>
	public float CalcDamage( CUnit attacker, CUnit target, float fAdd, e_CriticalType eCritical, float fExtra, int iMissileIndex, int iSkillIndex, float fRate )
	{
		float fAttack = attacker.UnitInfo.AttackPoint * fRate + fAdd;
		if( eCritical == e_CriticalType.critical )
			fAttack *= 2f;
		float fDamage = fAttack - target.UnitInfo.fDefence + fExtra;
		return Mathf.Max( 1f, fDamage );
	}

	/// <summary>
	/// Applies one hit to the target: HP falls by the damage, the HUD is told and a dead target goes
	/// through DieProcess.
	/// </summary>
	public void DamageProcess( CUnit attacker, CUnit target, Vector3 vecHitPos, float fAdd, bool bCritical, CCollisionProcess.e_CollisionPart ePart,
		float fExtra, float fOptionTime, int iMissileIndex, int iSkillIndex, float fRate, CInput.e_AutoFire eAutoFire, stMissileInfo.e_damageType eDamageType )
	{
		if( !AttackAble( attacker, target, false, true ) )
			return;

		m_vecHitPoint = vecHitPos;
		m_eHitType = CCollisionProcess.cHitInfo.e_Type.unit;

		float fDamage = CalcDamage( attacker, target, fAdd, bCritical ? e_CriticalType.critical : e_CriticalType.none, fExtra, iMissileIndex, iSkillIndex, fRate );
		target.UnitInfo.fHp -= fDamage;
		if( target.PlayerUnit != null )
			target.PlayerUnit.m_bNoDamageFlag = false;
		// The hit goes to the attacking skill, for its on-hit effect.
		CPlayerSkill skill = attacker.PlayerUnit != null && iSkillIndex != 0 ? attacker.PlayerUnit.GetHavePlayerSkill( iSkillIndex ) : null;
		if( skill != null )
		{
			skill.m_cTargetUnit = target;
			skill.HitAfterProcess( vecHitPos );
		}

		CUIManager uiMgr = (CUIManager)Manager( EManagerID.MI_UI_MANAGER );
		if( uiMgr != null )
		{
			uiMgr.AddDamageText( vecHitPos, (int)fDamage );
			if( target.UnitType == CUnit.e_UnitType.user )
				uiMgr.UpdateHPBarLabel( target, 0f );
		}

		if( target.UnitInfo.fHp <= 0f )
		{
			target.UnitInfo.fHp = 0f;
			DieProcess( attacker, target, true );
		}
	}

	/// <summary>
	/// Marks the target dead, plays its death and, for a monster, schedules its removal.
	/// </summary>
	public void DieProcess( CUnit attacker, CUnit target, bool bRemove )
	{
		if( target == null || target.die )
			return;
		target.die = true;
		target.EnableAllCollision( false );
		if( target.AnimatorController != null )
			target.AnimatorController.SetDoDieMotion( true );

		if( target.UnitType == CUnit.e_UnitType.user )
		{
			CSingleton<CClient>.Instance.m_Game.m_bIsFailStage = true;
			CSingleton<CState>.Instance.ChangeEventState( CState.E_EVENT_STATES.ESTATE_RESULT );
			return;
		}

		// A dead monster stops where it fell; the map's destroy conditions count it.
		target.NavMeshAgentEnable( false );
		CMapManager mapMgr = (CMapManager)Manager( EManagerID.MI_MAP_MANAGER );
		mapMgr.AddKillCount( target.cardInfo.Card_index, 1 );
		if( attacker != null && attacker.PlayerUnit != null )
		{
			attacker.PlayerUnit.AddKillMonster( target.cardInfo.Card_index );
			// The hunter earns the card's experience and may roll its gold; the drop table may leave an item.
			attacker.User.eUserInfo.AddHunterInfo( target.cardInfo );
			CItemManager itemMgr = (CItemManager)Manager( EManagerID.MI_ITEM_MANAGER );
			itemMgr.SetDropItem( target, attacker, CItem.e_DropCondition.die );
		}

		if( bRemove )
		{
			CTriggerManager trMgr = (CTriggerManager)Manager( EManagerID.MI_TRIGGER_MANAGER );
			trMgr.CreateTrigger( new CTriggerRemoveUnit( Time.time + 1.3f, 0f, target.UnitIndex ) );
		}
	}

	public void RemoveUnit( int nUnitIndex, bool bDestroyVisual )
	{
		CUnit unit = GetUnit( nUnitIndex );
		if( unit == null )
			return;
		UnitList.Remove( unit );
		if( bDestroyVisual && unit.Visual != null )
		{
			CVisualManager visualMgr = (CVisualManager)Manager( EManagerID.MI_START_INIT );
			visualMgr.SetUseVisual( unit.Visual.nVisualIndex, false );
		}
		unit.OnDestroy();
	}

	/// <summary>
	/// Applies a skill's after-option to the target (a knock back pushes it away from the point).
	/// </summary>
	public void SkillHitAfterOption( CUnit target, int iAttackerIndex, stMonsterSkill.e_Option eOption, float fTime, Vector3 vecPoint, float fPower, int iSkillIndex, float fOffset )
	{
		if( target == null || target.die )
			return;
		if( eOption == stMonsterSkill.e_Option.knockBack )
		{
			Vector3 vecDir = target.move.curPos - vecPoint;
			vecDir.y = 0f;
			if( vecDir != Vector3.zero )
				target.move.curPos += vecDir.normalized * ( fPower + fOffset );
			// A monster's model leads its move position (UpdatePosition): the model goes with it.
			target.Visual.m_fxTransform.position = target.move.curPos;
		}
	}

	public Vector3 GetHitPoint()
	{
		return m_vecHitPoint;
	}

	public CCollisionProcess.cHitInfo.e_Type GetHitType()
	{
		return m_eHitType;
	}

	/// <summary>
	/// Every living monster blows itself up (the stage is won or given up).
	/// </summary>
	public void AllMonsterSelfDestruct()
	{
		CUnit user = GetUserUnit();
		for( int i = 0; i < UnitList.Count; i++ )
		{
			CUnit unit = UnitList[i];
			if( unit != null && unit.UnitType != CUnit.e_UnitType.user && !unit.die )
				DieProcess( user, unit, true );
		}
	}

	public void AllMonsterMotionStop()
	{
		for( int i = 0; i < UnitList.Count; i++ )
		{
			CUnit unit = UnitList[i];
			if( unit != null && unit.UnitType != CUnit.e_UnitType.user && !unit.die )
				unit.Idle( true );
		}
	}

	/// <summary>
	/// Puts the visual under the units' root.
	/// </summary>
	public void AddParentModelPlayer( CVisual visual )
	{
		if( visual != null && m_transRoot != null )
			visual.m_fxTransform.parent = m_transRoot.transform;
	}

	/// <summary>
	/// Keeps each unit's move position and its model in step: a monster's model leads (its agent
	/// walks it), the hero's model follows its move position.
	/// </summary>
	public void UpdatePosition()
	{
		for( int i = 0; i < UnitList.Count; i++ )
		{
			CUnit unit = UnitList[i];
			if( unit == null || unit.Visual == null || unit.move == null )
				continue;
			if( unit.UnitType == CUnit.e_UnitType.user )
			{
				// The hero runs along its stick axis (x sideways, y forward) at its move speed, as its run motion carries it.
				unit.move.curPos += new Vector3( unit.move.axis.x, 0f, unit.move.axis.y ) * ( unit.move.m_fCurrentMoveSpeed * unit.PlayerUnit.mobilityRate * Time.deltaTime );
				unit.Visual.m_fxTransform.position = unit.move.curPos;
			}
			else
				unit.move.curPos = unit.Visual.m_fxTransform.position;
		}
		UpdateAllShadowPosition();
	}

	public void UpdateAllShadowPosition()
	{
		for( int i = 0; i < UnitList.Count; i++ )
		{
			CUnit unit = UnitList[i];
			if( unit == null || unit.Visual == null )
				continue;
			CShadowPosition shadow = unit.Visual.m_fxRoot.GetComponentInChildren<CShadowPosition>();
			if( shadow != null )
				shadow.Update();
		}
	}
}
