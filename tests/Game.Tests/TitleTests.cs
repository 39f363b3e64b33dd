using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using Xunit;
using static PlayerSteps;

// Issue 7: the start and title jobs, typed into the Player as a new user types them (terms, guest login,
// nickname, play), the nickname checks, the update button and the quit popup.
public class TitleTests
{
	// The version file's server: a listener on a free port of this machine. CDefine reads GAME_SERVER_URL once,
	// so it is set when the test assembly loads, before any test touches CDefine.
	private static string s_strServerUrl;
	private static HttpListener s_Listener;
	private static string s_strServerVersion = "1.0.0";

	[ModuleInitializer]
	internal static void SetServerUrl()
	{
		TcpListener tcp = new TcpListener(IPAddress.Loopback, 0);
		tcp.Start();
		s_strServerUrl = "http://127.0.0.1:" + ((IPEndPoint)tcp.LocalEndpoint).Port + "/";
		tcp.Stop();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", s_strServerUrl);
	}

	private static void ServeVersion(string strVersion)
	{
		s_strServerVersion = strVersion;
		if (s_Listener != null)
			return;
		s_Listener = new HttpListener();
		s_Listener.Prefixes.Add(s_strServerUrl);
		s_Listener.Start();
		new System.Threading.Thread(() =>
		{
			while (true)
			{
				HttpListenerContext context = s_Listener.GetContext();
				byte[] aBytes = Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath == "/version.pay.html" ? s_strServerVersion : string.Empty);
				context.Response.StatusCode = aBytes.Length > 0 ? 200 : 404;
				context.Response.OutputStream.Write(aBytes, 0, aBytes.Length);
				context.Response.Close();
			}
		}) { IsBackground = true }.Start();
	}

	private static string NewFolder()
	{
		return Path.Combine(Path.GetTempPath(), "TitleTests-" + Guid.NewGuid().ToString("N"));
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
		string strFolder = NewFolder();
		ToTitle(strFolder);
		Commands("type UILabelNick Hunter", "click Btt_nickname_ok");
		string strShow = Show();
		Assert.Contains("popup: popup_set_ok_no(Clone)", strShow);
		Assert.Contains("label: txt_popup_set_ok_no_contents = (Hunter) " + Text(10006027), strShow);
		Commands("click Btt_popup_set_ok_no_ok", "wait 1");
		Assert.Equal("Hunter", CSingleton<CClient>.Instance.eUser.eUserInfo.sName);
		Assert.True(IsActive("Btt_play"));

		Commands("send EH_btn_Login Btt_play", "wait 10");
		Assert.Equal("Main", Engine.SceneName);
		Assert.IsType<CMainUI>(CSceneTable.m_Screen);
		Assert.Equal(5, CSingleton<CClient>.Instance.eUser.eUserInfo.liCharacter.Count);

		// The next run: terms and nickname are remembered, the title offers Play at once.
		PlayerSteps.Restart(strFolder);
		Commands("wait 5");
		Assert.False(IsActive("term_Panel"));
		Commands("wait 3");
		Assert.Equal("Title", Engine.SceneName);
		Assert.Equal("Hunter", CSingleton<CClient>.Instance.eUser.eUserInfo.sName);
		Assert.False(IsActive("popup_nickname_Panel(Clone)"));
		Assert.True(IsActive("Btt_play"));
	}

	[Theory]
	[InlineData("", 10000154)]
	[InlineData("admin", 10000158)]
	public void EmptyOrForbiddenNicknameIsRefusedWithItsPopup(string strName, int iText)
	{
		ToTitle(NewFolder());
		Commands("type UILabelNick " + strName, "click Btt_nickname_ok");
		string strShow = Show();
		Assert.Contains("popup: popup_set_ok(Clone)", strShow);
		Assert.Contains("label: txt_popup_set_ok_contents = " + Text(iText), strShow);
		Assert.False(CSingleton<CClient>.Instance.eUser.eUserInfo.bFlagRename);

		// OK on the error opens the nickname popup again.
		Commands("click Btt_popup_set_ok");
		Assert.True(IsActive("popup_nickname_Panel(Clone)"));
	}

	[Theory]
	[InlineData("1.0.1", true)]
	[InlineData("1.0.0", false)]
	public void UpdateButtonShowsWhenTheServerHasANewerVersion(string strServerVersion, bool bActive)
	{
		ServeVersion(strServerVersion);
		PlayerSteps.Restart(NewFolder());
		// The phone's version reply (the device-check step of the patch screen, which its state machine skips).
		AndroidManager.Instance.requestCheckVersion();
		Commands("wait 5", "click terms_Checkbox", "click users_Checkbox", "send EH_btn_AccountOK", "wait 3");
		Assert.Equal("Title", Engine.SceneName);
		Assert.Equal(bActive, IsActive("Btt_Update"));
	}

	[Fact]
	public void EscapeOnTitleOpensTheQuitPopup()
	{
		ToTitle(NewFolder());
		Commands("key Escape");
		string strShow = Show();
		Assert.Contains("popup: popup_quit_Panel(Clone)0", strShow);

		// Escape again (or cancel) closes it.
		Commands("key Escape", "wait 0.1");
		Assert.False(IsActive("popup_quit_Panel(Clone)0"));
	}
}
