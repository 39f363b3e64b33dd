// Stand-in for the Naver in-app purchase plugin (NIAPNativeExtension and its result types), as BillingManager uses it.
// No store is reached: payments answer cancelled, there are no products and no purchases to restore.
using System;
using System.Collections.Generic;
using UnityEngine;

public class NIAPResult
{
	string m_strResult;

	public NIAPResult(string strResult)
	{
		m_strResult = strResult;
	}

	public string getResult()
	{
		return m_strResult;
	}

	public override string ToString()
	{
		return m_strResult;
	}
}

public class NIAPResultError
{
	string m_strCode;
	string m_strMessage;

	public NIAPResultError(string strCode, string strMessage)
	{
		m_strCode = strCode;
		m_strMessage = strMessage;
	}

	public string getCode()
	{
		return m_strCode;
	}

	public string getMessage()
	{
		return m_strMessage;
	}
}

public class NIAPPurchase
{
	string m_strDeveloperPayload;
	string m_strOriginalJson;
	string m_strSignature;

	public NIAPPurchase(string strDeveloperPayload, string strOriginalJson, string strSignature)
	{
		m_strDeveloperPayload = strDeveloperPayload;
		m_strOriginalJson = strOriginalJson;
		m_strSignature = strSignature;
	}

	public string getDeveloperPayload()
	{
		return m_strDeveloperPayload;
	}

	public string getOriginalPurchaseAsJsonText()
	{
		return m_strOriginalJson;
	}

	public string getSignature()
	{
		return m_strSignature;
	}

	public override string ToString()
	{
		return m_strOriginalJson;
	}
}

public class NIAPNativeExtension
{
	static NIAPNativeExtension ms_Instance;

	public static NIAPNativeExtension Instance
	{
		get
		{
			if (ms_Instance == null)
			{
				ms_Instance = new NIAPNativeExtension();
			}
			return ms_Instance;
		}
	}

	// The plugin reports its start to the BillingManager object, as the phone does.
	public void initialize(string strPublicKey)
	{
		GameObject go = GameObject.Find("BillingManager");
		if (go != null)
		{
			go.SendMessage("InitializeCallback_Naver", "onSuccess");
		}
	}

	public void getProductDetails(List<string> listProductID, Action<NIAPResult> onSuccess, Action<NIAPResultError> onError)
	{
		// Every callback here runs before the call returns, where the store answers later.
		onSuccess(new NIAPResult("[]"));
	}

	public void requestPayment(string strProductID, int iAmount, string strPayload, Action<NIAPPurchase> onSuccess, Action<NIAPResult> onCancel, Action<NIAPResultError> onError)
	{
		onCancel(new NIAPResult("canceled"));
	}

	public void requestConsume(string strJson, string strSignature, Action<NIAPResult> onSuccess, Action<NIAPResultError> onError)
	{
		// Every consume fails with this error, because no payment can have succeeded here.
		onError(new NIAPResultError("ERV050", "no payment"));
	}

	public void getPurchases(Action<NIAPResult> onSuccess, Action<NIAPResultError> onError)
	{
		onSuccess(new NIAPResult("[]"));
	}
}
