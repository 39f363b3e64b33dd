// Stand-in for UnityEngine.AndroidJavaObject / AndroidJavaClass, the bridge to the game's Java side.
// Every call is recorded in m_listCall and printed, one line a call, to the Player's output. Requests a phone
// answers through UnitySendMessage are answered the same way, at once, by SendMessage to the named GameObject (table
// in Answer); other requests are only recorded and printed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public struct stCall
		{
			public string m_strClass;
			public string m_strMethod;
			public object[] m_arrArg;
		}

		public static List<stCall> m_listCall = new List<stCall>();

		protected string m_strClassName;

		protected AndroidJavaObject(string strClassName)
		{
			m_strClassName = strClassName;
		}

		public T GetStatic<T>(string strField)
		{
			Record("GetStatic:" + strField, new object[0]);
			if (strField == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
			{
				return (T)(object)new AndroidJavaObject(m_strClassName + ".currentActivity");
			}
			return default(T);
		}

		public void Call(string strMethod, params object[] arrArg)
		{
			Record(strMethod, arrArg);
			Answer(strMethod, arrArg);
		}

		public void CallStatic(string strMethod, params object[] arrArg)
		{
			Record(strMethod, arrArg);
			Answer(strMethod, arrArg);
		}

		void Record(string strMethod, object[] arrArg)
		{
			stCall call = new stCall();
			call.m_strClass = m_strClassName;
			call.m_strMethod = strMethod;
			call.m_arrArg = arrArg;
			m_listCall.Add(call);
			Debug.Log("Android: " + m_strClassName + "." + strMethod + "(" + string.Join(", ", arrArg) + ")");
		}

		// What a phone with the network on, Korean as its language, no forbidden app, no reachable store,
		// licence or push service, and not the publisher's signature answers.
		static void Answer(string strMethod, object[] arrArg)
		{
			switch (strMethod)
			{
			case "requestDefaultLanguage":
				Reply("AndroidManager", "onDefaultLanguage", "ko");
				break;
			case "requestCheckNetworkState":
				Reply("AndroidManager", "onCheckNetworkState" + arrArg[0], "TYPE_WIFI");
				break;
			case "requestCheckVersion":
				Reply("AndroidManager", "onCheckVersion", "com.calmetro.demonghunter.pay|1.0.0|0|" + (Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8000"));
				break;
			case "requestCheckSign":
				Reply("AndroidManager", "onCheckSign", "unsigned");
				break;
			case "requestCheckLVL":
				Reply("AndroidManager", "onCheckLVL", "dontAllow");
				break;
			case "requestCheckLicenseNaver":
				Reply("AndroidManager", "onCheckLicenseNaver", "default");
				break;
			case "requestCheckApp":
				Reply("AndroidManager", "onCheckApp", string.Empty);
				break;
			case "InitBilling":
				Reply("BillingManager", "InitializeCallback", string.Empty);
				break;
			case "doPurchase":
				Reply("BillingManager", "PurchaseCallback_Google", "failed");
				break;
			case "doCheckPurchase":
				Reply("BillingManager", "PurchaseCallback_Google", "empty");
				break;
			case "requestCheckVerify_Naver":
				Reply("BillingManager", "PurchaseCallback_Naver", "failed");
				break;
			case "requestPushService":
				Reply((string)arrArg[3], (string)arrArg[5], "SERVICE_NOT_AVAILABLE");
				break;
			}
		}

		static void Reply(string strObject, string strMethod, string strArg)
		{
			GameObject go = GameObject.Find(strObject);
			if (go != null)
			{
				go.SendMessage(strMethod, strArg);
			}
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string strClassName) : base(strClassName)
		{
		}
	}
}
