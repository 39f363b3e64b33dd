using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using static PlayerSteps;

// The battle's ends: a lost stage with its continue countdown, the result's grade, one more of the
// same stage and the ending roll.
public class FlowTests
{
	private readonly ITestOutputHelper m_Output;

	public FlowTests(ITestOutputHelper output)
	{
		m_Output = output;
	}

	// Runs a test on its own thread from a fresh save folder (PlayerSteps.RunOnThread).
	private void Run(Action test, string strTest)
	{
		RunOnThread(m_Output, strTest, strFolder => test());
	}

	// The user waits while the goblins hit the hero, until the hero dies.
	private static void KillHero(CUnit hero)
	{
		for (int i = 0; i < 120 && !hero.die; ++i)
			CPlayer.Command("wait 1");
	}

	// The hero's death turns the stage's state to CONTINUE, where the continue popup opens.
	private static void WaitContinue()
	{
		for (int i = 0; i < 30 && CSingleton<CState>.Instance.debug_current_state != CState.E_EVENT_STATES.ESTATE_CONTINUE; ++i)
			CPlayer.Command("wait 0.1");
	}

	// The hero killed: the continue popup counts down from 10, and when it runs out the game gives
	// up (game over) and goes to the result, which grades the lost stage F.
	[Fact]
	public void LostStageCountsDownTheContinueAndGivesItsResult()
	{
		Run(() =>
		{
			ToStage();
			CUnit hero = UnitManager.GetUserUnit();
			KillHero(hero);
			Assert.True(hero.die);
			Assert.True(CSingleton<CClient>.Instance.m_Game.m_bIsFailStage);
			WaitContinue();
			CPlayer.Command("wait 0.5");
			CGamePlayUI ui = CSingletonMono<CGamePlayUI>.Instance;
			Assert.Equal(CState.E_EVENT_STATES.ESTATE_CONTINUE, CSingleton<CState>.Instance.debug_current_state);
			Assert.True(ui.GetActiveUI("popup_set_reload(Clone)"));
			Assert.Equal("10초 남았습니다...", ui.GetUILabelText("txt_time_second"));
			CPlayer.Command("wait 5");
			Assert.Equal("5초 남았습니다...", ui.GetUILabelText("txt_time_second"));
			Assert.Equal(CDefine.SCENENAME_GAMEPLAY, Engine.SceneName);
			CPlayer.Command("wait 7");
			Assert.Equal(CDefine.SCENENAME_RESULT, Engine.SceneName);
			Assert.False(CSingleton<CClient>.Instance.m_Game.m_bIsSuccessStage);
			CMapControl mapCtl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
			Assert.Equal(CUserInfo.e_MapResult.F, mapCtl.MapClearInfo[10110].result);
			Assert.False(mapCtl.MapClearInfo[10110].IsClear);
		}, "FlowLost");
	}

	// A win well within 300 s: the stage's end keeps the hero's HP for the result, whose rule grades it by the HP
	// left: SS with the HP full (75% or more), A with the hero hit below half (both HP steps, 75% and 50%, missed).
	[Theory]
	[InlineData(false, CUserInfo.e_MapResult.SS)]
	[InlineData(true, CUserInfo.e_MapResult.A)]
	public void QuickWinIsGradedByTheHerosHpLeft(bool bBelowHalf, CUserInfo.e_MapResult eGrade)
	{
		Run(() =>
		{
			ToStage();
			CUnit hero = UnitManager.GetUserUnit();
			// The user wins round one by attacks, lets round two's wolf hit the hero below half, then wins the stage by
			// attacks.
			AttackMonstersUntil(unit => unit.cardInfo.Card_index == 1002);
			for (int i = 0; i < 300 && bBelowHalf && hero.UnitInfo.fHp >= hero.UnitInfo.fMaxHP * 0.5f; ++i)
				CPlayer.Command("wait 0.2");
			CPlayerInfo player = hero.PlayerUnit;
			float fHp = WinStage();
			Assert.True(CSingleton<CClient>.Instance.m_Game.m_bIsSuccessStage);
			Assert.Equal(fHp, player.HitPoint);
			CMapControl mapCtl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
			Assert.True(mapCtl.MapClearInfo[10110].IsClear);
			Assert.Equal(eGrade, mapCtl.MapClearInfo[10110].result);
		}, "FlowGrade");
	}

