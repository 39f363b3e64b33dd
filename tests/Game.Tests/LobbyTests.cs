using System.IO;
using UnityEngine;
using Xunit;

// The lobby (Main scene, CMainUI) and the child screens it opens, played through the Player's commands.
public class LobbyTests
{
	private static CMainUI OpenLobby()
	{
		string strDataPath = Path.Combine(Path.GetTempPath(), "LobbyTests-" + System.Guid.NewGuid().ToString("N"));
		Engine.Reset();
		Application.persistentDataPath = strDataPath;
		Directory.CreateDirectory(strDataPath);
		Engine.SceneLoader = CSceneTable.Load;

		// The lobby is reached with the tables and the save loaded (the title screen did it).
		CSingleton<CClient>.Instance.Init();
		Engine.Run(3f);
		Assert.True(CSingleton<CClient>.Instance.IsControlLoadComplete());

		Engine.LoadScene("Main");
		Engine.Run(2f);
		return (CMainUI)CSceneTable.m_Screen;
	}

	private static void Play(string strCommand)
	{
		CPlayer.Command(strCommand);
		Engine.Run(0.2f);
	}

	// The newest object of that name, active or not.
	private static GameObject Find(string strName)
	{
		for (int i = Engine.Objects().Count - 1; i >= 0; --i)
		{
			if (Engine.Objects()[i].name == strName)
				return Engine.Objects()[i];
		}
		return null;
	}

	private static string Label(string strName)
	{
		return Find(strName).GetComponent<UILabel>().text;
	}

	[Fact]
	public void EventGoldIsGivenOnceWithItsPopup()
	{
		OpenLobby();
		CUserInfo cUserInfo = CSingleton<CClient>.Instance.eUser.eUserInfo;
		cUserInfo.bbn = false;
		int nGold = cUserInfo.nGold;

		Play("send EH_btn_ReceiveEventGold");
		Assert.Equal(nGold + 200000, cUserInfo.nGold);
		Assert.True(cUserInfo.bbn);
		Assert.NotNull(Find("popup_event_gold(Clone)"));

		// The open popup keeps a second press from paying again.
		Play("send EH_btn_ReceiveEventGold");
		Assert.Equal(nGold + 200000, cUserInfo.nGold);
	}

	[Fact]
	public void GachaTabUpgradesAnItemForGold()
	{
		OpenLobby();
		CUserInfo cUserInfo = CSingleton<CClient>.Instance.eUser.eUserInfo;
		cUserInfo.nCharacterNo = 0;
		cUserInfo.nGold = 100000;
		byte byLevel = cUserInfo.GetUpgradeLevel(101);

		Play("send EH_btn_GoShopGacha");
		Assert.Equal("Lv." + (byLevel + 1), Label("gacha_Lv101"));

		Play("click Btt_shop_gacha101");
		Play("click Btt_shop_buy_item_upgrade");
		Assert.Equal(byLevel + 1, cUserInfo.GetUpgradeLevel(101));
		Assert.True(cUserInfo.nGold < 100000);
		Assert.Equal("Lv." + (byLevel + 2), Label("gacha_Lv101"));
	}

	[Fact]
	public void ShopTabsSwitchBetweenGoldAndRingRows()
	{
		CMainUI cMain = OpenLobby();

		Play("send EH_btn_GoShopGold");
		Assert.NotNull(cMain.GetChildUI(CChildUI.EChildID.shopGold));
		Assert.Equal("+500\n보너스 추가", Label("bonus302"));

		// The ring tab takes the shared shop frame over and the gold tab goes.
		Play("click Btt_shop_main_ring");
		Assert.Null(cMain.GetChildUI(CChildUI.EChildID.shopGold));
		Assert.NotNull(cMain.GetChildUI(CChildUI.EChildID.shopRing));
		Assert.NotNull(Find("shop_ring_element(Clone)501"));
	}

	[Fact]
	public void OptionsTurnTheMusicOff()
	{
		CMainUI cMain = OpenLobby();
		COptionControl cOption = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);

		cMain.AddChildUI(CChildUI.EChildID.option);
		Engine.Run(0.2f);
		Play("click BGM_Checkbox02");
		Assert.Equal(COptionControl.E_SOUND.SOUND_OFF, cOption.Sound);

		Play("click BGM_Checkbox01");
		Assert.Equal(COptionControl.E_SOUND.SOUND_ON, cOption.Sound);
	}

	[Fact]
	public void MissionMarkOpensOnTheNormalRelics()
	{
		CMainUI cMain = OpenLobby();

		cMain.AddChildUI(CChildUI.EChildID.missionMark);
		Engine.Run(0.2f);
		Assert.True(Find("seleted_tab_normal").activeSelf);

		Play("click Btt_relic_hard");
		Assert.False(Find("seleted_tab_normal").activeSelf);
		Assert.True(Find("seleted_tab_hard").activeSelf);
	}
}
