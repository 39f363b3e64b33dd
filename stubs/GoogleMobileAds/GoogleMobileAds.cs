// Stand-in for the Google Mobile Ads (AdMob) Unity plugin types AdMobManager names: plain holders, no ads are shown.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public enum Gender
	{
		Unknown,
		Male,
		Female
	}

	public class AdRequest
	{
		public List<string> m_listTestDevice = new List<string>();
		public List<string> m_listKeyword = new List<string>();
		public Gender m_eGender;
		public bool m_bChildDirected;
		public Dictionary<string, string> m_dicExtra = new Dictionary<string, string>();

		public class Builder
		{
			AdRequest m_Request = new AdRequest();

			public Builder AddTestDevice(string strDevice)
			{
				m_Request.m_listTestDevice.Add(strDevice);
				return this;
			}

			public Builder AddKeyword(string strKeyword)
			{
				m_Request.m_listKeyword.Add(strKeyword);
				return this;
			}

			public Builder SetGender(Gender eGender)
			{
				m_Request.m_eGender = eGender;
				return this;
			}

			public Builder TagForChildDirectedTreatment(bool bChildDirected)
			{
				m_Request.m_bChildDirected = bChildDirected;
				return this;
			}

			public Builder AddExtra(string strKey, string strValue)
			{
				m_Request.m_dicExtra[strKey] = strValue;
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