	// Giving up a lost stage (the continue popup's no), then the result's one-more button: the same
	// stage loads again and plays with a new hero at full HP.
	[Fact]
	public void OneMoreAfterGivingUpPlaysTheSameStageAgain()
	{
		Run(() =>
		{
			ToStage();
			CUnit hero = UnitManager.GetUserUnit();
			KillHero(hero);
			WaitContinue();
			CPlayer.Command("click Btt_popup_set_ok_no_no");
			CPlayer.Command("wait 2");
			Assert.Equal(CDefine.SCENENAME_RESULT, Engine.SceneName);
			CPlayer.Command("wait 6");
			CPlayer.Command("click Btt_reward_onemore");
			WaitStage();
			Assert.Equal(10110, CSingleton<CClient>.Instance.m_Game.NowMapCode);
			CMapManager mapMgr = (CMapManager)CSingletonMono<CGamePlay>.Instance.Manager(CManager.EManagerID.MI_MAP_MANAGER);
			Assert.Equal(10110, mapMgr.m_stPlayingMapInfo.nIndex);
			CUnit hero2 = UnitManager.GetUserUnit();
			Assert.NotSame(hero, hero2);
			Assert.False(hero2.die);
			Assert.Equal(hero2.UnitInfo.fMaxHP, hero2.UnitInfo.fHp);
			Assert.False(CSingleton<CClient>.Instance.m_Game.m_bIsFailStage);
		}, "FlowOneMore");
	}

	// The ending by play: a new player's first three stages, then 10117's first clear rolls the normal ending, which
	// goes on to Title (the scene before it is the result, which skips the lobby); the title offers hard, whose 20117,
	// won by play, rolls the hard ending and opens hell.
	[Fact]
	public void FirstClearsOfTheLastStagesRollTheEndingAndOpenHardAndHell()
	{
		Run(() =>
		{
			PlayerSteps.ToLobby();
			PlayerSteps.ClearFirstStages();
			PlayerSteps.WinFromSelectMission("Btt_mission31");
			WaitEndingToTitle(10000136);
			// The title asks the nickname that the helpers' way into the lobby skipped.
			CPlayer.Command("wait 2");
			CPlayer.Command("type UILabelNick Hunter");
			CPlayer.Command("click Btt_nickname_ok");
			CPlayer.Command("click Btt_popup_set_ok_no_ok");
			CPlayer.Command("wait 1");
			TitleToLobby("Btt_hard");
			PlayerSteps.WinFromSelectMission("Btt_mission12");
			WaitEndingToTitle(10000137);
			CPlayer.Command("wait 2");
			TitleToLobby("Btt_hell");
			Assert.Equal(CGlobalUI.E_DIFFICULT.hell, CSingleton<CGlobalUI>.Instance.m_EMapLevel);
			CPlayer.Command("click Btt_go_mission");
			Assert.True(GameObject.Find("Btt_hell").GetComponent<UIButton>().isEnabled);
			Assert.NotNull(GameObject.Find("Btt_mission03"));
		}, "FlowEndingByPlay");
	}

	// A difficulty's button on the title, into the lobby (after the difficulty's opening roll).
	private static void TitleToLobby(string strButton)
	{
		CPlayer.Command("click " + strButton);
		for (int i = 0; i < 60 && Engine.SceneName != CDefine.SCENENAME_MAIN; ++i)
			CPlayer.Command("wait 0.5");
		Assert.Equal(CDefine.SCENENAME_MAIN, Engine.SceneName);
	}

	// The ending of the difficulty played rolls (its text read once its first frame has run), then the title loads.
	private static void WaitEndingToTitle(int nText)
	{
		for (int i = 0; i < 40 && Engine.SceneName != CDefine.SCENENAME_CUTSCENE; ++i)
			CPlayer.Command("wait 0.5");
		Assert.Equal(CDefine.SCENENAME_CUTSCENE, Engine.SceneName);
		CPlayer.Command("wait 0.1");
		CEndingUI ending = (CEndingUI)CSceneTable.m_Screen;
		Assert.Equal(PlayerSteps.Text(nText), ending.GetUILabelText("txt_ending"));
		// The staff text rolls up the screen, then the title loads.
		float fStaffY = ending.GetUI("txt_staff").transform.localPosition.y;
		CPlayer.Command("wait 1");
		Assert.True(ending.GetUI("txt_staff").transform.localPosition.y > fStaffY, "the staff text did not roll up");
		for (int i = 0; i < 200 && Engine.SceneName == CDefine.SCENENAME_CUTSCENE; ++i)
			CPlayer.Command("wait 0.5");
		Assert.Equal(CDefine.SCENENAME_TITLE, Engine.SceneName);
	}

