using System;
using System.IO;
using System.Threading.Tasks;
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
		string strFolder = Path.Combine(Path.GetTempPath(), "BattleTests_" + Guid.NewGuid().ToString("N"));
		StringWriter log = new StringWriter();
		TextWriter stdout = Console.Out;
		Console.SetOut(log);
		try
		{
			CPlayer.Start(strFolder);
			CSingleton<CClient>.Instance.Init();
			for (int i = 0; i < 60 && !CSingleton<CClient>.Instance.IsControlLoadComplete(); ++i)
				Engine.Run(0.5f);
			Assert.True(CSingleton<CClient>.Instance.IsControlLoadComplete());

			// The stage the lobby would have picked: the first shipped map.
			CSingleton<CGlobalUI>.Instance.m_nCurrentPlayerGameMapID = 10110;
			Engine.LoadScene(CDefine.SCENENAME_GAMEPLAY);
			CGamePlay gamePlay = CSingletonMono<CGamePlay>.Instance;
			Assert.NotNull(gamePlay);
			CGameMain gameMain = (CGameMain)gamePlay.Manager(CManager.EManagerID.MI_GAME_MAIN);
			// One list, one name: every manager sits at its id and shares the game main's list.
			Assert.Equal((int)CManager.EManagerID.MI_MAX, gameMain.m_pMngArray.Count);
			Assert.IsType<CUnitManager>(gamePlay.Manager(CManager.EManagerID.MI_UNIT_MANAGER));
			Assert.IsType<CAIManager>(gamePlay.Manager(CManager.EManagerID.MI_AI_MANAGER));
			Assert.IsType<CUIManager>(gamePlay.Manager(CManager.EManagerID.MI_UI_MANAGER));
			Assert.Same(gameMain.m_pMngArray, gamePlay.Manager(CManager.EManagerID.MI_UNIT_MANAGER).m_pMngArray);

			Engine.Run(2f);
			m_Output.WriteLine("loaded " + gameMain.ManagerLoadCompleteCount + "/" + gameMain.m_pMngArray.Count);
			Assert.True(gameMain.IsManagerLoadComplete());

			Engine.Run(3f);
			m_Output.WriteLine("state " + CSingleton<CState>.Instance.debug_current_state);
			Assert.Equal(CState.E_EVENT_STATES.ESTATE_PLAYING, CSingleton<CState>.Instance.debug_current_state);
			CUnitManager unitMgr = (CUnitManager)gamePlay.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
			CUnit hero = unitMgr.GetUserUnit();
			Assert.NotNull(hero);
			Assert.True(hero.UnitInfo.fHp > 0f);
			Assert.Same(CSingletonMono<CGamePlayUI>.Instance, ((CUIManager)gamePlay.Manager(CManager.EManagerID.MI_UI_MANAGER)).m_clUIInfo);

			// A goblin from the card table: the hero finds it, hits it to death, the kill is counted
			// and the unit goes away a little later.
			CUnit goblin = unitMgr.CreateMonster(0, 0, 1001, string.Empty, new Vector3(0f, 0f, 3f));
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
			Directory.Delete(strFolder, true);
		}
	}
}
