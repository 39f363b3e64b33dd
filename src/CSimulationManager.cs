/*
 * Runs one stage of play as a manager. Init resets the stage's result flags and continue,
 * LoadFromFile counts and preloads the monsters and missiles the map needs, and Update drives a
 * state machine held in the shared CState singleton. In the INIT state it waits for every load to
 * finish, then CreateGame builds the hero's unit and equipped skills, warms up each preloaded
 * monster by spawning and killing it, and clears what that warm-up left behind. Play then moves
 * through intro, playing and result, where the hero either gets the continue offer or the clear or
 * fail effects, rewards and the hand-off to the result screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using LitJson;

/// <summary>
/// Two fields carry counts from LoadFromFile into CreateGame, which empties both. CreateGame runs
/// at most once for each instance, because nothing here resets m_bCreateGame.
/// </summary>
public class CSimulationManager : CManager
{
	//-------------------------------------------------------------------
	bool m_bCreateGame = false;	// 게임 오브젝트를 만들었는가..
	/// <summary>
	/// Card indexes of monsters to warm up, filled by the map manager in LoadFromFile. The missile
	/// count also reads it, and CreateGame spawns, kills and removes one monster for each entry.
	/// </summary>
	List<int> m_listPreMonster		= new List<int>();
	/// <summary>
	/// Filled by the missile manager; CreateGame passes each key to the sound control to load its
	/// audio, then clears the map.
	/// </summary>
	Dictionary< string, int >	m_PreMissileCountList = new Dictionary<string, int >();	// 미리 로딩해야할 미사일이 몇개인지.

	//-------------------------------------------------------------------
	public CSimulationManager(EManagerID nID, float fRemoveTime ) : base(nID, fRemoveTime)
	{
	}

	//-------------------------------------------------------------------
	public override void OnDestroy()
	{
	}

	//-------------------------------------------------------------------
	public override void Init()
	{
		// Every state change in this class is followed by AddEventStateChangeTime with a time
		// value (0, 2 or 1.5). The change to CONTINUE in the result case is the only one made
		// without it.
		CSingleton<CState>.Instance.ChangeEventState( CState.E_EVENT_STATES.ESTATE_INIT );
		CSingleton<CState>.Instance.AddEventStateChangeTime( 0f  );
		// A new stage starts with no result of the last one.
		CSingleton<CClient>.Instance.m_Game.m_bIsSuccessStage = false;
		CSingleton<CClient>.Instance.m_Game.m_bIsFailStage = false;
		CSingleton<CClient>.Instance.m_Game.IsPlayingStageFirst = false;
		// Each stage allows one continue (CGamePlayUI.PopupDontContinue: none left means revived once).
		CSingleton<CClient>.Instance.m_Game.nContinueCount = 1;
		// Its price in paid gold is the shop table's life row 2.
		CSingleton<CClient>.Instance.eUser.eUserInfo.nContinuePrice = ((CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL)).GetShopLife(2).pricecash;
	}

	// ----------------------------------------------------------------------------
	public override IEnumerator LoadFromFile()
	{
		// Yields one frame before any loading starts, so the counting below runs on a later frame
		// than the call that started the coroutine.
		yield return null;

		// tempCount is scratch space that is used twice: first it holds the map manager's counts,
		// then the missile manager's. It is cleared after each use, so the second pass starts
		// empty.
		Dictionary< string, int >	tempCount = new Dictionary<string,int>();
		Dictionary< string, int >	PreMonsterCountList = new Dictionary<string, int >();	// 미리 로딩해야할 몬스터가 몇개인지.

		m_listPreMonster.Clear();
		CMapManager mapManager = (CMapManager)Manager( EManagerID.MI_MAP_MANAGER );
		// Fills m_listPreMonster, which must be done before the missile count on the next step,
		// because that count reads the list.
		mapManager.CalcCountPreMonster( ref PreMonsterCountList, ref tempCount, ref m_listPreMonster );	
		mapManager.LoadPreMonster( PreMonsterCountList, tempCount );	
		PreMonsterCountList.Clear();
		tempCount.Clear();
		
		CMissileManager missileManager = (CMissileManager)Manager( EManagerID.MI_MISSILE_MANAGER );
		// The per-key counts go into m_PreMissileCountList, which outlives this method. CreateGame
		// uses only its keys.
		missileManager.CalcCountPreMissile( ref tempCount, ref m_PreMissileCountList, m_listPreMonster );
		missileManager.LoadPreMissile( tempCount );
		tempCount.Clear();

		CGameMain gameMain = (CGameMain)Manager( EManagerID.MI_GAME_MAIN );
		// Reports this manager's load as done; the INIT state will not build the game until
		// gameMain says all managers are complete.
		gameMain.AddManagerLoadComplete();
	}

	//-------------------------------------------------------------------
	public override void Update()
	{
		// 이벤터 상태에 상관없이 항상 작동하려면 여기서 옵션추가 하시오.
		if(  CSingleton<CState>.Instance.debug_current_state != CState.E_EVENT_STATES.ESTATE_BOSS_APPEAR )
		{
			// Outside the boss-entrance state every unit moves; during it only shadows are
			// updated, so units hold their positions while the boss scene plays.
			CUnitManager unitManager = (CUnitManager)Manager( EManagerID.MI_UNIT_MANAGER );
			unitManager.UpdatePosition();
		}
		else
		{
			CUnitManager unitManager = (CUnitManager)Manager( EManagerID.MI_UNIT_MANAGER );
			unitManager.UpdateAllShadowPosition();
		}

		// The state machine steps only on frames when these two CState values match; unit
		// positions above update on every frame regardless.
		if( CSingleton<CState>.Instance.debug_current_state == CSingleton<CState>.Instance.state_event )
			UpdateEventState();
	}

	//-------------------------------------------------------------------
	void UpdateEventState()
	{
		switch( CSingleton<CState>.Instance.debug_current_state )
		{
		case CState.E_EVENT_STATES.ESTATE_INIT:
			CGameMain gameMain = (CGameMain)Manager( EManagerID.MI_GAME_MAIN );
			// All three client loads and every manager load must be complete. Until then INIT
			// repeats each frame, and CreateGame is not called.
			if( CSingleton<CClient>.Instance.IsLoadDefaultSettingComplete() && CSingleton<CClient>.Instance.IsControlLoadComplete() && CSingleton<CClient>.Instance.IsFileLoadComplete()
				&& gameMain.IsManagerLoadComplete())
			{
				CreateGame();	// 씬에 게임 오브젝트 등록.
				// Moves to INTRO only when the intro delay is negative. Otherwise INIT keeps
				// running, and CreateGame's own guard makes the repeated calls return at once.
				if( CSingletonMono<CGamePlay>.Instance.m_fIntroDelayTime < 0f )
				{
					CSingleton<CState>.Instance.ChangeEventState( CState.E_EVENT_STATES.ESTATE_INTRO ); 
					CSingleton<CState>.Instance.AddEventStateChangeTime( 0f  );
				}
			}
			break;
		case CState.E_EVENT_STATES.ESTATE_INTRO:
			CSoundManager soundMgr = (CSoundManager)Manager( EManagerID.MI_SOUND_MANAGER );
			CUnitManager unitMgr = (CUnitManager)Manager( EManagerID.MI_UNIT_MANAGER );
			// Intro lasts a single step: it plays the hero's start line, hides the two search
			// controls, and passes straight to PLAYING.
			soundMgr.PlayMotionSound( unitMgr.GetUserUnit().characterInfo.Index, "시작대사", false  );
			CUIManager recordCount = (CUIManager)Manager(EManagerID.MI_UI_MANAGER);
			recordCount.m_clUIInfo.ActiveUI("Btt_search", false );
			recordCount.m_clUIInfo.ActiveUI("select_toggle_search", false);
			CSingleton<CState>.Instance.ChangeEventState( CState.E_EVENT_STATES.ESTATE_PLAYING );
			CSingleton<CState>.Instance.AddEventStateChangeTime( 0f );
			break;
		case CState.E_EVENT_STATES.ESTATE_BOSS_APPEAR :
			// nothing.
			break;
		// While playing, the only thing checked each step is whether a new boss has arrived.
		case CState.E_EVENT_STATES.ESTATE_PLAYING:
			UpdateBossAppear();
			break;
		case CState.E_EVENT_STATES.ESTATE_RESULT:
		{
			// A killed hero is offered the continue first; its countdown or give-up goes to the result.
			if( CSingleton<CClient>.Instance.m_Game.m_bIsFailStage && ((CUnitManager)Manager( EManagerID.MI_UNIT_MANAGER )).GetUserUnit().die )
			{
				// CONTINUE and BOSS_APPEAR do nothing in this switch, so this class never leaves
				// those states on its own.
				CSingleton<CState>.Instance.ChangeEventState( CState.E_EVENT_STATES.ESTATE_CONTINUE );
				CGamePlayUI gamePlayUI = ((CUIManager)Manager( EManagerID.MI_UI_MANAGER )).m_clUIInfo;
				// nContinueCount is set to 1 by Init, so the first death on a stage gets the
				// continue popup, and a count of 0 gets the refusal popup.
				if( CSingleton<CClient>.Instance.m_Game.nContinueCount > 0 )
					gamePlayUI.PopupContinue();
				else
					gamePlayUI.PopupDontContinue();
				break;
			}
			// From here the stage is over for good: camera back to normal, END_GAME queued with a
			// time of 2, and all monsters stopped.
			CCameraManager cameraManager = (CCameraManager)Manager( EManagerID.MI_CAMERA_MANAGER );
			cameraManager.SetPlayingCameraView( CCameraManager.e_PlayingCameraView.normal  );
			CSingleton<CState>.Instance.ChangeEventState( CState.E_EVENT_STATES.ESTATE_END_GAME );
			CSingleton<CState>.Instance.AddEventStateChangeTime( 2f );

			CUnitManager unitManager = (CUnitManager)Manager( EManagerID.MI_UNIT_MANAGER );
			unitManager.AllMonsterMotionStop();
			// The result's grade reads the HP the hero has left at the stage's end.
			unitManager.GetUserUnit().PlayerUnit.HitPoint = unitManager.GetUserUnit().UnitInfo.fHp;

			CSoundControl sndControl = (CSoundControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_SOUND_CONTROL );
			// Success and fail are checked separately. A dead hero gets no success or fail pose,
			// and on failure it also gets no fail sound. Pose 32 is used for success and 33 for
			// failure.
			if(CSingleton<CClient>.Instance.m_Game.m_bIsSuccessStage)
			{
				if(!unitManager.GetUserUnit().die)
                    unitManager.GetUserUnit().SetAnimState(32, false); 
				sndControl.Play("fx_ui_success");
			}

			// A dead hero reaching here on a failed stage is possible only if the death check
			// above did not catch it. In that case it skips both the pose and the sound.
			if(CSingleton<CClient>.Instance.m_Game.m_bIsFailStage)
			{
				if(!unitManager.GetUserUnit().die)
				{
                    unitManager.GetUserUnit().SetAnimState(33, false);
					sndControl.Play("fx_ui_fail");
				}
			}

			// Any result that is not a plain success counts as failure here, and in hell mode
			// too.
			if( ( CSingleton<CClient>.Instance.m_Game.m_bIsSuccessStage == false || CSingleton<CClient>.Instance.m_Game.m_bIsFailStage )
				)
			{
				// Any outcome except success without failure takes this branch: the background
				// fades to gray and the stage-fail effect is added. The else branch therefore
				// always has success true and fail false.
				UnityEngine.Object o = ResourceSwitcher.Load("Atlas/grayDot", typeof(Texture2D));
				CSingletonMono<CGamePlay>.Instance.m_Tex_Back = (Texture2D)o;
				CSingletonMono<CGamePlay>.Instance.BackTextureColor(Color.gray, CGamePlay.e_BackColorMode.fadeOut);

				CUIManager uimanager = (CUIManager)Manager(EManagerID.MI_UI_MANAGER);
				uimanager.Add2DInGameUI("Prefabs/FX/stage_fail_set", UITweener.Style.Once);
			}
			else
			{
				CSingleton<CClient>.Instance.m_Game.m_bIsSuccessStage = true;		
				// The result screen reads this play's clear from it.
				CSingleton<CClient>.Instance.m_Game.IsPlayingStageFirst = true;
				// The last BGM is stopped before the clear effect is added, with a time of 3.0
				// passed for it.
				sndControl.StopLastBGM();

				CUIManager uimanager = (CUIManager)Manager(EManagerID.MI_UI_MANAGER);
				uimanager.Add2DInGameUI("Prefabs/FX/stage_clear_set", UITweener.Style.Once, 3.0f);
				

				//클리어스테이지정보
				CMapManager mapMgr = (CMapManager)Manager(EManagerID.MI_MAP_MANAGER);

				// The three bonus checks below share one pattern: the playing map's index is added
				// to the matching reward list only if it is not already there, so each list holds
				// each map at most once. Then, if the local user is signed in, the matching
				// achievement is reported at 100.
				if(unitManager.GetUserUnit().PlayerUnit.m_bNoSkillFlag)
				{
					// 스킬 안쓰고 클리어 했으면
					if( CSingleton<CClient>.Instance.eUser.eUserInfo.listRewardNoSkillUp.Exists( ( int id ) => { return mapMgr.m_stPlayingMapInfo.nIndex == id; } ))
					{
						
					}
					else
					{
						CSingleton<CClient>.Instance.eUser.eUserInfo.listRewardNoSkillUp.Add( mapMgr.m_stPlayingMapInfo.nIndex );
					}
					
					// Achievement reporting is skipped for users who are not signed in, but the
					// reward list has already been updated either way.
					if(Social.localUser.authenticated)
					{
						CAchieveControl achiveControl = (CAchieveControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_ACHIEVE_CONTROL );
						string strAchieveID = achiveControl.GetAchieveID( stAchieve.e_Type.noskill, ( byte )CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo, mapMgr.m_stPlayingMapInfo.nIndex );
						// An empty id means no achievement exists for this type, character and
						// map; in that case neither flag is set and nothing is reported.
						if( !string.IsNullOrEmpty(strAchieveID) )
						{
							// 업적추가
							CSingleton<CClient>.Instance.eUser.eUserInfo.m_bIsFulfilledAchievement = true;
							CSingleton<CClient>.Instance.eUser.eUserInfo.m_bIsSendAchievement = true;
							Social.ReportProgress(strAchieveID, 100.0f, (bool success) => 
							{
							});
						}
					}
				}
				
				// Same steps as the no-skill block, using the no-hit list and the nohit
				// achievement type.
				if(unitManager.GetUserUnit().PlayerUnit.m_bNoDamageFlag)
				{
					// 무피격 했으면
					if( CSingleton<CClient>.Instance.eUser.eUserInfo.listRewardNoHit.Exists( ( int id ) => { return mapMgr.m_stPlayingMapInfo.nIndex == id; } ))
					{

					}
					else
					{
						CSingleton<CClient>.Instance.eUser.eUserInfo.listRewardNoHit.Add( mapMgr.m_stPlayingMapInfo.nIndex );
					}

					if(Social.localUser.authenticated)
					{
						CAchieveControl achiveControl = (CAchieveControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_ACHIEVE_CONTROL );
						string strAchieveID = achiveControl.GetAchieveID( stAchieve.e_Type.nohit, ( byte )CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo, mapMgr.m_stPlayingMapInfo.nIndex );
						if( !string.IsNullOrEmpty(strAchieveID) )
						{
							// 업적추가
							CSingleton<CClient>.Instance.eUser.eUserInfo.m_bIsFulfilledAchievement = true;
							CSingleton<CClient>.Instance.eUser.eUserInfo.m_bIsSendAchievement = true;
							Social.ReportProgress(strAchieveID, 100.0f, (bool success) => 
							{
							});
						}
					}
				}
				
				// Same steps again, using the no-dodge list and the nodotge achievement type.
				if(unitManager.GetUserUnit().PlayerUnit.m_bNoJumpDodgeFlag)
				{
					// 대쉬로만 클리어 했으면 
					if( CSingleton<CClient>.Instance.eUser.eUserInfo.listRewardNoDotge.Exists( ( int id ) => { return mapMgr.m_stPlayingMapInfo.nIndex == id; } ))
					{

					}
					else
					{
						CSingleton<CClient>.Instance.eUser.eUserInfo.listRewardNoDotge.Add( mapMgr.m_stPlayingMapInfo.nIndex );
					}

					if(Social.localUser.authenticated)
					{
						CAchieveControl achiveControl = (CAchieveControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_ACHIEVE_CONTROL );
						string strAchieveID = achiveControl.GetAchieveID( stAchieve.e_Type.nodotge, ( byte )CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo, mapMgr.m_stPlayingMapInfo.nIndex );
						if( !string.IsNullOrEmpty(strAchieveID) )
						{
							// 업적추가
							CSingleton<CClient>.Instance.eUser.eUserInfo.m_bIsFulfilledAchievement = true;
							CSingleton<CClient>.Instance.eUser.eUserInfo.m_bIsSendAchievement = true;
							Social.ReportProgress(strAchieveID, 100.0f, (bool success) => 
							{
							});
						}
					}
				}


			}
		}
			break;
		case CState.E_EVENT_STATES.ESTATE_END_GAME:
		{
			CUIManager uiMgr = (CUIManager)Manager( EManagerID.MI_UI_MANAGER );
			// Starts the UI's GoResult coroutine with 1.5 and moves to NONE with the same time, so
			// END_GAME runs only once.
			uiMgr.m_clUIInfo.StartCoroutine( uiMgr.m_clUIInfo.GoResult( 1.5f ) );
			CSingleton<CState>.Instance.ChangeEventState( CState.E_EVENT_STATES.ESTATE_NONE );
			CSingleton<CState>.Instance.AddEventStateChangeTime( 1.5f  );
		}
			break;
		case CState.E_EVENT_STATES.ESTATE_CONTINUE:
			// nothing.
			break;
		}

	}

	//-------------------------------------------------------------------
	// A boss that comes into the stage stops the play for its entrance: the camera runs the boss scene of
	// gamecameras.xml (its one row), then the play goes on. Each boss enters once.
	CUnit m_BossAppearUnit = null;
	void UpdateBossAppear()
	{
		CUnit boss = ((CUnitManager)Manager( EManagerID.MI_UNIT_MANAGER )).GetBossUnit();
		// If the boss is the same one that already entered, nothing happens. Only the most recent
		// boss is remembered, so a different boss triggers its own entrance.
		if( boss == null || boss == m_BossAppearUnit )
			return;
		m_BossAppearUnit = boss;
		((CCameraManager)Manager( EManagerID.MI_CAMERA_MANAGER )).SelectBossApeear( 1 );
		CSingleton<CState>.Instance.ChangeEventState( CState.E_EVENT_STATES.ESTATE_BOSS_APPEAR );
		CSingleton<CState>.Instance.AddEventStateChangeTime( 0f );
	}

	//-------------------------------------------------------------------
	public void CreateAfterEffect(CUnit unit, int count )
	{
		CUnitManager unitMgr = (CUnitManager)Manager(EManagerID.MI_UNIT_MANAGER);
		CVisualManager visualMgr = (CVisualManager)Manager( EManagerID.MI_START_INIT );

		// Tops up the unit's after-effect list to count entries. If the list already has count or
		// more entries, nothing is added; for example, with 2 existing and count 5, three visuals
		// are made.
		for (int i = unit.AfterEffectList.Count; i < count; ++i)
		{
			// Each copy is made from the unit's own visual by name, placed under the unit root,
			// and given the same local scale.
			CVisual visual = visualMgr.AddNotUseVisual(unit.Visual.m_strName);
			visual.m_fxTransform.parent = unitMgr.m_transRoot.transform;
			visual.m_fxTransform.localScale = unit.Visual.m_fxTransform.localScale;

			Animator anim = (Animator)visual.m_fxRoot.GetComponent(typeof(Animator));
			unit.AfterEffectList.Add(new CTriggerAfterEffect.cAfterEffect(visual, anim));

			// Each copy starts at alpha 0.3 and is parked 100 units below the origin until
			// something moves it.
			visualMgr.SetSkinnedMeshTextureAlpha(visual.nVisualIndex, "_Color", 0.3f  );
			visualMgr.SetLocalPosition(visual.nVisualIndex, new Vector3( 0f, -100f, 0f ) );
		}
	}

	//-------------------------------------------------------------------
	void CreateGame()
	{
		// This guard lets INIT call CreateGame every frame without building the stage twice.
		if (m_bCreateGame)	return;
		m_bCreateGame = true;

		// Data;
		CCharacterControl	charCtl	= (CCharacterControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_CHARACTER_CONTROL );
		CSkillControl		skillCtl = (CSkillControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_SKILL_CONTROL );

		CUserControl	userCtl	= (CUserControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_USER_CONTROL );
		
		CUIManager		uiMgr = (CUIManager)Manager( EManagerID.MI_UI_MANAGER );
	
		// Only the hero is created below, so the team HP bar is hidden.
		uiMgr.m_clUIInfo.ActiveUI("team_hp_bar", false );
		
		//-------------------------------- find "User" -------------------------------//
		CUnitManager	unitMgr = (CUnitManager)Manager( EManagerID.MI_UNIT_MANAGER );
		CUser user = null;

		// A null user is skipped, so no unit is created for it.
		foreach (CUser key in new CUser[] { CSingleton<CClient>.Instance.eUser })
		{
			user = key;
			if (user == null)	continue;

			// The hero's unit index is 1: the unit triggers (a dash's move) skip index 0.
			CUnit unit = unitMgr.CreateUser( user, 1, user.eUserInfo.nCharacterNo );
			stCharacterInfo info = charCtl.GetCharacterInfo( user.eUserInfo.nCharacterNo );

			unit.PlayerUnit.ClearHitCount();
			unit.PlayerUnit.ClearKillPoint();
			unit.PlayerUnit.ClearKillMonster();
			unit.PlayerUnit.m_listEquipSkill.Clear();

			// The byte index wraps past 255, so this loop relies on the character's SkillActives
			// having fewer entries than that.
			byte index = 0;
			// A slot whose skill id resolves to 0 is skipped but still uses up its index, so
			// m_bSlotIndex stays equal to the slot position.
			for (index = 0; info.SkillActives != null && index < info.SkillActives.Count; ++index)
			{
				stSkillInfo skillinfo = skillCtl.GetSkillInfo(info.SkillActives[index]);
				if (skillinfo.skill_index == 0) continue;

				CPlayerInfo.cEquipSkill equipSkill = new CPlayerInfo.cEquipSkill();
				equipSkill.m_iSkillIndex		=	skillinfo.skill_index;
				equipSkill.m_bSlotIndex		=	index;
				equipSkill.m_fGauge_Current	=	0f;
				// Each equipped skill starts with an empty gauge, and its max is the skill's cool
				// time.
				equipSkill.m_fGauge_Max		=	skillinfo.m_fCoolTime;

				unit.PlayerUnit.m_listEquipSkill.Add( equipSkill );
			}
		}
		
		
		CCameraManager	CameraMgr = (CCameraManager)Manager( EManagerID.MI_CAMERA_MANAGER );

		// 극도로 느려서 Object.Find 를 깊이 넣을때
		CameraMgr.STDGroup_CM.m_vTrackingUnitPosition = unitMgr.GetUserUnit().Visual.m_fxTransform.position;

		// 이벤트 일시중지 해제
		CSingleton<CClient>.Instance.m_Game.ClearMode();

		CSoundControl sndControl = (CSoundControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_SOUND_CONTROL );

		COptionControl optionControl = (COptionControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_OPTION_CONTROL );
		// FX is turned off for the warm-up below and restored to the saved option at the end of
		// this method, so warm-up spawns and kills show no effects.
		COptionControl.E_FX eRememberFxOption = optionControl.FX;
		optionControl.FX = COptionControl.E_FX.FX_OFF;
		optionControl.SetFX();

		// Loads the audio for each key found by the missile count, so the first use during play
		// does not have to load it.
		foreach( string sndId in m_PreMissileCountList.Keys )
		{
			sndControl.GetAudioSource( sndId ); // 배시 스킬사운드 미리 로딩
		}
		m_PreMissileCountList.Clear();


		// 몬스터 프로세스 생성
		unitMgr.lackProcess();

		CCardControl	cardCtl	= (CCardControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_CARD_CONTROL );
		CMapManager mapManager = (CMapManager)Manager( EManagerID.MI_MAP_MANAGER );
		CItemManager itemManager = (CItemManager)Manager( EManagerID.MI_ITEM_MANAGER );
	
		// 소환몬스터 미리 소환후 공격으로 카운트 올리기....
		CUnit userUnit = unitMgr.GetUserUnit();

		// 몬스터 리젠위치 (맨첨)
		string regen = mapManager.GetFirstRegen();

		for(int i = 0; i < m_listPreMonster.Count; ++i)
		{
			stCardInfo cardInfo = cardCtl.GetCardInfo(m_listPreMonster[i]);
			// The shared spawn position is set to (1,1,1) before every spawn, so each call gets
			// the same value whatever was stored there before.
			CDefine.m_vSpawnSuccessPosition.x = CDefine.m_vSpawnSuccessPosition.y
				= CDefine.m_vSpawnSuccessPosition.z = 1f;
			CUnit monster = unitMgr.CreateMonster(0,0, cardInfo.Card_index, regen, CDefine.m_vSpawnSuccessPosition, 0.0f);
			// A monster that fails to spawn is skipped; the rest of the list is still processed.
			if(monster == null)
				continue;
            

			// Each warm-up monster is hit once by the hero and then killed, with no die motion,
			// and removed at once. This runs its damage and death code before play begins.
			unitMgr.DamageProcess(  userUnit, monster, Vector3.zero, 1f, true, CCollisionProcess.e_CollisionPart.BODY, 0.0f, 0.0f, 0, 0, 1f, CInput.e_AutoFire.none, stMissileInfo.e_damageType.NONE  );
			unitMgr.DieProcess( userUnit, monster, false  );
			if(monster != null)
			{
				if( monster.GetAnimatorMonster() != null )
					monster.GetAnimatorMonster().SetDoDieMotion( false );
				unitMgr.RemoveUnit(monster.UnitIndex, true);
			}
		}
		// The warm-up kills credit the hero and the map. The clears that follow (map actions,
		// reserved spawns, drop items, boss HP bar, the hero's hit and kill counts, map counts)
		// make the stage start as if the warm-up never happened.
		m_listPreMonster.Clear();
		// 액션 clear
		mapManager.ClearAction();
		unitMgr.ClearReserveCreateMonster();

		itemManager.ClearDropItem();
		uiMgr.m_clUIInfo.ActiveUI("play_bossHP(Clone)boss", false );

		userUnit.PlayerUnit.ClearHitCount();
		userUnit.PlayerUnit.ClearKillPoint();
		mapManager.ClearAllCount();

		optionControl.FX = eRememberFxOption;
		optionControl.SetFX();
		// Unused assets are unloaded and a garbage collection is forced only after the warm-up
		// units have been removed, so their leftovers can be freed before play starts.
		Resources.UnloadUnusedAssets();
		GC.Collect();
		unitMgr.m_bWarnningBossPattern = false;
	}
}