	// The ending typed in the lobby (the Player loads it as the lobby's own LoadScene would, the client going on)
	// goes back to the scene before it, the lobby.
	[Fact]
	public void EndingFromTheLobbyGoesBackToTheLobby()
	{
		Run(() =>
		{
			PlayerSteps.ToLobby();
			CPlayer.Command("scene Ending");
			Assert.Equal(CDefine.SCENENAME_CUTSCENE, Engine.SceneName);
			for (int i = 0; i < 200 && Engine.SceneName == CDefine.SCENENAME_CUTSCENE; ++i)
				CPlayer.Command("wait 0.5");
			Assert.Equal(CDefine.SCENENAME_MAIN, Engine.SceneName);
			Assert.True(CSingleton<CClient>.Instance.IsControlLoadComplete());
		}, "FlowEndingBack");
	}

	// Loading (J7): after the first three stages won by play, 10117's button loads the Loading screen with a tip, then
	// that map's own scene (its row's Scene), where 10117 plays.
	[Fact]
	public void LoadingShowsATipThenLoadsTheMapsScene()
	{
		Run(() =>
		{
			PlayerSteps.ToLobby();
			PlayerSteps.ClearFirstStages();
			CPlayer.Command("click Btt_go_mission");
			CPlayer.Command("click Btt_mission31");
			Assert.Equal(CDefine.SCENENAME_LOADING, Engine.SceneName);
			string strHint = null;
			for (int i = 0; i < 60 && Engine.SceneName == CDefine.SCENENAME_LOADING; ++i)
			{
				strHint = ((CUI)CSceneTable.m_Screen).GetUILabelText("Loading_set_txt_hint");
				CPlayer.Command("wait 0.03");
			}
			Assert.StartsWith("[Tip] ", strHint);
			Assert.True(strHint.Length > "[Tip] ".Length);
			Assert.Equal("GamePlay02", Engine.SceneName);
			CPlayer.Command("wait 5");
			CMapManager mapMgr = (CMapManager)CSingletonMono<CGamePlay>.Instance.Manager(CManager.EManagerID.MI_MAP_MANAGER);
			Assert.Equal(10117, mapMgr.m_stPlayingMapInfo.nIndex);
		}, "FlowLoading");
	}

	// The continue popup's OK (the stage's one continue) takes its price, 100 paid gold (the shop
	// table's life row 2), from a player who bought a gold pouch: the hero, killed by the goblins, stands up
	// again at full HP and the stage plays on; a second death has no continue left and its OK gives up to the result.
	[Fact]
	public void ContinueBringsTheHeroBackOncePerStage()
	{
		Run(() =>
		{
			ToStage();
			// A gold pouch bought: the store's paid answer (ServiceTests: BuySuccess behind the store's checks).
			CShopControl cShop = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
			CSingletonMono<CGamePlayUI>.Instance.BuySuccess(cShop.GetShopGold(301));
			CUserInfo user = User;
			int nPaidGold = user.nPaidGold;
			CUnit hero = UnitManager.GetUserUnit();
			KillHero(hero);
			WaitContinue();
			Assert.Equal("100", CSingletonMono<CGamePlayUI>.Instance.GetUILabelText("txt_odin_pay_num"));
			CPlayer.Command("click Btt_popup_set_ok_no_ok");
			// Full HP, less the goblins' hits since (each under 30).
			Assert.InRange(hero.UnitInfo.fHp, hero.UnitInfo.fMaxHP - 100f, hero.UnitInfo.fMaxHP);
			CPlayer.Command("wait 1");
			Assert.Equal(nPaidGold - 100, user.nPaidGold);
			Assert.False(hero.die);
			Assert.Equal(CState.E_EVENT_STATES.ESTATE_PLAYING, CSingleton<CState>.Instance.debug_current_state);
			Assert.False(CSingleton<CClient>.Instance.m_Game.m_bIsFailStage);
			Assert.Equal(0, CSingleton<CClient>.Instance.m_Game.nContinueCount);
			Assert.False(CSingletonMono<CGamePlayUI>.Instance.GetActiveUI("popup_set_reload(Clone)"));

			KillHero(hero);
			WaitContinue();
			CGamePlayUI ui = CSingletonMono<CGamePlayUI>.Instance;
			Assert.False(ui.GetActiveUI("popup_set_reload(Clone)"));
			Assert.Equal("이미 한 번 부활 했기 때문에 추가로 부활할 수 없습니다.", ui.GetUILabelText("txt_popup_set_ok_contents"));
			CPlayer.Command("click Btt_popup_set_ok");
			CPlayer.Command("wait 2");
			Assert.Equal(CDefine.SCENENAME_RESULT, Engine.SceneName);
		}, "FlowContinue");
	}

