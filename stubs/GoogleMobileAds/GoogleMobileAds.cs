// Stand-in for the Google Mobile Ads (AdMob) Unity plugin types AdMobManager names: plain holders, no ads are shown.
using System;

namespace GoogleMobileAds.Api
{
	public enum Gender
	{
		Unknown
	}

	public class AdRequest
	{
		public class Builder
		{
			AdRequest m_Request = new AdRequest();

			public Builder AddTestDevice(string strDevice)
			{
				return this;
			}

			public Builder AddKeyword(string strKeyword)
			{
				return this;
			}

			public Builder SetGender(Gender eGender)
			{
				return this;
			}

			public Builder TagForChildDirectedTreatment(bool bChildDirected)
			{
				return this;
			}

			public Builder AddExtra(string strKey, string strValue)
			{
				return this;
			}

			public AdRequest Build()
			{
				return m_Request;
			}
		}
	}

	public class BannerView
	{
	}

	public class InterstitialAd
	{
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
	}
}
