using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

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
		// A load that never ends fails the test instead of stopping the run.
		Task run = Task.Run(PlayStage);
		Assert.True(run.Wait(TimeSpan.FromMinutes(2)), "the stage did not finish in two minutes");
	}

	private void PlayStage()
	{
		string strFolder = null;
		StringWriter log = new StringWriter();
		TextWriter stdout = Console.Out;
		Console.SetOut(log);
		try
		{
			// The stage the lobby starts: its first open mission, 10110.
			strFolder = EnterStage("BattleTests");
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
			Assert.Same(CSingletonMono<CGamePlayUI>.Instance, ((CUIManager)gamePlay.Manager(CManager.EManagerID.MI_UI_MANAGER)).m_clUIInfo);

			// A goblin from the card table, nearer than the wave's goblins (they stop at their 1.5 m
			// range): the hero finds it, hits it to death, the kill is counted and the unit goes away
			// a little later.
			CUnit goblin = unitMgr.CreateMonster(0, 0, 1001, string.Empty, new Vector3(0f, 0f, 0.5f));
			Assert.NotNull(goblin);
			Assert.Equal(goblin.UnitInfo.fMaxHP, goblin.UnitInfo.fHp);
			Assert.Same(goblin, unitMgr.SearchToNearestEnemy(hero, false, true));
			Assert.False(unitMgr.AttackAble(goblin, goblin));
			float fDamage = unitMgr.CalcDamage(hero, goblin, 0f, CUnitManager.e_CriticalType.none, 0f, 0, 0, 1f);
			Assert.Equal(Math.Max(1f, hero.UnitInfo.AttackPoint - goblin.UnitInfo.fDefence), fDamage);
			for (int i = 0; i < 1000 && !goblin.die; ++i)
				unitMgr.DamageProcess(hero, goblin, goblin.move.curPos, 0f, false, CCollisionProcess.e_CollisionPart.BODY, 0f, 0f, 0, 0, 1f, CInput.e_AutoFire.none, stMissileInfo.e_damageType.NONE);
			Assert.True(goblin.die);
			Assert.Equal(0f, goblin.UnitInfo.fHp);
			Assert.Equal(1, hero.PlayerUnit.GetKillMonster()[1001]);
			Engine.Run(2f);
			Assert.Null(unitMgr.GetUnit(goblin.UnitIndex));

			// The stage is lost: RESULT plays the fail banner, END_GAME follows two seconds later and
			// the screen goes to the result scene.
			CSingleton<CClient>.Instance.m_Game.m_bIsFailStage = true;
			CSingleton<CState>.Instance.ChangeEventState(CState.E_EVENT_STATES.ESTATE_RESULT);
			Engine.Run(1f);
			Assert.Equal(CState.E_EVENT_STATES.ESTATE_RESULT, CSingleton<CState>.Instance.debug_current_state);
			Engine.Run(5f);
			Assert.Equal(CDefine.SCENENAME_RESULT, Engine.SceneName);
		}
		finally
		{
			Console.SetOut(stdout);
			m_Output.WriteLine(log.ToString());
			if (strFolder != null)
				Directory.Delete(strFolder, true);
		}
	}

	// The user's way into a stage: the title, the lobby's mission button, the first open mission.
	private static string EnterStage(string strTest, int nHero = 0)
	{
		string strFolder = Path.Combine(Path.GetTempPath(), strTest + "_" + Guid.NewGuid().ToString("N"));
		// A new user: no client of an earlier test (its clears and experience).
		PlayerSteps.NewClient();
		CPlayer.Start(strFolder);
		PlayerSteps.ToLobby();
		// A player who has read the stage's tutorial pages (they pause the stage until read).
		XmlDocument tutorial = new XmlDocument();
		tutorial.Load(Path.Combine(Application.streamingAssetsPath, "tutorial.xml"));
		foreach (XmlNode row in tutorial.SelectNodes("//row[@scene='GamePlay']"))
		{
			int iIndex = int.Parse(row.Attributes["index"].Value);
			if (!CSingleton<CClient>.Instance.eUser.eUserInfo.listTutorial.Contains(iIndex))
				CSingleton<CClient>.Instance.eUser.eUserInfo.listTutorial.Add(iIndex);
		}
		// Another owned hero, chosen as the character screen's select does.
		if (nHero != CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo)
			CSingleton<CClient>.Instance.eUser.eUserInfo.ChangeCharacter(nHero, 0);
		CPlayer.Command("click Btt_go_mission");
		CPlayer.Command("click Btt_mission01");
		Assert.Equal(CDefine.SCENENAME_LOADING, Engine.SceneName);
		CPlayer.Command("wait 1");
		Assert.Equal(CDefine.SCENENAME_GAMEPLAY, Engine.SceneName);
		CPlayer.Command("wait 5");
		Assert.Equal(CState.E_EVENT_STATES.ESTATE_PLAYING, CSingleton<CState>.Instance.debug_current_state);
		return strFolder;
	}

	private static CUnitManager UnitManager
	{
		get { return (CUnitManager)CSingletonMono<CGamePlay>.Instance.Manager(CManager.EManagerID.MI_UNIT_MANAGER); }
	}

	// Runs a test on its own thread, so a load that never ends fails it instead of stopping the run.
	private void Run(Action<string> test, string strTest, int nHero = 0)
	{
		StringWriter log = new StringWriter();
		TextWriter stdout = Console.Out;
		string strFolder = null;
		Task run = Task.Run(() =>
		{
			Console.SetOut(log);
			strFolder = EnterStage(strTest, nHero);
			test(strFolder);
		});
		try
		{
			Assert.True(run.Wait(TimeSpan.FromMinutes(2)), "the stage did not finish in two minutes");
		}
		finally
		{
			Console.SetOut(stdout);
			m_Output.WriteLine(log.ToString());
			if (strFolder != null)
				Directory.Delete(strFolder, true);
			// The client outlives the test: the next one starts with the first hero again.
			if (nHero != 0)
				CSingleton<CClient>.Instance.eUser.eUserInfo.ChangeCharacter(0, 0);
		}
	}

	// Stage 10110 to its win: the map's first wave (three goblins) comes from its regen points, its
	// kills start round two, whose wave brings the wolf; killing it wins. The hits are dealt through
	// CUnitManager.DamageProcess, as the hero's weapon and missiles do (the weapon's way:
	// HeroAttackButtonHitsAMonsterUntilItDies). The result screen shows the run's gold and experience, the grade and both
	// are saved; its home button goes back to the lobby.
	[Fact]
	public void StagePlayedToItsWinGivesTheResultAndHomeReturnsToTheLobby()
	{
		Run(strFolder =>
		{
			CUnitManager unitMgr = UnitManager;
			CUnit hero = unitMgr.GetUserUnit();
			CMapManager mapMgr = (CMapManager)CSingletonMono<CGamePlay>.Instance.Manager(CManager.EManagerID.MI_MAP_MANAGER);
			int nKills = 0;
			for (int t = 0; t < 120 && Engine.SceneName == CDefine.SCENENAME_GAMEPLAY; ++t)
			{
				foreach (CUnit unit in unitMgr.UnitList.ToArray())
				{
					while (unit != hero && !unit.die)
						unitMgr.DamageProcess(hero, unit, unit.move.curPos, 0f, false, CCollisionProcess.e_CollisionPart.BODY, 0f, 0f, 0, 0, 1f, CInput.e_AutoFire.none, stMissileInfo.e_damageType.NONE);
					if (unit != hero && unit.die && unit.UnitInfo.fHp == 0f && mapMgr.GetRound() == 1 && unit.cardInfo.Card_index == 1002)
						Assert.Fail("the wolf came before round two");
				}
				nKills = hero.PlayerUnit.GetKillMonster().Count;
				CPlayer.Command("wait 0.5");
			}
			Assert.Equal(CDefine.SCENENAME_RESULT, Engine.SceneName);
			Assert.True(CSingleton<CClient>.Instance.m_Game.m_bIsSuccessStage);
			Assert.Equal(2, nKills);

			CUserInfo user = CSingleton<CClient>.Instance.eUser.eUserInfo;
			// Three goblins at 10 and the wolf at 12; gold is each card's roll, 10 to 30.
			Assert.Equal(42, user.GetHunterExp());
			Assert.Equal(42, user.mainHero.exp);
			Assert.InRange(user.nGold, 0, 4 * 30);
			Assert.Equal(user.GetHunterGold(), user.nGold);
			CMapControl mapCtl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
			// A clear grade (the grade's HP rule reads CPlayerInfo.HitPoint, which no hit changes).
			CUserInfo.e_MapResult eGrade = mapCtl.MapClearInfo[10110].MapResult;
			Assert.InRange(eGrade, CUserInfo.e_MapResult.A, CUserInfo.e_MapResult.SS);
			CPlayer.Command("wait 6");
			XmlDocument save = new XmlDocument();
			save.LoadXml(Encoding.Default.GetString(CEncryptor.DecryptFileToByte(Path.Combine(strFolder, "link0.lkt"), "SAVE_ENCRYPTION_KEY" + "link0.lkt")));
			Assert.Equal(user.nGold.ToString(), save.SelectSingleNode("//mainValue/@iGold").Value);
			Assert.Equal(((byte)eGrade).ToString(), save.SelectSingleNode("//clearMap[@iMapIndex='10110']/@btClearRank").Value);
			Assert.NotNull(save.SelectSingleNode("//*[@iExperience='42']"));

			CPlayer.Command("click Btt_reward_back_home");
			CPlayer.Command("wait 2");
			Assert.Equal(CDefine.SCENENAME_MAIN, Engine.SceneName);
		}, "BattleWin");
	}

	// The first wave of stage 10110 comes from its regen points (6 m away) and its goblins walk to
	// the hero, stopping within their 1.5 m attack range.
	[Fact]
	public void MonstersOfTheWaveWalkToTheHero()
	{
		Run(strFolder =>
		{
			CUnitManager unitMgr = UnitManager;
			CUnit hero = unitMgr.GetUserUnit();
			for (int i = 0; i < 40 && unitMgr.UnitList.Count < 4; ++i)
				CPlayer.Command("wait 0.25");
			CUnit[] aGoblins = unitMgr.UnitList.FindAll(unit => unit != hero).ToArray();
			Assert.Equal(3, aGoblins.Length);
			foreach (CUnit goblin in aGoblins)
				Assert.Equal(1001, goblin.cardInfo.Card_index);
			float fStart = Vector3.Distance(aGoblins[0].move.curPos, hero.move.curPos);
			CPlayer.Command("wait 5");
			foreach (CUnit goblin in aGoblins)
			{
				float fDistance = Vector3.Distance(goblin.move.curPos, hero.move.curPos);
				Assert.True(fDistance < fStart, "a goblin did not come nearer");
				Assert.InRange(fDistance, 1.4f, 1.6f);
			}
		}, "BattleWalk");
	}

	// The shooting skills of a hero's slots: the sword hero's first two (the table's 2, a fire arrow, 6 s cool
	// time, and 8, a heavy blow, 8 s; a melee hero has no release that shoots, so the press shoots at once) and
	// all three of the archer's (1 silver arrow, 14 streak arrow, 15 multi shot; the shooter's attack-button
	// update shoots them). Each button is refused while its gauge fills; once full, the press builds the skill's
	// class, its missile takes a goblin's HP, the gauge empties and a press while it refills is refused. (The
	// sword hero's third slot, a skill with its own motion: SkillButtonFiresTheSkillAndIsRefusedWhileCooling.)
	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	public void HeroShootingSkillButtonsFireTheirSkillAndAreRefusedWhileCooling(int nHero)
	{
		Run(strFolder =>
		{
			CUnitManager unitMgr = UnitManager;
			CUnit hero = unitMgr.GetUserUnit();
			Assert.Equal(nHero, hero.characterInfo.Index);
			int[] aSkills = nHero == 0 ? new int[] { 2, 8 } : new int[] { 1, 14, 15 };
			Type[] aClasses = nHero == 0 ? new Type[] { typeof(CPlayerSkillFireArrow), typeof(CPlayerSkillHeavyBlow) }
				: new Type[] { typeof(CPlayerSkillSilverArrow), typeof(CPlayerSkillStreakArrow), typeof(CPlayerSkillMultiShot) };
			// At the start every gauge fills and every button is refused.
			for (byte nSlot = 0; nSlot < aSkills.Length; ++nSlot)
			{
				CPlayerInfo.cEquipSkill equip = hero.PlayerUnit.GetEquipSkillInfo(nSlot);
				Assert.Equal(aSkills[nSlot], equip.m_iSkillIndex);
				Assert.True(equip.m_fGauge_Current < equip.m_fGauge_Max);
				CPlayer.Command("send EH_btn_OnPressSkill" + nSlot + " btt_skill_set" + nSlot);
				Assert.Null(hero.PlayerUnit.GetHavePlayerSkill(nSlot));
			}
			for (byte nSlot = 0; nSlot < aSkills.Length; ++nSlot)
			{
				string strPress = "send EH_btn_OnPressSkill" + nSlot + " btt_skill_set" + nSlot;
				CPlayerInfo.cEquipSkill equip = hero.PlayerUnit.GetEquipSkillInfo(nSlot);
				// The gauge full and the hero's last motion (a shot, then its reload) over.
				for (int i = 0; i < 40 && (equip.m_fGauge_Current < equip.m_fGauge_Max || hero.GetAnimState() != CAnimatorController.e_State.Idle); ++i)
					CPlayer.Command("wait 0.5");
				Assert.Equal(equip.m_fGauge_Max, equip.m_fGauge_Current);
				// A goblin 3 m ahead of the hero, where the shot goes.
				unitMgr.CreateMonster(0, 0, 1001, string.Empty, hero.move.curPos + hero.Visual.m_fxTransform.forward * 3f);
				float fHp = MonstersHp(hero);
				CPlayer.Command(strPress);
				CPlayerSkill skill = hero.PlayerUnit.GetHavePlayerSkill(nSlot);
				Assert.IsType(aClasses[nSlot], skill);
				for (int i = 0; i < 20 && MonstersHp(hero) == fHp; ++i)
					CPlayer.Command("wait 0.1");
				Assert.True(MonstersHp(hero) < fHp, "the skill's shot hit nothing");
				Assert.True(equip.m_fGauge_Current < equip.m_fGauge_Max);

				CPlayer.Command(strPress);
				Assert.Same(skill, hero.PlayerUnit.GetHavePlayerSkill(nSlot));
				Assert.True(equip.m_fGauge_Current < equip.m_fGauge_Max);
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
			CUserInfo user = CSingleton<CClient>.Instance.eUser.eUserInfo;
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
			// A finger on the move stick (the Player's `stick` sets where it is pushed, not the touch).
			UIJoystick stick = GameObject.Find("Joystick_move").GetComponent<UIJoystick>();
			stick.tabCount = 1;
			for (int i = 0; i < 40 && user.GetHunterGold() == nGold; ++i)
			{
				CPlayer.Command("stick 1 0");
				CPlayer.Command("wait 0.1");
			}
			stick.tabCount = 0;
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
	// goblins are down (hit as the other tests hit them, before they come near), the wolf stops 5 m from the
	// hero and throws at its attack speed; the rock flies, its collider meets the hero's body and the
	// hero's HP drops.
	[Fact]
	public void MonsterMissileHitsTheHero()
	{
		Run(strFolder =>
		{
			CUnitManager unitMgr = UnitManager;
			CUnit hero = unitMgr.GetUserUnit();
			CUnit wolf = null;
			for (int t = 0; t < 120 && wolf == null; ++t)
			{
				foreach (CUnit unit in unitMgr.UnitList.ToArray())
				{
					if (unit.cardInfo.Card_index == 1002)
						wolf = unit;
					else
					{
						while (unit != hero && !unit.die)
							unitMgr.DamageProcess(hero, unit, unit.move.curPos, 0f, false, CCollisionProcess.e_CollisionPart.BODY, 0f, 0f, 0, 0, 1f, CInput.e_AutoFire.none, stMissileInfo.e_damageType.NONE);
					}
				}
				CPlayer.Command("wait 0.25");
			}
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
			Assert.InRange(Vector3.Distance(wolf.move.curPos, hero.move.curPos), 4.5f, 5.5f);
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
}
