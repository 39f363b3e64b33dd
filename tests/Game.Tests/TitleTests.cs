using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using UnityEngine;
using Xunit;
using static PlayerSteps;

// The start and title jobs, typed into the Player as a new user types them (terms, guest login,
// nickname, play), the nickname checks and the quit popup; the refused save of another device.
public class TitleTests
{
	// The version file's server: a free port of this machine, where no server answers. CDefine reads GAME_SERVER_URL
	// once, so it is set when the test assembly loads, before any test touches CDefine.
	private static string s_strServerUrl;

	[ModuleInitializer]
	internal static void SetServerUrl()
	{
		TcpListener tcp = new TcpListener(IPAddress.Loopback, 0);
		tcp.Start();
		s_strServerUrl = "http://127.0.0.1:" + ((IPEndPoint)tcp.LocalEndpoint).Port + "/";
		tcp.Stop();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", s_strServerUrl);
	}

	// From a fresh start to the nickname popup of the title: terms ticked and accepted, then guest login.
	private static void ToTitle(string strFolder)
	{
		PlayerSteps.Restart(strFolder);
		Commands("wait 5");
		string strShow = Show();
		Assert.Contains("scene: Patch", strShow);
		Assert.True(IsActive("term_Panel"));
		Commands("click terms_Checkbox", "click users_Checkbox", "send EH_btn_AccountOK");
		Assert.False(IsActive("term_Panel"));
		Commands("send EH_btn_Login_Guest");
		strShow = Show();
		Assert.Contains("label: txt_popup_set_ok_no_contents = " + Text(10006030), strShow);
		Commands("click Btt_popup_set_ok_no_ok", "wait 3");
		Assert.Equal("Title", Engine.SceneName);
		Assert.True(IsActive("popup_nickname_Panel(Clone)"));
	}

	[Fact]
	public void NewUserNamesTheHunterAndPlaysAndTheNextRunKeepsTheName()
	{
		string strFolder = NewFolder("TitleTests");
		ToTitle(strFolder);
		Commands("type UILabelNick Hunter", "click Btt_nickname_ok");
		string strShow = Show();
		Assert.Contains("popup: popup_set_ok_no(Clone)", strShow);
		Assert.Contains("label: txt_popup_set_ok_no_contents = (Hunter) " + Text(10006027), strShow);
		Commands("click Btt_popup_set_ok_no_ok", "wait 1");
		Assert.Equal("Hunter", User.sName);
		// A new player's title shows Play only: update and the difficulties stay hidden.
		foreach (string strButton in new[] { "Btt_Update", "Btt_play", "Btt_normal", "Btt_hard", "Btt_hell" })
			Assert.Equal(strButton == "Btt_play", IsActive(strButton));

		Commands("send EH_btn_Login Btt_play", "wait 10");
		Assert.Equal("Main", Engine.SceneName);
		Assert.IsType<CMainUI>(CSceneTable.m_Screen);
		Assert.Equal(5, User.liCharacter.Count);

		// The next run: terms and nickname are remembered, the title offers Play at once.
		PlayerSteps.Restart(strFolder);
		Commands("wait 5");
		Assert.False(IsActive("term_Panel"));
		Commands("wait 3");
		Assert.Equal("Title", Engine.SceneName);
		Assert.Equal("Hunter", User.sName);
		Assert.False(IsActive("popup_nickname_Panel(Clone)"));
		Assert.True(IsActive("Btt_play"));
	}

	[Theory]
	[InlineData("", 10000154)]
	[InlineData("admin", 10000158)]
	public void EmptyOrForbiddenNicknameIsRefusedWithItsPopup(string strName, int iText)
	{
		ToTitle(NewFolder("TitleTests"));
		Commands("type UILabelNick " + strName, "click Btt_nickname_ok");
		string strShow = Show();
		Assert.Contains("popup: popup_set_ok(Clone)", strShow);
		Assert.Contains("label: txt_popup_set_ok_contents = " + Text(iText), strShow);
		Assert.False(User.bFlagRename);

		// OK on the error opens the nickname popup again.
		Commands("click Btt_popup_set_ok");
		Assert.True(IsActive("popup_nickname_Panel(Clone)"));
	}

	[Fact]
	public void EscapeOpensTheQuitPopupWhoseOkEndsTheGameOnTitleAndPatch()
	{
		ToTitle(NewFolder("TitleTests"));
		Commands("key Escape");
		string strShow = Show();
		Assert.Contains("popup: popup_quit_Panel(Clone)0", strShow);

		// Escape again (or cancel) closes it.
		Commands("key Escape", "wait 0.1");
		Assert.False(IsActive("popup_quit_Panel(Clone)0"));

		// OK ends the game: the Player stops, on the title (the popup's widgets carry its number) and on the patch screen.
		Commands("key Escape");
		Assert.False(CPlayer.Command("click Btt_quit_ok0"));
		Assert.False(CPlayer.Command("wait 1"));
		PlayerSteps.Restart(NewFolder("TitleTests"));
		Commands("wait 5", "key Escape");
		Assert.False(CPlayer.Command("click Btt_quit_ok"));
	}

	// J2: a save whose UserID is another device's id, or not written under the game's UserID key, is refused when it
	// loads; the refusal's OK ends the game, and the save stays as it was.
	[Theory]
	[InlineData("another-device", "UserID")]
	[InlineData(null, "another key")]
	public void SaveOfAnotherDeviceIsRefusedAndItsOkEndsTheGame(string strDevice, string strKey)
	{
		string strFolder = NewFolder("TitleTests");
		ToTitle(strFolder);
		string strFile = Path.Combine(strFolder, "link0.lkt");
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(Encoding.UTF8.GetString(CEncryptor.DecryptFileToByte(strFile, "SAVE_ENCRYPTION_KEYlink0.lkt")));
		((XmlElement)doc.SelectSingleNode("//*[@UserID]")).SetAttribute("UserID", CEncryptor.EncryptStringToString(strDevice ?? SystemInfo.deviceUniqueIdentifier, strKey));
		CEncryptor.EncryptByteToFile(Encoding.UTF8.GetBytes(doc.OuterXml), strFile, "SAVE_ENCRYPTION_KEYlink0.lkt");
		byte[] aSave = File.ReadAllBytes(strFile);

		PlayerSteps.Restart(strFolder);
		Commands("wait 8");
		string strShow = Show();
		Assert.Contains("label: txt_popup_set_ok_contents = " + Text(10000285), strShow);
		Assert.False(CPlayer.Command("click Btt_popup_set_ok"));
		Assert.Equal(aSave, File.ReadAllBytes(strFile));
	}
}
