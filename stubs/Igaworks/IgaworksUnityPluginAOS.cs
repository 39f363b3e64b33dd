// Stand-in for the Igaworks Android Unity plugin (analytics Adbrix, offerwall Adpopcorn, coupons): every call is
// recorded in m_listCall; no offerwall or coupon dialog opens, so no callback delegate is ever called.
using System.Collections.Generic;

public static class IgaworksUnityPluginAOS
{
	public delegate void onGetRewardInfo(string strRewardName, string strRewardCurrency, string strRewardAmount, string strCampaignKey, string strRewardKey);
	public delegate void onDidGiveRewardItemRequestResult(bool bSuccess, string strRewardKey);
	public delegate void onClosedOfferwallPage();
	public delegate void onSendCouponSucceed(string strRewardAmount);

	public static onGetRewardInfo OnGetRewardInfo;
	public static onDidGiveRewardItemRequestResult OnDidGiveRewardItemRequestResult;
	public static onClosedOfferwallPage OnClosedOfferwallPage;
	public static onSendCouponSucceed OnSendCouponSucceed;

	public static List<string> m_listCall = new List<string>();

	/// <summary>
	/// Each call is stored with its arguments joined by commas. For example, retention("a", "b") is
	/// stored as "Adbrix.retention(a, b)", and InitPlugin() is stored as "InitPlugin()". The two
	/// retention overloads are told apart only by how many arguments they show.
	/// </summary>
	static void Record(string strCall, params object[] arrArg)
	{
		m_listCall.Add(strCall + "(" + string.Join(", ", arrArg) + ")");
	}

	public static void InitPlugin()
	{
		Record("InitPlugin");
	}

	public static class Common
	{
		public static void startApplication()
		{
			Record("Common.startApplication");
		}

		public static void startSession()
		{
			Record("Common.startSession");
		}

		public static void endSession()
		{
			Record("Common.endSession");
		}

		public static void setUserId(string strUserID)
		{
			Record("Common.setUserId", strUserID);
		}

		public static void setClientRewardEventListener()
		{
			Record("Common.setClientRewardEventListener");
		}

		public static void getClientPendingRewardItems()
		{
			Record("Common.getClientPendingRewardItems");
		}

		public static void didGiveRewardItem(string strCampaignKey, string strRewardKey)
		{
			// Only recorded, so OnDidGiveRewardItemRequestResult never reports whether the reward
			// was confirmed.
			Record("Common.didGiveRewardItem", strCampaignKey, strRewardKey);
		}
	}

	public static class Adbrix
	{
		public static void firstTimeExperience(string strName)
		{
			Record("Adbrix.firstTimeExperience", strName);
		}

		public static void retention(string strName)
		{
			Record("Adbrix.retention", strName);
		}

		public static void retention(string strName, string strParam)
		{
			Record("Adbrix.retention", strName, strParam);
		}

		public static void buy(string strProductID)
		{
			Record("Adbrix.buy", strProductID);
		}
	}

	public static class Adpopcorn
	{
		public static void openOfferwall()
		{
			Record("Adpopcorn.openOfferwall");
		}

		public static void setAdpopcornOfferwallEventListener()
		{
			Record("Adpopcorn.setAdpopcornOfferwallEventListener");
		}

		public static void setSensorLandscapeEnable(bool bEnable)
		{
			Record("Adpopcorn.setSensorLandscapeEnable", bEnable);
		}
	}

	public static class Coupon
	{
		public static void showCouponDialog(bool bShow)
		{
			Record("Coupon.showCouponDialog", bShow);
		}
	}
}
