using System;
using System.Xml;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using static PlayerSteps;

// A stage: CGameMain registers its managers, each one's load reports to it, the screen fades in and
// the event states run INIT -> INTRO -> PLAYING with the hero made from the tables.
public class BattleTests
{
	private readonly ITestOutputHelper m_Output;

	public BattleTests(ITestOutputHelper output)
	{
		m_Output = output;
	}

	[Fact]
	public void StageLoadsItsManagersAndPlays()
	{
		// On a phone set to German (a comma before decimals) the tables' dot decimals read the same.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		// The stage the lobby starts: its first open mission, 10110.
		Run(strFolder =>
		{
			CGamePlay gamePlay = CSingletonMono<CGamePlay>.Instance;
			Assert.NotNull(gamePlay);
			CGameMain gameMain = (CGameMain)gamePlay.Manager(CManager.EManagerID.MI_GAME_MAIN);
			// One list, one name: every manager sits at its id and shares the game main's list.
			Assert.Equal((int)CManager.EManagerID.MI_MAX, gameMain.m_pMngArray.Count);
			Assert.IsType<CUnitManager>(gamePlay.Manager(CManager.EManagerID.MI_UNIT_MANAGER));
			Assert.IsType<CAIManager>(gamePlay.Manager(CManager.EManagerID.MI_AI_MANAGER));
			Assert.IsType<CUIManager>(gamePlay.Manager(CManager.EManagerID.MI_UI_MANAGER));
			Assert.Same(gameMain.m_pMngArray, gamePlay.Manager(CManager.EManagerID.MI_UNIT_MANAGER).m_pMngArray);

			m_Output.WriteLine("loaded " + gameMain.ManagerLoadCompleteCount + "/" + gameMain.m_pMngArray.Count);
			Assert.True(gameMain.IsManagerLoadComplete());
			m_Output.WriteLine("state " + CSingleton<CState>.Instance.debug_current_state);
			Assert.Equal(CState.E_EVENT_STATES.ESTATE_PLAYING, CSingleton<CState>.Instance.debug_current_state);
			CUnitManager unitMgr = (CUnitManager)gamePlay.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
			CUnit hero = unitMgr.GetUserUnit();
			Assert.NotNull(hero);
			Assert.True(hero.UnitInfo.fHp > 0f);
			Assert.Equal(0.2f, hero.characterInfo.talentStart);
			Assert.Same(CSingletonMono<CGamePlayUI>.Instance, ((CUIManager)gamePlay.Manager(CManager.EManagerID.MI_UI_MANAGER)).m_clUIInfo);

			// The wave's goblins come (cards of the table): the hero finds the nearest at full HP, the attack button
			// kills it, the kill is counted and the unit goes away a little later.
			for (int i = 0; i < 40 && unitMgr.UnitList.Count < 4; ++i)
				CPlayer.Command("wait 0.25");
			CUnit goblin = unitMgr.SearchToNearestEnemy(hero, false, true);
			Assert.NotNull(goblin);
			Assert.Equal(1001, goblin.cardInfo.Card_index);
			Assert.Equal(goblin.UnitInfo.fMaxHP, goblin.UnitInfo.fHp);
			float fDamage = unitMgr.CalcDamage(hero, goblin, 0f, CUnitManager.e_CriticalType.none, 0f, 0, 0, 1f);
			Assert.Equal(Math.Max(1f, hero.UnitInfo.AttackPoint - goblin.UnitInfo.fDefence), fDamage);
			CUnit[] aGoblins = unitMgr.UnitList.FindAll(unit => unit != hero).ToArray();
			AttackUntilDead(goblin);
			Assert.Equal(0f, goblin.UnitInfo.fHp);
			// Each goblin the swings felled is counted (they may reach two at once).
			Assert.Equal(Array.FindAll(aGoblins, unit => unit.die).Length, hero.PlayerUnit.GetKillMonster()[1001]);
			Engine.Run(2f);
			Assert.Null(unitMgr.GetUnit(goblin.UnitIndex));
		}, "BattleTests");
	}

	// Runs a test on its own thread (PlayerSteps.RunOnThread) in the stage, played with that hero.
	private void Run(Action<string> test, string strTest, int nHero = 0)
	{
		RunOnThread(m_Output, strTest, strFolder =>
		{
			ToStage(nHero);
			test(strFolder);
		});
	}

