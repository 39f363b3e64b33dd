using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using static PlayerSteps;

// Outside services through the Player: billing behind the store's checks (CUI.BuySuccess gives the product bought and
// saves it; the store stand-in answers unpaid), the rewarded video, the Play Games cloud slots and the Android side.
public class ServiceTests
{
	// A start of the game on this save folder, with the client singletons made anew; the title loads tables and save.
	private static void Start(string strFolder)
	{
		PlayerSteps.Restart(strFolder);
		PlayerSteps.ToTitle();
	}

	// Behind the store's checks: each kind of product the shop sells is given and kept in the save.
	[Theory]
	[InlineData(301)] // paid gold
	[InlineData(501)] // the free pass: no ads, double gold and exp, every character of the shop
	[InlineData(502)] // no ads
	[InlineData(503)] // double exp
	[InlineData(504)] // double gold
	[InlineData(702)] // a character
	[InlineData(801)] // a skin
	public void BuySuccessGivesEachProductKindAndSavesIt(int iIndex)
	{
		string strFolder = NewFolder("ServiceTests");
		Start(strFolder);
		int nPaidGold = User.nPaidGold;
		CShopControl cShop = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
		stShopPrice cPrice = iIndex < 500 ? cShop.GetShopGold(iIndex) : cShop.GetShopEtc(iIndex);
		Assert.Equal(iIndex, cPrice.Index);
		((CUI)CSceneTable.m_Screen).BuySuccess(cPrice);

		Start(strFolder);
		CUserInfo user = User;
		switch (iIndex)
		{
			case 301:
				Assert.Equal(nPaidGold + 1000, user.nPaidGold);
				break;
			case 501:
				Assert.True(user.bFlagAdmob && user.bGoldUp && user.bExpUp && user.bFlagSpecial);
				Assert.True(user.CheckCharacter(1) && user.CheckCharacter(2));
				break;
			case 502:
				Assert.True(user.bFlagAdmob);
				Assert.False(user.bGoldUp || user.bExpUp);
				break;
			case 503:
				Assert.True(user.bExpUp);
				Assert.False(user.bGoldUp);
				break;
			case 504:
				Assert.True(user.bGoldUp);
				Assert.False(user.bExpUp);
				break;
			case 702:
				Assert.True(user.CheckCharacter(2));
				Assert.False(user.CheckCharacter(1));
				break;
			case 801:
				Assert.True(user.ExistPurchaseSkinIndex(801));
				break;
		}
	}

	[Fact]
	public void GoldShopCashItemReachesBillingAndComesBackUnpaid()
	{
		EnterLobby(NewFolder("ServiceTests"));
		int nPaidGold = User.nPaidGold;
		CShopControl cShop = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
		int nCalls = AndroidJavaObject.m_listCall.Count;

		// The store lists the pouch (its answer to InitBilling): its title, display price and currency show on the row.
		BillingManager.Instance.gameObject.SendMessage("InitializeCallback", "{\"productId\":\"gold_301\",\"title\":\"1,000 Gold (Hunter)\",\"price\":\"$0.99\",\"description\":\"A pouch\",\"price_currency_code\":\"USD\"}|");
		Play("click Btt_shop");
		Play("click Btt_shop_main_gold");
		Assert.Equal("1,000 Gold", Label("num301"));
		Assert.Equal("$0.99", Label("cash301"));
		Assert.Equal("USD", Label("USD301"));
		Play("click Btt_shop_cash301");
		AndroidJavaObject.stCall call = AndroidJavaObject.m_listCall.FindLast((AndroidJavaObject.stCall c) => c.m_strMethod == "doPurchase");
		Assert.True(AndroidJavaObject.m_listCall.LastIndexOf(call) >= nCalls);
		Assert.Equal(301, (int)call.m_arrArg[0]);
		Assert.Equal(cShop.GetShopGold(301).codeAndroid, (string)call.m_arrArg[1]);

		// The store answers unpaid: the wait closes, the failure shows on the lobby, and no gold is given.
		Assert.Null(Find("popup_set_empty(Clone)"));
		Assert.Equal(Text(10006029), Label("txt_popup_set_ok_contents"));
		Assert.True(Find("popup_set_ok(Clone)").activeInHierarchy);
		Assert.Equal(nPaidGold, User.nPaidGold);
	}

