// Stand-in for the Igaworks iOS Unity plugin (a MonoBehaviour reached through CSingletonMono): every call is recorded
// in m_listCall; nothing is shown, so no native callback arrives.
using System.Collections.Generic;
using UnityEngine;

public class IgaworksADPluginIOS : MonoBehaviour
{
	public static List<string> m_listCall = new List<string>();

	static void Record(string strCall, params object[] arrArg)
	{
		m_listCall.Add(strCall + "(" + string.Join(", ", arrArg) + ")");
	}

	public void AdbrixFirstTimeExperience(string strName)
	{
		Record("AdbrixFirstTimeExperience", strName);
	}

	public void AdbrixRetention(string strName)
	{
		Record("AdbrixRetention", strName);
	}

	public void AdbrixRetentionWithParam(string strName, string strParam)
	{
		Record("AdbrixRetentionWithParam", strName, strParam);
	}

	public void AdbrixBuy(string strProductID)
	{
		Record("AdbrixBuy", strProductID);
	}

	public void AdPopcornOpenOfferWallWithViewController(bool bAnimated, string strUserID)
	{
		Record("AdPopcornOpenOfferWallWithViewController", bAnimated, strUserID);
	}

	public void DAInterstitialAdPresentFromViewController()
	{
		Record("DAInterstitialAdPresentFromViewController");
	}

	public void DAPopupAdPresentFromViewController()
	{
		Record("DAPopupAdPresentFromViewController");
	}

	public void DidGiveRewardItemWithRewardKey(string strRewardKey)
	{
		Record("DidGiveRewardItemWithRewardKey", strRewardKey);
	}
}