	// Stage 10110 to its win by attacks (PlayerSteps.WinStage): the map's first wave (three goblins) comes from its
	// regen points, its kills start round two, whose wave brings the wolf; killing it wins. The result screen shows the run's gold and experience, the grade and both
	// are saved; its home button goes back to the lobby.
	[Fact]
	public void StagePlayedToItsWinGivesTheResultAndHomeReturnsToTheLobby()
	{
		Run(strFolder =>
		{
			CPlayerInfo player = UnitManager.GetUserUnit().PlayerUnit;
			WinStage();
			Assert.True(CSingleton<CClient>.Instance.m_Game.m_bIsSuccessStage);
			Assert.Equal(2, player.GetKillMonster().Count);

			CUserInfo user = User;
			// Three goblins at 10 and the wolf at 12; gold is at most each card's roll of 30.
			Assert.Equal(42, user.GetHunterExp());
			Assert.Equal(42, user.mainHero.exp);
			Assert.True(user.nGold <= 4 * 30, "gold " + user.nGold);
			Assert.Equal(user.GetHunterGold(), user.nGold);
			CMapControl mapCtl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
			// A clear grade (by the HP the goblins' and the wolf's hits left).
			CUserInfo.e_MapResult eGrade = mapCtl.MapClearInfo[10110].result;
			Assert.InRange(eGrade, CUserInfo.e_MapResult.A, CUserInfo.e_MapResult.SS);
			CPlayer.Command("wait 6");
			XmlDocument save = Save(strFolder);
			Assert.Equal(user.nGold.ToString(), save.SelectSingleNode("//mainValue/@iGold").Value);
			Assert.Equal(((byte)eGrade).ToString(), save.SelectSingleNode("//clearMap[@iMapIndex='10110']/@btClearRank").Value);
			Assert.NotNull(save.SelectSingleNode("//*[@iExperience='42']"));

			CPlayer.Command("click Btt_reward_back_home");
			CPlayer.Command("wait 2");
			Assert.Equal(CDefine.SCENENAME_MAIN, Engine.SceneName);
		}, "BattleWin");
	}

	// The shooting skills of a hero's slots: the sword hero's first two (the table's 2, a fire arrow, 6 s cool
	// time, and 8, a heavy blow, 8 s; a melee hero has no release that shoots, so the press shoots at once) and
	// all three of the archer's (1 silver arrow, 14 streak arrow, 15 multi shot; the shooter's attack-button
	// update shoots them). Once its gauge is full, each button's press builds the skill's class, its missile takes a
	// goblin's HP and the gauge empties. (The sword hero's third slot, a skill with its own motion, and the press
	// refused while the gauge fills: SkillButtonFiresTheSkillAndIsRefusedWhileCooling.)
	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	public void HeroShootingSkillButtonsFireTheirSkill(int nHero)
	{
		Run(strFolder =>
		{
			CUnitManager unitMgr = UnitManager;
			CUnit hero = unitMgr.GetUserUnit();
			Assert.Equal(nHero, hero.characterInfo.Index);
			int[] aSkills = nHero == 0 ? new int[] { 2, 8 } : new int[] { 1, 14, 15 };
			Type[] aClasses = nHero == 0 ? new Type[] { typeof(CPlayerSkillFireArrow), typeof(CPlayerSkillHeavyBlow) }
				: new Type[] { typeof(CPlayerSkillSilverArrow), typeof(CPlayerSkillStreakArrow), typeof(CPlayerSkillMultiShot) };
			for (byte nSlot = 0; nSlot < aSkills.Length; ++nSlot)
			{
				CPlayerInfo.cEquipSkill equip = hero.PlayerUnit.GetEquipSkillInfo(nSlot);
				Assert.Equal(aSkills[nSlot], equip.m_iSkillIndex);
				// The gauge full and the hero's last motion (a shot, then its reload) over.
				for (int i = 0; i < 40 && (equip.m_fGauge_Current < equip.m_fGauge_Max || hero.GetAnimState() != CAnimatorController.e_State.Idle); ++i)
					CPlayer.Command("wait 0.5");
				Assert.Equal(equip.m_fGauge_Max, equip.m_fGauge_Current);
				// A goblin 3 m ahead of the hero, where the shot goes.
				unitMgr.CreateMonster(0, 0, 1001, string.Empty, hero.move.curPos + hero.Visual.m_fxTransform.forward * 3f);
				float fHp = MonstersHp(hero);
				CUnit goblin = unitMgr.SearchToNearestEnemy(hero, false, true);
				float fDistance = Vector3.Distance(hero.move.curPos, goblin.move.curPos);
				CPlayer.Command("send EH_btn_OnPressSkill" + nSlot + " btt_skill_set" + nSlot);
				Assert.IsType(aClasses[nSlot], hero.PlayerUnit.GetHavePlayerSkill(nSlot));
				for (int i = 0; i < 20 && MonstersHp(hero) == fHp; ++i)
					CPlayer.Command("wait 0.1");
				Assert.True(MonstersHp(hero) < fHp, "the skill's shot hit nothing");
				Assert.True(equip.m_fGauge_Current < equip.m_fGauge_Max);
				// The heavy blow's hit, after its shot, knocks the nearest goblin back (its on-hit effect).
				if (aSkills[nSlot] == 8)
					Assert.True(Vector3.Distance(hero.move.curPos, goblin.move.curPos) > fDistance + 2f, "the heavy blow knocked nothing back");
			}
		}, "BattleSkill", nHero);
	}