	// The lobby's Google menu signs the local guest in; the cloud view (its button's message) saves slot 0 (with the
	// event's gold), and a new client on a save changed since (gold spent on an upgrade) loads it back.
	[Fact]
	public void CloudSaveThenCloudLoadInANewClientBringsTheSaveBack()
	{
		string strFolder = NewFolder("ServiceTests");
		EnterLobby(strFolder);
		Play("click Btt_event_gold");
		Play("click Btt_popup_event_gold");
		int nGold = User.nGold;
		Play("click Btt_show_googleplay_menu");
		Assert.True(Social.localUser.authenticated);
		Assert.True(Find("demong_googleplay_set(Clone)").activeInHierarchy);

		Play("send EH_btn_Cloud Btt_cloud");
		Assert.True(Find("demong_cloud_set(Clone)").activeInHierarchy);
		Play("click Btt_cloud_save");
		Play("click Btt_popup_set_ok_no_ok");
		Assert.Equal(Text(10000283), Label("txt_popup_set_ok_contents"));
		Assert.True(File.Exists(Path.Combine(strFolder, "cloud", "slot0")));

		// The gold is spent (the shop's weapon upgrade) and saved on the phone; a new client starts with the spent save.
		Play("click Btt_popup_set_ok");
		Play("click Btt_shop");
		Play("click Btt_shop_gacha101");
		Play("click Btt_shop_buy_item_upgrade");
		Play("wait 2");
		int nSpent = User.nGold;
		Assert.True(nSpent < nGold);
		((GooglePlayGames.PlayGamesPlatform)Social.Active).SignOut();
		EnterLobby(strFolder);
		Assert.Equal(nSpent, User.nGold);
		Play("click Btt_show_googleplay_menu");
		Assert.True(Social.localUser.authenticated);
		Play("send EH_btn_Cloud Btt_cloud");
		Play("click Btt_cloud_load");
		Play("click Btt_popup_set_ok_no_ok");
		Assert.Equal(nGold, User.nGold);
		Assert.Equal(Text(10000284), Label("txt_popup_set_ok_contents"));
		Play("click Btt_popup_set_ok");
		Play("wait 1");
		Assert.Equal("Title", Engine.SceneName);
		Start(strFolder);
		Assert.Equal(nGold, User.nGold);
		((GooglePlayGames.PlayGamesPlatform)Social.Active).SignOut();
	}

	// A stage won from the lobby's first mission; the result screen's ad button plays the rewarded video (the stand-in's
	// blank 8 s) and pays 300 + level x 100 gold with its popup, and saves it.
	[Fact]
	public void RewardedVideoOnTheResultGivesItsGold()
	{
		string strFolder = NewFolder("ServiceTests");
		Restart(strFolder);
		ToStage();
		CUserInfo user = User;
		WinStage();

		// The result offers the ad to the new player (its time has come and the title set the player's ad flag).
		Assert.False(Find("Btt_movie_ad").activeInHierarchy);
		Play("wait 6");
		Assert.True(Find("Btt_movie_ad").activeInHierarchy);
		int nGold = user.nGold;
		int nAdGold = 300 + user.mainHero.GetLevel() * 100;
		Assert.Equal("+" + nAdGold.ToString("#,0"), Label("Label_movie_ad_gold"));
		Play("click Btt_movie_ad");
		Assert.Equal(nGold + nAdGold, user.nGold);
		Assert.False(Find("Btt_movie_ad").activeInHierarchy);
		Assert.True(Find("popup_Adpop(Clone)adpop").activeInHierarchy);
		Assert.StartsWith(nAdGold.ToString("#,0") + " ", Label("Gold_numadpop"));
		Assert.False(user.m_bAdTimerFisrt);
		Start(strFolder);
		Assert.Equal(nGold + nAdGold, User.nGold);
	}

	// The start scene's push bridge asks the phone for a push registration, naming itself and its two answers (with no
	// push service here the phone answers with the error), and the game goes on to the title.
	[Fact]
	public void PushRegistrationReachesTheAndroidSide()
	{
		AndroidJavaObject.m_listCall.Clear();
		Start(NewFolder("ServiceTests"));
		AndroidJavaObject.stCall call = AndroidJavaObject.m_listCall.Find(c => c.m_strMethod == "requestPushService");
		Assert.Equal("com.calmetro.common.GCMHandler", call.m_strClass);
		Assert.Equal(new object[] { "GCMManager", "RegistrationSucceed", "RegistrationError" }, call.m_arrArg[3..]);
		Assert.NotNull(GameObject.Find("GCMManager"));
		Assert.Equal("Title", Engine.SceneName);
	}
}
