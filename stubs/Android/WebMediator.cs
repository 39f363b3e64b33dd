// Stand-in for the unity-webview plugin's WebMediator: records what the web view was asked; no page is shown.
using System.Collections.Generic;

public static class WebMediator
{
	public static List<string> m_listCall = new List<string>();
	public static string m_strUrl = string.Empty;
	public static bool m_bShown;

	public static void Install()
	{
		m_listCall.Add("Install");
	}

	public static void LoadUrl(string strUrl)
	{
		m_listCall.Add("LoadUrl(" + strUrl + ")");
		m_strUrl = strUrl;
	}

	public static void SetMargin(int iLeft, int iTop, int iRight, int iBottom)
	{
		m_listCall.Add("SetMargin(" + iLeft + ", " + iTop + ", " + iRight + ", " + iBottom + ")");
	}

	public static void Show()
	{
		m_listCall.Add("Show");
		m_bShown = true;
	}

	public static void Hide()
	{
		m_listCall.Add("Hide");
		m_bShown = false;
	}

	// A page sends no messages here.
	public static object PollMessage()
	{
		return null;
	}
}