	private static float MonstersHp(CUnit hero)
	{
		float fHp = 0f;
		foreach (CUnit unit in UnitManager.UnitList)
			fHp += unit == hero ? 0f : unit.UnitInfo.fHp;
		return fHp;
	}

	// The attack button (CGamePlayUI's press message) swings the sword hero: the animator enters Attack, the
	// weapon's hit window opens and its collider meets the nearest goblin's body, whose HP drops; pressing on
	// kills it.
	[Fact]
	public void HeroAttackButtonHitsAMonsterUntilItDies()
	{
		Run(strFolder =>
		{
			CUnitManager unitMgr = UnitManager;
			CUnit hero = unitMgr.GetUserUnit();
			Assert.Equal(CAnimatorController.e_State.Idle, hero.GetAnimState());
			for (int i = 0; i < 40 && unitMgr.UnitList.Count < 4; ++i)
				CPlayer.Command("wait 0.25");
			CPlayer.Command("wait 4");
			CUnit goblin = unitMgr.SearchToNearestEnemy(hero, false, true);
			Assert.NotNull(goblin);
			float fHp = goblin.UnitInfo.fHp;
			bool bAttacked = false;
			for (int i = 0; i < 10 && goblin.UnitInfo.fHp == fHp; ++i)
			{
				CPlayer.Command("send EH_btn_OnPress_Attack0");
				bAttacked |= CAnimatorController.AttackMeleeMotion(hero.GetAnimState());
				CPlayer.Command("wait 0.3");
			}
			Assert.True(bAttacked);
			Assert.True(goblin.UnitInfo.fHp < fHp);
			for (int i = 0; i < 200 && !goblin.die; ++i)
			{
				CPlayer.Command("send EH_btn_OnPress_Attack0");
				CPlayer.Command("wait 0.2");
			}
			Assert.True(goblin.die);
			Assert.True(hero.PlayerUnit.GetKillMonster()[1001] >= 1);
		}, "BattleAttack");
	}