	// A new player has no paid gold: the goblins kill the hero, the continue popup asks its price
	// and its OK is refused with the not-enough-gems popup, the hero stays down, and that popup's
	// OK gives up to the result.
	[Fact]
	public void ContinueIsRefusedToAPlayerWhoCannotPayItsPrice()
	{
		Run(() =>
		{
			ToStage();
			CUnit hero = UnitManager.GetUserUnit();
			KillHero(hero);
			WaitContinue();
			CGamePlayUI ui = CSingletonMono<CGamePlayUI>.Instance;
			Assert.Equal("100", ui.GetUILabelText("txt_odin_pay_num"));
			CPlayer.Command("click Btt_popup_set_ok_no_ok");
			CPlayer.Command("wait 1");
			Assert.True(hero.die);
			Assert.Equal(0, User.nPaidGold);
			Assert.Equal(1, CSingleton<CClient>.Instance.m_Game.nContinueCount);
			Assert.Equal("보석이 부족해서 부활 할 수 없습니다.", ui.GetUILabelText("txt_popup_set_ok_contents"));
			CPlayer.Command("click Btt_popup_set_ok");
			CPlayer.Command("wait 2");
			Assert.Equal(CDefine.SCENENAME_RESULT, Engine.SceneName);
		}, "FlowContinueRefused");
	}

