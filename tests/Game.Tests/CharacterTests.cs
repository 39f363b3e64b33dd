using System;
using System.IO;
using System.Xml;
using UnityEngine;
using Xunit;
using static PlayerSteps;

// The character screen (CCharacterUI, scene Character) and the tutorial steps (CTutorialControl), played
// through the Player as a user does.
public class CharacterTests : IDisposable
{
	// Each test's save folder (xunit makes the class anew for each test), removed when the test ends.
	private readonly string m_strFolder = NewFolder("CharacterTests");

	public void Dispose()
	{
		if (Directory.Exists(m_strFolder))
			Directory.Delete(m_strFolder, true);
	}

	// The lobby (with the event's gold when asked for), then the character screen.
	private static void EnterCharacterScreen(string strFolder, bool bEventGold)
	{
		EnterLobby(strFolder);
		if (bEventGold)
		{
			CPlayer.Command("click Btt_event_gold");
			CPlayer.Command("click Btt_popup_event_gold");
		}
		CPlayer.Command("scene Character");
		CPlayer.Command("wait 3");
	}

	// A browse button's click, and the time the slide takes.
	private static void Browse(string strButton)
	{
		CPlayer.Command("click " + strButton);
		CPlayer.Command("wait 1");
	}

	[Fact]
	public void NextHeroIsBoughtWithGoldSavedAndSelected()
	{
		EnterLobby(m_strFolder);
		CPlayer.Command("click Btt_event_gold");
		CPlayer.Command("click Btt_popup_event_gold");
		int nGold = User.nGold;

		CPlayer.Command("scene Character");
		CPlayer.Command("wait 3");
		Assert.Equal("Swordsman", Label("txt_character"));
		// Archer (owned), then Gunner, sold for 30,000 gold.
		Browse("Btt_next");
		Browse("Btt_next");
		Assert.Equal("Gunner", Label("txt_character"));
		Assert.Equal("30,000", Label("label_gold"));
		Assert.False(IsActive("Btt_select"));
		Assert.False(User.CheckCharacter(2));

		CPlayer.Command("click Btt_gold");
		Assert.Equal(PlayerSteps.Text(10000139), Label("txt_popup_set_ok_no_contents"));
		CPlayer.Command("click Btt_popup_set_ok_no_ok");
		Assert.Equal(nGold - 30000, User.nGold);
		Assert.True(User.CheckCharacter(2));
		Assert.Equal(2, User.nCharacterNo);
		XmlDocument save = Save(m_strFolder);
		Assert.Equal((nGold - 30000).ToString(), save.SelectSingleNode("//mainValue/@iGold").Value);
		Assert.Equal("1", save.SelectSingleNode("//characterValue[@iCharacterIndex='2']/@bSelected").Value);

		// The popup's OK goes back to the lobby with the new hero.
		CPlayer.Command("click Btt_popup_set_ok");
		CPlayer.Command("wait 2");
		Assert.Equal(CDefine.SCENENAME_MAIN, Engine.SceneName);
	}

	// The screen's buttons. A skin bought with gold after its question, then another hero chosen: both kept
	// after a restart.
	[Fact]
	public void SkinIsBoughtWithGoldAndTheChosenHeroIsKept()
	{
		EnterCharacterScreen(m_strFolder, true);
		int nGold = User.nGold;
		CPlayer.Command("click Btt_skin2");
		Assert.Equal("10,000", Label("label_gold"));
		Assert.Equal("￦2,200", Label("cash"));
		CPlayer.Command("click Btt_gold");
		Assert.Equal(PlayerSteps.Text(10000139), Label("txt_popup_set_ok_no_contents"));
		CPlayer.Command("click Btt_popup_set_ok_no_ok");
		Assert.Equal(nGold - 10000, User.nGold);
		Assert.True(User.ExistPurchaseSkinIndex(801));
		CPlayer.Command("click Btt_popup_set_ok");
		CPlayer.Command("wait 2");
		Assert.Equal(CDefine.SCENENAME_MAIN, Engine.SceneName);

		// The Swordsman wears the skin; back on the screen the Archer is chosen instead.
		Assert.Equal(1, User.GetCharacter(0).btClassId);
		CPlayer.Command("scene Character");
		CPlayer.Command("wait 3");
		Browse("Btt_next");
		Assert.Equal("Archer", Label("txt_character"));
		CPlayer.Command("click Btt_select");
		CPlayer.Command("wait 2");
		Assert.Equal(CDefine.SCENENAME_MAIN, Engine.SceneName);

		EnterLobby(m_strFolder);
		Assert.Equal(1, User.nCharacterNo);
		Assert.True(User.ExistPurchaseSkinIndex(801));
		Assert.Equal(nGold - 10000, User.nGold);
	}

	// Without the gold the gold button is off and a click on it buys nothing; a money buy answers unpaid.
	[Fact]
	public void BuysWithoutThePriceAreRefused()
	{
		EnterCharacterScreen(m_strFolder, false);
		int nGold = User.nGold;
		Browse("Btt_next");
		Browse("Btt_next");
		Assert.Equal("Gunner", Label("txt_character"));
		Assert.True(IsActive("label_nogold"));
		CPlayer.Command("click Btt_gold");
		Assert.False(IsActive("popup_set_ok_no(Clone)"));
		Assert.False(User.CheckCharacter(2));

		Browse("Btt_prev");
		Browse("Btt_prev");
		CPlayer.Command("click Btt_skin2");
		CPlayer.Command("click Btt_buy");
		CPlayer.Command("wait 1");
		Assert.Equal(PlayerSteps.Text(10006029), Label("txt_popup_set_ok_contents"));
		Assert.False(User.ExistPurchaseSkinIndex(801));
		Assert.Equal(nGold, User.nGold);
	}

	[Fact]
	public void FirstLobbyVisitShowsTheTutorialOnceItIsDone()
	{
		EnterLobby(m_strFolder);
		Assert.True(IsActive("tutorial_start(Clone)"));
		ClearTutorial();
		Assert.False(IsActive("tutorial_start(Clone)"));
		Assert.Contains(1, User.listTutorial);
		Assert.NotNull(Save(m_strFolder).SelectSingleNode("//listTutorial/clear[@iIndex='1']"));

		// The next run reads the step from the save and does not show it again.
		EnterLobby(m_strFolder);
		CPlayer.Command("wait 1");
		Assert.Contains(1, User.listTutorial);
		Assert.False(IsActive("tutorial_start(Clone)"));
	}
}