	// A gold coin dropped 3 m from the hero flies on away from it; the hero walks to it with the move stick,
	// the hero's body meets the coin's collider, and the coin's gold is counted to the run.
	[Fact]
	public void DroppedGoldIsPickedUpWhenTheHeroWalksOntoIt()
	{
		Run(strFolder =>
		{
			CUnit hero = UnitManager.GetUserUnit();
			CItemManager itemMgr = (CItemManager)CSingletonMono<CGamePlay>.Instance.Manager(CManager.EManagerID.MI_ITEM_MANAGER);
			CItemControl itemCtl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_ITEM_CONTROL);
			CUserInfo user = User;
			int nGold = user.GetHunterGold();
			itemMgr.CreateDropItem(new Vector3(3f, 0f, 0f), hero.Visual.m_fxTransform.position, itemCtl.GetTypeItem(CItem.e_ItemType.gold), 25);
			CPlayer.Command("wait 1");
			CItem coin = null;
			foreach (GameObject go in Engine.Objects())
			{
				if (go.activeInHierarchy && go.GetComponent<CItem>() != null)
					coin = go.GetComponent<CItem>();
			}
			Assert.NotNull(coin);
			float fCoinX = coin.transform.position.x;
			Assert.True(fCoinX > 4.5f);
			Assert.Equal(nGold, user.GetHunterGold());
			for (int i = 0; i < 40 && user.GetHunterGold() == nGold; ++i)
			{
				CPlayer.Command("stick 1 0");
				CPlayer.Command("wait 0.1");
			}
			CPlayer.Command("stick 0 0");
			Assert.Equal(nGold + 25, user.GetHunterGold());
			// Picked up on reaching the coin, not before setting out nor after passing it.
			Assert.InRange(hero.move.curPos.x, 3f, fCoinX);
		}, "BattleItem");
	}

	// The third skill button (the sword hero's Straight Punch, 10 s cool time): refused while its gauge fills;
	// once full, the press builds the skill, the hero plays its motion (Skill1, then Upgrade1 at motion level 1),
	// dashes and its area hit takes the goblins' HP; the gauge empties and a press while it refills is refused.
	[Fact]
	public void SkillButtonFiresTheSkillAndIsRefusedWhileCooling()
	{
		Run(strFolder =>
		{
			CUnitManager unitMgr = UnitManager;
			CUnit hero = unitMgr.GetUserUnit();
			CPlayerInfo.cEquipSkill equip = hero.PlayerUnit.GetEquipSkillInfo(2);
			Assert.Equal(12, equip.m_iSkillIndex);
			Assert.True(equip.m_fGauge_Current < equip.m_fGauge_Max);
			CPlayer.Command("send EH_btn_OnPressSkill2 btt_skill_set2");
			Assert.Null(hero.PlayerUnit.GetHavePlayerSkill((byte)2));
			Assert.Equal(CAnimatorController.e_State.Idle, hero.GetAnimState());

			CPlayer.Command("wait " + equip.m_fGauge_Max);
			Assert.Equal(4, unitMgr.UnitList.Count);
			float fHp = 0f;
			foreach (CUnit unit in unitMgr.UnitList)
				fHp += unit == hero ? 0f : unit.UnitInfo.fHp;
			CPlayer.Command("send EH_btn_OnPressSkill2 btt_skill_set2");
			CPlayerSkill skill = hero.PlayerUnit.GetHavePlayerSkill((byte)2);
			Assert.IsType<CPlayerSkillStraightPunch>(skill);
			Assert.Equal(CAnimatorController.e_State.Skill1, hero.GetAnimState());
			CPlayer.Command("wait 0.2");
			Assert.Equal(CAnimatorController.e_State.Upgrade1, hero.GetAnimState());
			CPlayer.Command("wait 2");
			float fHpAfter = 0f;
			foreach (CUnit unit in unitMgr.UnitList)
				fHpAfter += unit == hero ? 0f : unit.UnitInfo.fHp;
			Assert.True(fHpAfter < fHp, "the punch hit nothing");
			Assert.Equal(CAnimatorController.e_State.Idle, hero.GetAnimState());
			Assert.True(equip.m_fGauge_Current < equip.m_fGauge_Max);

			CPlayer.Command("send EH_btn_OnPressSkill2 btt_skill_set2");
			Assert.Same(skill, hero.PlayerUnit.GetHavePlayerSkill((byte)2));
			Assert.Equal(CAnimatorController.e_State.Idle, hero.GetAnimState());
		}, "BattleSkillButton");
	}

	// Round two's wolf is a shooting card (its missile 101, a rock, from its 5 m range): once round one's
	// goblins are killed by attacks, the wolf throws from within its range (beyond a melee reach) at its attack
	// speed; the rock flies, its collider meets the hero's body and the hero's HP drops.
	[Fact]
	public void MonsterMissileHitsTheHero()
	{
		Run(strFolder =>
		{
			CUnitManager unitMgr = UnitManager;
			CUnit hero = unitMgr.GetUserUnit();
			CUnit wolf = AttackMonstersUntil(unit => unit.cardInfo.Card_index == 1002);
			Assert.NotNull(wolf);
			Assert.Equal(stCardInfo.e_AttackType.SHOOT, wolf.cardInfo.attType);
			float fHp = hero.UnitInfo.fHp;
			bool bShot = false;
			for (int i = 0; i < 100 && !bShot; ++i)
			{
				CPlayer.Command("wait 0.1");
				bShot = wolf.GetAnimState() == CAnimatorController.e_State.AttackShoot;
			}
			Assert.True(bShot, "the wolf did not throw");
			Assert.InRange(Vector3.Distance(wolf.move.curPos, hero.move.curPos), 1.5f, 5.5f);
			// The rock leaves at the card's attack start (0.3 s) and flies 5 m at 8 m/s: not there yet.
			Assert.Equal(fHp, hero.UnitInfo.fHp);
			for (int i = 0; i < 20 && hero.UnitInfo.fHp == fHp; ++i)
				CPlayer.Command("wait 0.1");
			Assert.True(hero.UnitInfo.fHp < fHp, "the rock did not hit the hero");
			Assert.False(hero.die);
		}, "BattleMissile");
	}

	// Round one's goblins are melee cards: within their 1.5 m range they swing at their attack speed, the
	// weapon's collider is on from the card's attack start to its end, meets the hero's body and the hero's
	// HP drops.
	[Fact]
	public void MonsterWeaponHitsTheHero()
	{
		Run(strFolder =>
		{
			CUnitManager unitMgr = UnitManager;
			CUnit hero = unitMgr.GetUserUnit();
			float fHp = hero.UnitInfo.fHp;
			bool bSwing = false;
			for (int i = 0; i < 100 && hero.UnitInfo.fHp == fHp; ++i)
			{
				CPlayer.Command("wait 0.1");
				foreach (CUnit unit in unitMgr.UnitList.ToArray())
					bSwing |= unit != hero && unit.GetAnimState() == CAnimatorController.e_State.Attack;
			}
			Assert.True(bSwing, "no goblin swung");
			Assert.True(hero.UnitInfo.fHp < fHp, "the swing did not hit the hero");
			Assert.False(hero.die);
		}, "BattleMonsterWeapon");
	}

	// The stage's option button pauses it (time scale 0); a long wait while paused runs its frames in seconds, and
	// the stage's sounds (a missing sound is a blank one) are made once, not again each frame.
	[Fact]
	public void PausedStageWaitsLongInSecondsWithABoundedObjectCount()
	{
		Run(strFolder =>
		{
			CPlayer.Command("click Btt_option");
			Assert.Equal(0f, Time.timeScale);
			int nObjects = Engine.Objects().Count;
			System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
			CPlayer.Command("wait 100");
			Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10), "a paused wait 100 took " + watch.Elapsed);
			Assert.InRange(Engine.Objects().Count, nObjects - 10, nObjects + 10);
			Assert.Equal(0f, Time.timeScale);
		}, "BattlePause");
	}

	// After a skill (the sword hero's fire arrow, shot and done) the skill ends and leaves the hero's
	// list, so the move stick moves the hero again: round one's goblins and then the wolf (it keeps 5 m away)
	// are reached and killed by attacks alone, which wins the stage; the run is no longer one without skills.
	[Fact]
	public void AfterASkillTheStickMovesTheHeroToTheWolfWhomAttacksKill()
	{
		Run(strFolder =>
		{
			CUnit hero = UnitManager.GetUserUnit();
			CUnit wolf = AttackMonstersUntil(unit => unit.cardInfo.Card_index == 1002);
			Assert.NotNull(wolf);
			CPlayerInfo.cEquipSkill equip = hero.PlayerUnit.GetEquipSkillInfo(0);
			for (int i = 0; i < 20 && equip.m_fGauge_Current < equip.m_fGauge_Max; ++i)
				CPlayer.Command("wait 0.5");
			CPlayer.Command("send EH_btn_OnPressSkill0 btt_skill_set0");
			Assert.IsType<CPlayerSkillFireArrow>(hero.PlayerUnit.GetHavePlayerSkill((byte)0));
			CPlayer.Command("wait 1");
			Assert.False(hero.PlayerUnit.ActivePlayerSkill());
			Vector3 vStart = hero.move.curPos;
			WalkTo(hero, () => wolf.move.curPos, 2f);
			Assert.True(Vector3.Distance(vStart, hero.move.curPos) > 1f, "the stick did not move the hero");
			Assert.InRange(Vector3.Distance(hero.move.curPos, wolf.move.curPos), 0f, 2f);
			AttackUntilDead(wolf);
			Assert.False(hero.PlayerUnit.m_bNoSkillFlag);
			CPlayer.Command("wait 8");
			Assert.Equal(CDefine.SCENENAME_RESULT, Engine.SceneName);
		}, "BattleSkillMove");
	}

	// The roll button rolls the hero; a second press before the hero's dodge cool time (2 s) is
	// refused, one after it rolls again. The attack button with a goblin farther than the hero's reach and
	// within its search range dashes to it (DashStart).
	[Fact]
	public void RollIsRefusedWhileCoolingAndAttackDashesToAFarGoblin()
	{
		Run(strFolder =>
		{
			CUnit hero = UnitManager.GetUserUnit();
			Assert.Equal(2f, hero.PlayerUnit.rollMaxCount);
			CPlayer.Command("send EH_btn_OnPressAttack1 btt_attack1_set");
			Assert.Equal(CAnimatorController.e_State.Roll, hero.GetAnimState());
			// The first roll brings the evade page, and the skill gauge filled meanwhile the skill page (each pauses the
			// play until read): about 1.2 s of play after the roll.
			CPlayer.Command("wait 0.3");
			ClearTutorial();
			for (int i = 0; i < 10 && !IsActive("Btt_tutorial_ok"); ++i)
				CPlayer.Command("wait 0.2");
			ClearTutorial();
			Assert.NotEqual(CAnimatorController.e_State.Roll, hero.GetAnimState());
			CPlayer.Command("send EH_btn_OnPressAttack1 btt_attack1_set");
			Assert.NotEqual(CAnimatorController.e_State.Roll, hero.GetAnimState());
			CPlayer.Command("wait 1.2");
			CPlayer.Command("send EH_btn_OnPressAttack1 btt_attack1_set");
			Assert.Equal(CAnimatorController.e_State.Roll, hero.GetAnimState());
			Assert.False(hero.PlayerUnit.m_bNoJumpDodgeFlag);

			// The goblins come from 6 m away: the first press while they are still far dashes.
			CPlayer.Command("wait 1.5");
			CUnit goblin = UnitManager.SearchToNearestEnemy(hero, false, true);
			Vector3 vStart = hero.move.curPos;
			float fDistance = Vector3.Distance(vStart, goblin.move.curPos);
			Assert.InRange(fDistance, 1.5f, hero.PlayerUnit.dashApplyMaxDistance);
			CPlayer.Command("send EH_btn_OnPress_Attack0");
			Assert.Equal(CAnimatorController.e_State.DashStart, hero.GetAnimState());
			CPlayer.Command("wait 0.5");
			Assert.InRange(Vector3.Distance(vStart, hero.move.curPos), fDistance - 1.5f, fDistance);
		}, "BattleRoll");
	}

	// A new player (a fresh client on a new save folder) does the lobby steps (an option) and starts the first
	// mission, whose stage opens with its move page, unread. Run on its own thread. (The lobby's first page is
	// saved as it shows, and leaves the lobby's buttons to the user: FirstLobbyVisitShowsTheTutorialOnceItIsDone.)
	private void RunNewPlayer(Action<string> test, string strTest, params string[] aLobby)
	{
		RunOnThread(m_Output, strTest, strFolder =>
		{
			PlayerSteps.ToLobby();
			foreach (string strCommand in aLobby)
				CPlayer.Command(strCommand);
			CPlayer.Command("click Btt_go_mission");
			CPlayer.Command("click Btt_mission01");
			CPlayer.Command("wait 6");
			test(strFolder);
		});
	}

	private static bool TutorialShown(string strPage)
	{
		GameObject page = PlayerSteps.Find(strPage + "(Clone)");
		return page != null && page.activeInHierarchy;
	}

	// The stage's tutorial pages come in turn: the move page at the start (the stage paused until
	// read), the evade page after the first roll, the skill page once a skill's gauge is full; each is saved.
	[Fact]
	public void StageTutorialShowsMoveThenEvadeThenSkill()
	{
		RunNewPlayer(strFolder =>
		{
			Assert.True(TutorialShown("tutorial_move"));
			Assert.Equal(0f, Time.timeScale);
			ClearTutorial();
			Assert.Equal(1f, Time.timeScale);
			CPlayer.Command("wait 1");
			Assert.False(TutorialShown("tutorial_evade"));
			CPlayer.Command("send EH_btn_OnPressAttack1 btt_attack1_set");
			CPlayer.Command("wait 0.5");
			Assert.True(TutorialShown("tutorial_evade"));
			Assert.False(TutorialShown("tutorial_skill"));
			ClearTutorial();
			for (int i = 0; i < 40 && !TutorialShown("tutorial_skill"); ++i)
				CPlayer.Command("wait 0.5");
			Assert.True(TutorialShown("tutorial_skill"));
			ClearTutorial();
			Assert.Equal(new int[] { 1, 2, 3, 4 }, User.listTutorial.ToArray());
		}, "BattleTutorial");
	}

	// A new player clears stage 10110 by attacks alone, without a skill or a roll: the clear is saved
	// as one without skills and one without dodging (the goblins' hits make it no clear without a hit).
	[Fact]
	public void ClearWithoutSkillsIsSavedAsSuch()
	{
		RunNewPlayer(strFolder =>
		{
			ClearTutorial();
			AttackMonstersUntil(unit => false);
			Assert.Equal(CDefine.SCENENAME_RESULT, Engine.SceneName);
			CPlayer.Command("wait 6");
			XmlDocument save = Save(strFolder);
			Assert.NotNull(save.SelectSingleNode("//noskill/noskill[@noskill='10110']"));
			Assert.NotNull(save.SelectSingleNode("//nodotge/nodotge[@nodotge='10110']"));
			Assert.Null(save.SelectSingleNode("//nohit/nohit[@nohit='10110']"));
		}, "BattleNoSkill");
	}

	// The goblins' hits hurt the hero; a goblin killed by attacks leaves an HP drop (a fifth of the
	// hero's max HP), which heals the hero who walks onto it; the potion button, shown for the hero's one
	// potion, takes a press only once the hero is hurt: it heals (30 % of max HP, up to the max) and goes away.
	[Fact]
	public void HpDropAndPotionHealTheHero()
	{
		Run(strFolder =>
		{
			CUnitManager unitMgr = UnitManager;
			CUnit hero = unitMgr.GetUserUnit();
			float fMaxHp = hero.UnitInfo.fMaxHP;
			Assert.True(PlayerSteps.Find("btt_potion").activeInHierarchy);
			Assert.False(PlayerSteps.Find("btt_potion").GetComponent<UIButton>().isEnabled);
			for (int i = 0; i < 60 && hero.UnitInfo.fHp > fMaxHp - 300f; ++i)
				CPlayer.Command("wait 0.5");
			// The goblins killed one by one until one leaves its HP drop (a gold roll may come first).
			CItem drop = null;
			for (int n = 0; n < 3 && drop == null; ++n)
			{
				AttackUntilDead(unitMgr.SearchToNearestEnemy(hero, false, true));
				CPlayer.Command("wait 1");
				foreach (GameObject go in Engine.Objects())
				{
					CItem item = go.activeInHierarchy ? go.GetComponent<CItem>() : null;
					if (item != null && item.m_bVisible && item.type == CItem.e_ItemType.recoverHp)
						drop = item;
				}
			}
			Assert.NotNull(drop);
			float fHp = hero.UnitInfo.fHp;
			WalkTo(hero, () => drop.transform.position, 0.5f);
			CPlayer.Command("wait 1.2");
			// A fifth of 1100 a drop (the swings may have felled and dropped more), less the goblins' hits meanwhile.
			Assert.True(hero.UnitInfo.fHp > fHp + 150f, "the HP drop did not heal");

			for (int i = 0; i < 60 && hero.UnitInfo.fHp > fMaxHp - 100f; ++i)
				CPlayer.Command("wait 0.5");
			fHp = hero.UnitInfo.fHp;
			CPlayer.Command("click btt_potion");
			CPlayer.Command("wait 1.2");
			Assert.True(hero.UnitInfo.fHp > fHp + 20f, "the potion did not heal");
			Assert.False(PlayerSteps.Find("btt_potion").activeInHierarchy);
		}, "BattleHeal");
	}

	// A Straight Punch hit hands the hit to the skill, whose on-hit effect asks the phone to vibrate
	// (the vibration option on); the Android bridge records the request.
	[Fact]
	public void StraightPunchHitAsksThePhoneToVibrate()
	{
		RunNewPlayer(strFolder =>
		{
			ClearTutorial();
			CUnit hero = UnitManager.GetUserUnit();
			CPlayerInfo.cEquipSkill equip = hero.PlayerUnit.GetEquipSkillInfo(2);
			for (int i = 0; i < 40 && equip.m_fGauge_Current < equip.m_fGauge_Max; ++i)
			{
				CPlayer.Command("wait 0.5");
				ClearTutorial();
			}
			int nVibrate = AndroidJavaObject.m_listCall.FindAll(call => call.m_strMethod == "requestVibrate").Count;
			float fHp = MonstersHp(hero);
			CPlayer.Command("send EH_btn_OnPressSkill2 btt_skill_set2");
			CPlayer.Command("wait 1.5");
			Assert.True(MonstersHp(hero) < fHp, "the punch hit nothing");
			Assert.Equal(nVibrate + 1, AndroidJavaObject.m_listCall.FindAll(call => call.m_strMethod == "requestVibrate").Count);
		}, "BattleVibrate", "click Btt_option", "click Vibration_Checkbox01", "click Btt_close");
	}

	// The skills of the heroes the character screen gives (Lancer 3, Hero4 4, Fighter 5), picked there
	// with its next and select buttons: each slot's button, once its gauge is full, builds its class, which plays
	// its motions under the engine stand-in's animator and ends (it holds the hero no more).
	[Theory]
	[InlineData(3, new Type[] { typeof(CPlayerSkillIceArrow), typeof(CPlayerSkillFireBall), typeof(CPlayerSkillIceRaiser) })]
	[InlineData(4, new Type[] { typeof(CPlayerSkillMeteo), typeof(CPlayerSkillForceField), typeof(CPlayerSkillDashAttack) })]
	[InlineData(5, new Type[] { typeof(CPlayerSkillBackStepCounter), typeof(CPlayerSkillPunchRush), typeof(CPlayerSkillLuci3) })]
	public void PickedHeroesSkillsRunToTheirEnd(int nHero, Type[] aClasses)
	{
		Run(strFolder =>
		{
			CUnit hero = UnitManager.GetUserUnit();
			Assert.Equal(nHero, hero.characterInfo.Index);
			for (byte nSlot = 0; nSlot < aClasses.Length; ++nSlot)
			{
				CPlayerInfo.cEquipSkill equip = hero.PlayerUnit.GetEquipSkillInfo(nSlot);
				for (int i = 0; i < 40 && (equip.m_fGauge_Current < equip.m_fGauge_Max || hero.GetAnimState() != CAnimatorController.e_State.Idle); ++i)
				{
					CPlayer.Command("wait 0.5");
					ClearTutorial();
				}
				CPlayer.Command("send EH_btn_OnPressSkill" + nSlot + " btt_skill_set" + nSlot);
				Assert.IsType(aClasses[nSlot], hero.PlayerUnit.GetHavePlayerSkill(nSlot));
				for (int i = 0; i < 30 && hero.PlayerUnit.ActivePlayerSkill(); ++i)
					CPlayer.Command("wait 0.2");
				Assert.False(hero.PlayerUnit.ActivePlayerSkill());
				Assert.True(equip.m_fGauge_Current < equip.m_fGauge_Max);
			}
		}, "BattleHeroSkills", nHero);
	}

	// The boss stage's rush (map 10111's skill action on the boss, 8 s into round two): the boss plays
	// its ready motion, which goes on to its battle idle, runs at the hero, strikes and ends the skill. A new
	// player clears 10110 and the boss stage's orcs by attacks to get there.
	[Fact]
	public void BossRushRunsToItsEnd()
	{
		RunNewPlayer(strFolder =>
		{
			ClearTutorial();
			AttackMonstersUntil(unit => false);
			CPlayer.Command("wait 6");
			CPlayer.Command("click Btt_reward_back_home");
			CPlayer.Command("wait 2");
			CPlayer.Command("click Btt_go_mission");
			CPlayer.Command("click Btt_mission11");
			CPlayer.Command("wait 6");
			Assert.Equal(10111, CSingleton<CClient>.Instance.m_Game.NowMapCode);
			CUnit boss = AttackMonstersUntil(unit => unit.cardInfo.Card_index == 2001);
			Assert.NotNull(boss);
			bool bReady = false;
			CMonsterSkill rush = null;
			for (int i = 0; i < 450 && (rush == null || !rush.IsDestroyed); ++i)
			{
				CPlayer.Command("wait 0.03");
				rush = boss.MonsterUnit.skillList.Find(skill => skill is CMonsterSkillRush);
				bReady |= boss.GetAnimState() == CAnimatorController.e_State.mon_attackready;
			}
			Assert.True(bReady, "the rush's ready motion did not end in the battle idle");
			Assert.NotNull(rush);
			Assert.True(rush.IsDestroyed, "the rush did not end");
		}, "BattleRush");
	}
}