	// Stage 10111 opens once 10110 is cleared: from the lobby's mission select its button starts it.
	// Round 1's orcs killed, round 2 brings the boss (card 2001, boss grade): the play stops for its
	// entrance (ESTATE_BOSS_APPEAR), where the camera runs gamecameras.xml's boss scene, row 1 on the
	// boss (1.5 s), then row 2 on the hero (1 s), the hero standing at the entrance spot meanwhile;
	// then the play goes on with the hero back in its place, and the boss killed wins the stage.
	[Fact]
	public void BossStageShowsTheBossEntranceThenItsKillWinsTheStage()
	{
		Run(() =>
		{
			ToStage();
			WinStage();
			CPlayer.Command("wait 6");
			CPlayer.Command("click Btt_reward_back_home");
			CPlayer.Command("wait 2");
			Assert.Equal(CDefine.SCENENAME_MAIN, Engine.SceneName);
			// The lobby's level bar: the win's 42 exp of level 1's 100.
			Assert.Equal(42, User.mainHero.exp);
			Assert.Equal("42%", ((CMainUI)CSceneTable.m_Screen).GetUILabelText("exp_count"));
			CPlayer.Command("click Btt_go_mission");
			Assert.True(GameObject.Find("Btt_mission11").GetComponent<UIButton>().isEnabled);
			CPlayer.Command("click Btt_mission11");
			WaitStage();
			Assert.Equal(10111, CSingleton<CClient>.Instance.m_Game.NowMapCode);
			CMapManager mapMgr = (CMapManager)CSingletonMono<CGamePlay>.Instance.Manager(CManager.EManagerID.MI_MAP_MANAGER);
			Assert.Equal(10111, mapMgr.m_stPlayingMapInfo.nIndex);

			// 10110's relic for its SS (max HP +20%) comes with the hero.
			CUnit hero = UnitManager.GetUserUnit();
			Assert.Equal(1100f * 1.2f, hero.UnitInfo.fMaxHP, 1);

			// The hero walks off its start a little with the move stick: the entrance puts the hero back
			// where it stood only when that is not the origin (CCameraManager's zero means "none").
			CPlayer.Command("stick 1 0");
			CPlayer.Command("wait 0.5");
			CPlayer.Command("stick 0 0");
			Assert.True(hero.move.curPos.x > 0.5f);

			// Round 1: the orcs killed by attacks as they come, until the boss's entrance starts.
			for (int t = 0; t < 300 && CSingleton<CState>.Instance.debug_current_state == CState.E_EVENT_STATES.ESTATE_PLAYING; ++t)
			{
				foreach (CUnit unit in UnitManager.UnitList.ToArray())
				{
					if (unit != hero && !unit.die && unit.cardInfo.Card_index != 2001)
					{
						Assert.Equal(1003, unit.cardInfo.Card_index);
						Assert.Equal(1, mapMgr.GetRound());
						AttackUntilDead(unit);
					}
				}
				CPlayer.Command("wait 0.1");
			}
			Assert.Equal(CState.E_EVENT_STATES.ESTATE_BOSS_APPEAR, CSingleton<CState>.Instance.debug_current_state);
			Assert.Equal(2, mapMgr.GetRound());
			Assert.Equal(3, hero.PlayerUnit.GetKillMonster()[1003]);
			CUnit boss = UnitManager.GetBossUnit();
			Assert.Equal(2001, boss.cardInfo.Card_index);
			Assert.Equal(stCardInfo.e_Grade.BOSS, boss.cardInfo.grade);
			Vector3 vHeroPos = hero.move.curPos;
			Vector3 vBossPos = boss.move.curPos;
			Transform camera = ((CCameraManager)CSingletonMono<CGamePlay>.Instance.Manager(CManager.EManagerID.MI_CAMERA_MANAGER)).GetCameraTrans(CCameraManager.E_CAMERA.CAMERA_MAIN);

			// Row 1 looks from 3 m above and 6 m before the boss to 2 m above and 4 m before it, so the
			// camera heads for the spot 8 m (its distance) back from that start.
			CPlayer.Command("wait 0.1");
			Assert.Equal(new Vector3(0f, 1.023399f, 13.68855f), hero.move.curPos);
			Vector3 vBossSpot = vBossPos + new Vector3(0f, 3f, -14f);
			float fBossSpot = Vector3.Distance(camera.position, vBossSpot);
			CPlayer.Command("wait 1.2");
			Assert.True(Vector3.Distance(camera.position, vBossSpot) < fBossSpot * 0.5f, "the camera did not go to the boss");
			Assert.Equal(vBossPos, boss.move.curPos);
			Assert.Equal(CState.E_EVENT_STATES.ESTATE_BOSS_APPEAR, CSingleton<CState>.Instance.debug_current_state);

			// Row 2 does the same on the hero at its entrance spot (looking back along -z: the spot is
			// 8 m behind the start, at +2 m).
			CPlayer.Command("wait 0.3");
			Vector3 vHeroSpot = hero.move.curPos + new Vector3(0f, 3f, 2f);
			float fHeroSpot = Vector3.Distance(camera.position, vHeroSpot);
			CPlayer.Command("wait 0.7");
			Assert.True(Vector3.Distance(camera.position, vHeroSpot) < fHeroSpot * 0.5f, "the camera did not go to the hero");
			Assert.Equal(CState.E_EVENT_STATES.ESTATE_BOSS_APPEAR, CSingleton<CState>.Instance.debug_current_state);

			// Both rows run (2.5 s): the play goes on, the hero back where it stood.
			CPlayer.Command("wait 0.5");
			Assert.Equal(CState.E_EVENT_STATES.ESTATE_PLAYING, CSingleton<CState>.Instance.debug_current_state);
			Assert.Equal(vHeroPos, hero.move.curPos);
			Assert.False(boss.die);

			CPlayerInfo player = hero.PlayerUnit;
			AttackUntilDead(boss);
			for (int i = 0; i < 100 && Engine.SceneName == CDefine.SCENENAME_GAMEPLAY; ++i)
				CPlayer.Command("wait 0.1");
			Assert.Equal(CDefine.SCENENAME_RESULT, Engine.SceneName);
			Assert.True(CSingleton<CClient>.Instance.m_Game.m_bIsSuccessStage);
			Assert.Equal(1, player.GetKillMonster()[2001]);
			CMapControl mapCtl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
			Assert.True(mapCtl.MapClearInfo[10111].IsClear);
		}, "FlowBoss");
	}
}
