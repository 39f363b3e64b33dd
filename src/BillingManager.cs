/*
 * Connects the game's shop to three in-app billing back ends: a Google Play plugin reached through
 * AndroidManager's current activity, an iOS store that reports back in pipe-separated strings, and
 * the Naver IAP extension. The outgoing calls (Initialize, Purchase, CheckPurchase,
 * requestPayment, GetPurchase) store the pending product id, user Guid, pay index or mode in
 * fields, then hand off to native code. The matching callbacks read those fields back to check the
 * returned receipt. Initialization callbacks rewrite CShopControl's gold and etc price entries
 * with store data and mark the payment system ready in CState. Purchase callbacks either show a
 * popup through CGlobalUI or pass a BillingResponse_Purchase to the language control's parent, and
 * the Naver path consumes the purchase and then asks AndroidManager to verify it.
 */
using LitJson;
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BillingManager : MonoBehaviour
{
	/// <summary>
	/// Chooses the branch InitializeCallback_Naver takes once the Naver extension finishes
	/// initializing. requestPayment sets payment and GetPurchase sets getPurchase, each just before
	/// calling initialize.
	/// </summary>
	private enum e_NaverInitalizeType
	{
		payment,
		getPurchase
	}

	/// <summary>
	/// Product id of the pending Google or iOS purchase, set by Purchase. Callbacks require the
	/// receipt's productId to equal it before they accept a new purchase.
	/// </summary>
	private string m_developerPayload = string.Empty;

	/// <summary>
	/// Naver product codes already sent to getProductDetails. It is kept across calls, so each code
	/// is requested at most once for as long as this component lives.
	/// </summary>
	private List<string> dev_cached_productids = new List<string>();

	private static BillingManager instance;

	/// <summary>
	/// User Guid given to Purchase, CheckPurchase or GetPurchase. In a new Google purchase, its
	/// string form must equal the receipt's developerPayload.
	/// </summary>
	private Guid _userIDForTracking;

	/// <summary>
	/// Counter shown in the ERA005 message. It is lowered once per ERA005 and stops at 0.
	/// </summary>
	private int try_count = 5;

	/// <summary>
	/// True while restoring earlier purchases (CheckPurchase or the Naver getPurchase path) and
	/// false for a new purchase. It turns off the product and user match checks and enables the
	/// "empty" reply handling.
	/// </summary>
	private bool isBillingForGetPurchaseInfo;

	/// <summary>
	/// Only read by PurchaseCallback_iOS. When true, the iOS product match check is enforced and
	/// successful receipts go to PurchaseCallback instead of being stored on the user.
	/// </summary>
	private bool isIOSQAOMode;

	/// <summary>
	/// Shop index picked by requestPayment. InitializeCallback_Naver looks it up in the gold list
	/// first and then in the etc list.
	/// </summary>
	private int m_payIndex;

	/// <summary>
	/// Payload sent with the Naver payment. The success delegate rejects any purchase whose
	/// developer payload differs from it.
	/// </summary>
	private string m_merchantPayload;

	private BillingManager.e_NaverInitalizeType m_eInitializeType;

	/// <summary>
	/// Lazy accessor: it reuses a BillingManager already in the scene, or else creates a new
	/// GameObject that holds one. Later calls return the cached reference.
	/// </summary>
	public static BillingManager Instance
	{
		get
		{
			if (BillingManager.instance == null)
			{
				BillingManager.instance = (UnityEngine.Object.FindObjectOfType(typeof(BillingManager)) as BillingManager);
				if (BillingManager.instance == null)
				{
					BillingManager.instance = new GameObject("BillingManager").AddComponent<BillingManager>();
				}
			}
			return BillingManager.instance;
		}
	}

	/// <summary>
	/// Keeps the manager alive across scene loads, so native callbacks that arrive after a scene
	/// change still find it.
	/// </summary>
	private void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(this);
	}

	private void Start()
	{
	}

	/// <summary>
	/// Builds one '|'-joined list of Android product codes, gold entries first and then etc
	/// entries, skipping empty codes. It passes the list and the public key to the native
	/// InitBilling call. The same key goes to GoogleSignatureVerify, so PurchaseCallback_Google
	/// checks signatures against the key the plugin was given.
	/// </summary>
	public void Initialize()
	{
		CLanguageControl cLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		string text = string.Empty;
		CShopControl cShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
		foreach (int current in cShopControl.DicGold.Keys)
		{
			stShopPrice stShopPrice = cShopControl.DicGold[current];
			if (!string.IsNullOrEmpty(stShopPrice.codeAndroid))
			{
				text = text + stShopPrice.codeAndroid + "|";
			}
		}
		foreach (int current2 in cShopControl.DicEtc.Keys)
		{
			stShopPrice stShopPrice2 = cShopControl.DicEtc[current2];
			if (!string.IsNullOrEmpty(stShopPrice2.codeAndroid))
			{
				text = text + stShopPrice2.codeAndroid + "|";
			}
		}
		// Drops the trailing '|' left by the loops. For example, codes gold_1 and etc_1 build
		// "gold_1|etc_1|", which becomes "gold_1|etc_1". An empty list would leave nothing to
		// remove and throw here.
		text = text.Remove(text.Length - 1, 1);
		string androidPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		AndroidManager.Instance.currentActivity.Call("InitBilling", new object[]
		{
			androidPublicKey,
			text
		});
		CSingleton<GoogleSignatureVerify>.Instance.Init(androidPublicKey);
		// Marks the payment system as ready before any product details arrive. InitializeCallback
		// sets the same flag again after it has applied prices.
		CSingleton<CState>.Instance.SetReceiveDeviceCheck(CState.e_deviceCheck.initPaymentSystem, true, cLanguageControl.pParent);
		CSingletonMono<AdMobManager>.Instance.Init();
	}

	/// <summary>
	/// Parses the Android product list reply: one JSON object per '|'-separated entry. Each object
	/// becomes a stShopPrice that replaces the shop entry with the same code.
	/// </summary>
	private void InitializeCallback(string strResult)
	{
		if (string.IsNullOrEmpty(strResult))
		{
			return;
		}
		// Drops the last character, which this split expects to be a trailing '|'. For example,
		// "A|B|" yields the two entries "A" and "B" instead of an empty third one.
		strResult = strResult.Remove(strResult.Length - 1, 1);
		string[] array = strResult.Split(new char[]
		{
			'|'
		});
		if (array == null)
		{
			return;
		}
		if (array.Length < 1)
		{
			return;
		}
		string text = string.Empty;
		string text2 = string.Empty;
		CShopControl cShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
		string[] array2 = array;
		for (int i = 0; i < array2.Length; i++)
		{
			string jsonString = array2[i];
			try
			{
				JsonData jsonData = JsonMapper.ToObject(jsonString);
				stShopPrice stShopPrice = new stShopPrice();
				text = "productId";
				if (jsonData[text] != null)
				{
					stShopPrice.codeAndroid = jsonData[text].ToString();
				}
				text = "title";
				if (jsonData[text] != null)
				{
					text2 = jsonData[text].ToString();
				}
				// Cuts the title one character before its first '(' so the space is dropped as
				// well: "Gold 100 (Game)" becomes "Gold 100". A title without '(' makes Substring
				// throw, and the catch below then ends the whole loop.
				text2 = text2.Substring(0, text2.IndexOf('(') - 1);
				stShopPrice.Name = text2;
				text = "price";
				if (jsonData[text] != null)
				{
					stShopPrice.strprice = jsonData[text].ToString();
				}
				text = "description";
				if (jsonData[text] != null)
				{
					stShopPrice.Caption = jsonData[text].ToString();
				}
				text = "price_currency_code";
				if (jsonData[text] != null)
				{
					stShopPrice.strPriceCurrencyCode = jsonData[text].ToString();
				}
				// Routing uses substrings of the product code. "gold" is tested first, so a code
				// containing both words goes to the gold list, and a code containing neither is
				// dropped.
				if (stShopPrice.codeAndroid.Contains("gold"))
				{
					cShopControl.ChangeShopGold(stShopPrice, stShopPrice.codeAndroid);
				}
				else if (stShopPrice.codeAndroid.Contains("etc"))
				{
					cShopControl.ChangeShopEtc(stShopPrice, stShopPrice.codeAndroid);
				}
			}
			catch (Exception)
			{
				// Any bad entry stops all parsing. Entries after it are left unapplied, and the
				// readiness flag below is not set again.
				return;
			}
		}
		CLanguageControl cLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		CSingleton<CState>.Instance.SetReceiveDeviceCheck(CState.e_deviceCheck.initPaymentSystem, true, cLanguageControl.pParent);
	}

	/// <summary>
	/// Parses the iOS product reply as a flat '|'-separated list in groups of five: product id,
	/// name, caption, price, and a currency field that contains '='.
	/// </summary>
	public void InitializeCallback_iOS(string strResult)
	{
		if (string.IsNullOrEmpty(strResult))
		{
			return;
		}
		strResult = strResult.Remove(strResult.Length - 1, 1);
		string[] array = strResult.Split(new char[]
		{
			'|'
		});
		if (array == null)
		{
			return;
		}
		if (array.Length < 1)
		{
			return;
		}
		CShopControl cShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
		// Steps five fields at a time. If the count is not a multiple of five, the last group
		// indexes past the end, and the catch returns before the readiness flag is set.
		for (int i = 0; i < array.Length; i += 5)
		{
			try
			{
				stShopPrice stShopPrice = new stShopPrice();
				stShopPrice.codeiOS = array[i];
				stShopPrice.Name = array[i + 1];
				stShopPrice.Caption = array[i + 2];
				// Parsing and printing the price again normalizes its text. For example, "1.990"
				// becomes "1.99".
				stShopPrice.strprice = float.Parse(array[i + 3]).ToString();
				// Keeps only the text after the first '='. For example, "currency=USD" gives
				// "USD". Without an '=', IndexOf returns -1 and the whole field is kept.
				stShopPrice.strPriceCurrencyCode = array[i + 4].Substring(array[i + 4].IndexOf('=') + 1, array[i + 4].Length - (array[i + 4].IndexOf('=') + 1));
				if (stShopPrice.codeiOS.Contains("gold"))
				{
					cShopControl.ChangeShopGold(stShopPrice, stShopPrice.codeiOS);
				}
				else if (stShopPrice.codeiOS.Contains("etc"))
				{
					cShopControl.ChangeShopEtc(stShopPrice, stShopPrice.codeiOS);
				}
			}
			catch (Exception)
			{
				return;
			}
		}
		CLanguageControl cLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		CSingleton<CState>.Instance.SetReceiveDeviceCheck(CState.e_deviceCheck.initPaymentSystem, true, cLanguageControl.pParent);
	}

	/// <summary>
	/// Checks a Google purchase reply of the form "json|signature". Fixed replies and parse errors
	/// end with a failure popup. Otherwise every check below may set result to "failed", none of
	/// them returns early, and the response always reaches PurchaseCallback.
	/// </summary>
	private void PurchaseCallback_Google(string strResult)
	{
		CLanguageControl cLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		// Clears the waiting popup that Purchase or CheckPurchase opened before any result popup
		// is shown.
		cLanguageControl.pParent.EH_btn_popup_empty();
		if (string.IsNullOrEmpty(strResult))
		{
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(cLanguageControl.GetText(10006029), 0, "RemovePopupUI", cLanguageControl.pParent);
			return;
		}
		// "empty" means nothing to restore only in restore mode, and it shows a different text
		// from the failure popups. In purchase mode it falls through, and the JSON parse below
		// fails.
		if (this.isBillingForGetPurchaseInfo && strResult == "empty")
		{
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(cLanguageControl.GetText(10007029), 0, "RemovePopupUI", cLanguageControl.pParent);
			return;
		}
		if (strResult == "failed")
		{
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(cLanguageControl.GetText(10006029), 0, "RemovePopupUI", cLanguageControl.pParent);
			return;
		}
		string[] array = strResult.Split(new char[]
		{
			'|'
		});
		string strSrcData = string.Empty;
		string strSig = string.Empty;
		try
		{
			// A reply with no '|' has only one element, so array[1] throws and the catch shows the
			// failure popup.
			strSrcData = array[0];
			strSig = array[1];
		}
		catch (Exception)
		{
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(cLanguageControl.GetText(10006029), 0, "RemovePopupUI", cLanguageControl.pParent);
			return;
		}
		string text = string.Empty;
		BillingResponse_Purchase billingResponse_Purchase = new BillingResponse_Purchase();
		// The raw JSON is kept exactly as received, because the signature check below runs over
		// this same string.
		billingResponse_Purchase.developerPurchaseJson = strSrcData;
		try
		{
			JsonData jsonData = JsonMapper.ToObject(strSrcData);
			text = "orderId";
			if (jsonData[text] != null)
			{
				billingResponse_Purchase.orderId = jsonData[text].ToString();
			}
			text = "packageName";
			if (jsonData[text] != null)
			{
				billingResponse_Purchase.packageName = jsonData[text].ToString();
			}
			text = "productId";
			if (jsonData[text] != null)
			{
				billingResponse_Purchase.productId = jsonData[text].ToString();
			}
			text = "purchaseTime";
			if (jsonData[text] != null)
			{
				billingResponse_Purchase.purchaseTime = jsonData[text].ToString();
			}
			text = "purchaseState";
			if (jsonData[text] != null)
			{
				billingResponse_Purchase.purchaseState = jsonData[text].ToString();
			}
			text = "developerPayload";
			if (jsonData[text] != null)
			{
				billingResponse_Purchase.developerPayload = jsonData[text].ToString();
			}
			text = "purchaseToken";
			if (jsonData[text] != null)
			{
				billingResponse_Purchase.purchaseToken = jsonData[text].ToString();
			}
		}
		catch (Exception)
		{
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(cLanguageControl.GetText(10006029), 0, "RemovePopupUI", cLanguageControl.pParent);
			return;
		}
		billingResponse_Purchase.result = "success";
		// Receipt checks: order id of 30 or more characters, a fixed package name, and non-empty
		// time and state. The token must also have at least 30 characters.
		if (string.IsNullOrEmpty(billingResponse_Purchase.orderId) || billingResponse_Purchase.orderId.Length < 30)
		{
			billingResponse_Purchase.result = "failed";
		}
		if (string.IsNullOrEmpty(billingResponse_Purchase.packageName) || billingResponse_Purchase.packageName != "com.calmetro.demonghunter.pay")
		{
			billingResponse_Purchase.result = "failed";
		}
		// Only a new purchase is matched to the request: the product must be the one Purchase
		// stored, and developerPayload must be the user Guid sent with it. Restored receipts skip
		// both checks.
		if (!this.isBillingForGetPurchaseInfo)
		{
			if (string.IsNullOrEmpty(this.m_developerPayload) || string.IsNullOrEmpty(billingResponse_Purchase.productId) || this.m_developerPayload != billingResponse_Purchase.productId)
			{
				billingResponse_Purchase.result = "failed";
			}
			if (string.IsNullOrEmpty(this._userIDForTracking.ToString()) || string.IsNullOrEmpty(billingResponse_Purchase.developerPayload) || this._userIDForTracking.ToString() != billingResponse_Purchase.developerPayload)
			{
				billingResponse_Purchase.result = "failed";
			}
		}
		if (string.IsNullOrEmpty(billingResponse_Purchase.purchaseTime))
		{
			billingResponse_Purchase.result = "failed";
		}
		if (string.IsNullOrEmpty(billingResponse_Purchase.purchaseState))
		{
			billingResponse_Purchase.result = "failed";
		}
		if (string.IsNullOrEmpty(billingResponse_Purchase.purchaseToken) || billingResponse_Purchase.purchaseToken.Length < 30)
		{
			billingResponse_Purchase.result = "failed";
		}
		// RSA check of the signature over the raw JSON, using the key given in Initialize. A
		// failure marks the receipt failed but still forwards it.
		if (!CSingleton<GoogleSignatureVerify>.Instance.Verify(strSrcData, strSig))
		{
			billingResponse_Purchase.result = "failed";
		}
		cLanguageControl.pParent.PurchaseCallback(billingResponse_Purchase);
	}

	/// <summary>
	/// Final check of a consumed Naver purchase. The result string is split on ',' into eleven
	/// "name : value" fields, and the label prefixes are stripped, so "paymentSeq : 123" becomes
	/// "123". Any wrong field count or failed check shows the failure popup. Otherwise a waiting
	/// popup opens and AndroidManager verifies the raw JSON and signature with paymentSeq and
	/// productCode.
	/// </summary>
	private void completePayment_Naver(NIAPResult onSuccess, string strJsonData, string strSignature)
	{
		bool flag = true;
		string[] array = onSuccess.getResult().Split(new char[]
		{
			','
		});
		if (array == null)
		{
			flag = false;
		}
		if (array != null && array.Length != 11)
		{
			flag = false;
		}
		string text = array[0].Replace("paymentSeq : ", string.Empty).Trim();
		string text2 = array[1].Replace("purchaseToken : ", string.Empty).Trim();
		string text3 = array[2].Replace("purchaseType : ", string.Empty).Trim();
		string text4 = array[3].Replace("environment : ", string.Empty).Trim();
		string text5 = array[4].Replace("packageName : ", string.Empty).Trim();
		string text6 = array[5].Replace("appName : ", string.Empty).Trim();
		string text7 = array[6].Replace("productCode : ", string.Empty).Trim();
		string text8 = array[7].Replace("paymentTime : ", string.Empty).Trim();
		string text9 = array[8].Replace("nonce : ", string.Empty).Trim();
		string text10 = array[9].Replace("developerPayload : ", string.Empty).Trim();
		string text11 = array[10].Replace("signature : ", string.Empty).Trim();
		// Field rules: paymentSeq must be at least 10 characters, the package name must match the
		// fixed one, the nonce can have at most 20 characters, and every other field must be
		// non-empty.
		if (string.IsNullOrEmpty(text) || text.Length < 10)
		{
			flag = false;
		}
		if (string.IsNullOrEmpty(text2))
		{
			flag = false;
		}
		if (string.IsNullOrEmpty(text3))
		{
			flag = false;
		}
		if (string.IsNullOrEmpty(text4))
		{
			flag = false;
		}
		if (string.IsNullOrEmpty(text5) || text5 != "com.calmetro.demonghunter.pay")
		{
			flag = false;
		}
		if (string.IsNullOrEmpty(text6))
		{
			flag = false;
		}
		if (string.IsNullOrEmpty(text7))
		{
			flag = false;
		}
		if (string.IsNullOrEmpty(text8))
		{
			flag = false;
		}
		if (string.IsNullOrEmpty(text9) || text9.Length > 20)
		{
			flag = false;
		}
		if (string.IsNullOrEmpty(text10))
		{
			flag = false;
		}
		if (string.IsNullOrEmpty(text11))
		{
			flag = false;
		}
		if (!flag)
		{
			CLanguageControl cLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(cLanguageControl.GetText(10006029), 0, "RemovePopupUI", cLanguageControl.pParent);
			return;
		}
		CLanguageControl cLanguageControl2 = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(cLanguageControl2.GetText(10006045), cLanguageControl2.pParent);
		string publicKey = "YOUR_NAVER_IAP_PUBLIC_KEY";
		AndroidManager.Instance.requestCheckVerify_Naver(publicKey, strJsonData, strSignature, text, text7);
	}

	/// <summary>
	/// Splits a Naver reply of the form "json|signature" and passes both halves to
	/// onPaymentCompleted. Empty, "failed" or signature-less replies show the failure popup
	/// instead.
	/// </summary>
	public void PurchaseCallback_Naver(string strResult)
	{
		CLanguageControl cLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		cLanguageControl.pParent.EH_btn_popup_empty();
		if (string.IsNullOrEmpty(strResult))
		{
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(cLanguageControl.GetText(10006029), 0, "RemovePopupUI", cLanguageControl.pParent);
			return;
		}
		if (strResult == "failed")
		{
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(cLanguageControl.GetText(10006029), 0, "RemovePopupUI", cLanguageControl.pParent);
			return;
		}
		string[] array = strResult.Split(new char[]
		{
			'|'
		});
		string strSrcData = string.Empty;
		string strSig = string.Empty;
		try
		{
			strSrcData = array[0];
			strSig = array[1];
		}
		catch (Exception)
		{
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(cLanguageControl.GetText(10006029), 0, "RemovePopupUI", cLanguageControl.pParent);
			return;
		}
		cLanguageControl.pParent.onPaymentCompleted(strSrcData, strSig);
	}

	/// <summary>
	/// Handles an iOS purchase reply split on '|': [0] order id, [1] purchase time, [2] product id,
	/// and [4] a receipt in "key" = "value"; form that is rewritten into JSON. Each check may mark
	/// the result failed without stopping.
	/// </summary>
	public void PurchaseCallback_iOS(string strResult)
	{
		CLanguageControl cLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		cLanguageControl.pParent.EH_btn_popup_empty();
		if (string.IsNullOrEmpty(strResult))
		{
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(cLanguageControl.GetText(10006029), 0, "RemovePopupUI", cLanguageControl.pParent);
			return;
		}
		if (this.isBillingForGetPurchaseInfo && strResult == "empty")
		{
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(cLanguageControl.GetText(10007029), 0, "RemovePopupUI", cLanguageControl.pParent);
			return;
		}
		if (strResult == "failed")
		{
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(cLanguageControl.GetText(10006029), 0, "RemovePopupUI", cLanguageControl.pParent);
			return;
		}
		string[] array = strResult.Split(new char[]
		{
			'|'
		});
		string text = string.Empty;
		BillingResponse_Purchase billingResponse_Purchase = new BillingResponse_Purchase();
		string text2 = string.Empty;
		string text3 = string.Empty;
		string text4 = string.Empty;
		string text5 = string.Empty;
		string text6 = string.Empty;
		string text7 = string.Empty;
		try
		{
			billingResponse_Purchase.orderId = array[0];
			billingResponse_Purchase.packageName = string.Empty;
			billingResponse_Purchase.productId = array[2];
			billingResponse_Purchase.purchaseTime = array[1];
			billingResponse_Purchase.purchaseState = string.Empty;
			billingResponse_Purchase.developerPayload = string.Empty;
			billingResponse_Purchase.purchaseToken = string.Empty;
			// Turns the receipt into JSON. For example, {"a" = "1";"b" = "2";} becomes
			// {"a":"1","b":"2",}, and the next line removes the last ',' to give
			// {"a":"1","b":"2"}. A receipt with no ',' makes LastIndexOf return -1, Remove throws,
			// and the catch shows the failure popup.
			billingResponse_Purchase.developerPurchaseJson = array[4].Replace("\" = \"", "\":\"").Replace(';', ',');
			billingResponse_Purchase.developerPurchaseJson = billingResponse_Purchase.developerPurchaseJson.Remove(billingResponse_Purchase.developerPurchaseJson.LastIndexOf(','), 1);
			text7 = array[5];
			JsonData jsonData = JsonMapper.ToObject(billingResponse_Purchase.developerPurchaseJson);
			text = "signature";
			if (jsonData[text] != null)
			{
				text2 = jsonData[text].ToString();
			}
			text = "purchase-info";
			if (jsonData[text] != null)
			{
				text3 = jsonData[text].ToString();
			}
			text = "environment";
			if (jsonData[text] != null)
			{
				text4 = jsonData[text].ToString();
			}
			text = "pod";
			if (jsonData[text] != null)
			{
				text5 = jsonData[text].ToString();
			}
			text = "signing-status";
			if (jsonData[text] != null)
			{
				text6 = jsonData[text].ToString();
			}
		}
		catch (Exception)
		{
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(cLanguageControl.GetText(10006029), 0, "RemovePopupUI", cLanguageControl.pParent);
			return;
		}
		billingResponse_Purchase.result = "success";
		// The iOS receipt must have an order id of at least 16 characters, a purchase time, and
		// non-empty signature, purchase-info, environment, pod and signing-status entries.
		if (string.IsNullOrEmpty(billingResponse_Purchase.orderId) || billingResponse_Purchase.orderId.Length < 16)
		{
			billingResponse_Purchase.result = "failed";
		}
		// The product match against Purchase's stored id applies only when isIOSQAOMode is set and
		// this is not a restore.
		if (this.isIOSQAOMode && !this.isBillingForGetPurchaseInfo && (string.IsNullOrEmpty(this.m_developerPayload) || string.IsNullOrEmpty(billingResponse_Purchase.productId) || this.m_developerPayload != billingResponse_Purchase.productId))
		{
			billingResponse_Purchase.result = "failed";
		}
		if (string.IsNullOrEmpty(billingResponse_Purchase.purchaseTime))
		{
			billingResponse_Purchase.result = "failed";
		}
		if (string.IsNullOrEmpty(text2))
		{
			billingResponse_Purchase.result = "failed";
		}
		if (string.IsNullOrEmpty(text3))
		{
			billingResponse_Purchase.result = "failed";
		}
		if (string.IsNullOrEmpty(text4))
		{
			billingResponse_Purchase.result = "failed";
		}
		if (string.IsNullOrEmpty(text5))
		{
			billingResponse_Purchase.result = "failed";
		}
		if (string.IsNullOrEmpty(text6))
		{
			billingResponse_Purchase.result = "failed";
		}
		// Outside QA mode, a successful receipt is stored on the user's info as the raw reply
		// string and PurchaseCallback is not called. Failed receipts, and all receipts in QA mode,
		// go to PurchaseCallback.
		if (billingResponse_Purchase.result == "success" && !this.isIOSQAOMode)
		{
			CSingleton<CClient>.Instance.eUser.eUserInfo.AddiOSPurchaseInfo(strResult);
		}
		else
		{
			cLanguageControl.pParent.PurchaseCallback(billingResponse_Purchase);
		}
	}

	/// <summary>
	/// Starts a Google purchase. The mode, user Guid and product id are stored before the native
	/// call because PurchaseCallback_Google compares the receipt against them. The Guid string is
	/// sent as the developer payload it must match.
	/// </summary>
	public void Purchase(int id, string strProductID, Guid userIDForTracking)
	{
		CLanguageControl cLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(cLanguageControl.GetText(10006045), cLanguageControl.pParent);
		this.isBillingForGetPurchaseInfo = false;
		this._userIDForTracking = userIDForTracking;
		this.m_developerPayload = strProductID;
		AndroidManager.Instance.currentActivity.Call("doPurchase", new object[]
		{
			id,
			strProductID,
			userIDForTracking.ToString()
		});
	}

	/// <summary>
	/// Asks the Android plugin for earlier purchases. It sets restore mode, so
	/// PurchaseCallback_Google skips the product and payload match. m_developerPayload is left as
	/// it was.
	/// </summary>
	public void CheckPurchase(Guid userIDForTracking)
	{
		CLanguageControl cLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(cLanguageControl.GetText(10006045), cLanguageControl.pParent);
		this.isBillingForGetPurchaseInfo = true;
		this._userIDForTracking = userIDForTracking;
		AndroidManager.Instance.currentActivity.Call("doCheckPurchase", new object[0]);
	}

	/// <summary>
	/// Runs after the Naver extension initializes, then follows either the payment or the restore
	/// path, as chosen by m_eInitializeType. An empty or "onFail" reply shows the failure popup. A
	/// reply asking to install or update the store app returns with no popup.
	/// </summary>
	public void InitializeCallback_Naver(string strResult)
	{
		CLanguageControl cLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		cLanguageControl.pParent.EH_btn_popup_empty();
		if (string.IsNullOrEmpty(strResult))
		{
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(cLanguageControl.GetText(10006029), 0, "RemovePopupUI", cLanguageControl.pParent);
			return;
		}
		if (strResult.Contains("NEED_INSTALL_OR_UPDATE_APPSTORE"))
		{
			return;
		}
		if (strResult.Contains("onFail"))
		{
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(cLanguageControl.GetText(10006029), 0, "RemovePopupUI", cLanguageControl.pParent);
			return;
		}
		if (this.m_eInitializeType == BillingManager.e_NaverInitalizeType.payment)
		{
			CShopControl shopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
			List<string> list = new List<string>();
			foreach (int current in shopControl.DicGold.Keys)
			{
				stShopPrice stShopPrice = shopControl.DicGold[current];
				// Collects at most 10 new Naver codes per call, and the cap counts gold and etc
				// together. Codes already in dev_cached_productids are skipped, so codes beyond
				// the tenth are picked up on a later call.
				if (!string.IsNullOrEmpty(stShopPrice.codeNaver) && !this.dev_cached_productids.Exists((string obj) => stShopPrice.codeNaver == obj) && list.Count < 10)
				{
					this.dev_cached_productids.Add(stShopPrice.codeNaver);
					list.Add(stShopPrice.codeNaver);
				}
			}
			foreach (int current2 in shopControl.DicEtc.Keys)
			{
				stShopPrice stShopPrice2 = shopControl.DicEtc[current2];
				if (!string.IsNullOrEmpty(stShopPrice2.codeNaver) && !this.dev_cached_productids.Exists((string obj) => stShopPrice2.codeNaver == obj) && list.Count < 10)
				{
					this.dev_cached_productids.Add(stShopPrice2.codeNaver);
					list.Add(stShopPrice2.codeNaver);
				}
			}
			if (0 < list.Count)
			{
				// The price lookup runs asynchronously. The payment below starts without waiting
				// for it, so this call's prices may arrive after the purchase screen opens.
				NIAPNativeExtension.Instance.getProductDetails(list, delegate(NIAPResult productDetailsResult)
				{
					this.showMessage("product infos result : " + productDetailsResult.ToString());
					if (string.IsNullOrEmpty(productDetailsResult.getResult()))
					{
						return;
					}
					JSONNode jSONNode = JSON.Parse(productDetailsResult.getResult());
					if (jSONNode != null && 0 < jSONNode.Count)
					{
						string key = string.Empty;
						for (int i = 0; i < jSONNode.Count; i++)
						{
							stShopPrice stShopPrice3 = new stShopPrice();
							key = "productCode";
							if (jSONNode[i][key] != null)
							{
								stShopPrice3.codeNaver = jSONNode[i][key].ToString();
							}
							key = "productName";
							if (jSONNode[i][key] != null)
							{
								stShopPrice3.Name = (stShopPrice3.Caption = jSONNode[i][key].ToString());
							}
							key = "sellPrice";
							if (jSONNode[i][key] != null)
							{
								stShopPrice3.strprice = jSONNode[i][key].ToString();
							}
							// SimpleJSON node ToString keeps the quotes around string values, so
							// they are removed here. A missing key leaves the field null, and
							// Replace then throws inside the delegate.
							stShopPrice3.codeNaver = stShopPrice3.codeNaver.Replace("\"", string.Empty);
							stShopPrice3.Name = stShopPrice3.Name.Replace("\"", string.Empty);
							stShopPrice3.Caption = stShopPrice3.Caption.Replace("\"", string.Empty);
							// Prefixes the price with a backslash and passes it through
							// InsertComma. The currency is set to KRW for every Naver item.
							stShopPrice3.strprice = "\\" + cLanguageControl.pParent.InsertComma(stShopPrice3.strprice.Replace("\"", string.Empty));
							stShopPrice3.strPriceCurrencyCode = "KRW";
							// Items whose name contains the Korean word for gold update the gold
							// list. All other items update the etc list.
							if (stShopPrice3.Name.Contains("골드"))
							{
								shopControl.ChangeShopGold(stShopPrice3, stShopPrice3.codeNaver);
							}
							else
							{
								shopControl.ChangeShopEtc(stShopPrice3, stShopPrice3.codeNaver);
							}
						}
					}
				}, delegate(NIAPResultError productDetailsError)
				{
					this.showMessage("getProductDetails error code : " + productDetailsError.getCode() + ", error message : " + productDetailsError.getMessage());
				});
			}
			stShopPrice shopGold = shopControl.GetShopGold(this.m_payIndex);
			// An Index of 0 means the lookup found nothing. The etc list is tried next, and if
			// both miss, the failure popup is shown and no payment is requested.
			if (shopGold.Index == 0)
			{
				shopGold = shopControl.GetShopEtc(this.m_payIndex);
			}
			if (shopGold.Index == 0)
			{
				CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(cLanguageControl.GetText(10006029), 0, "RemovePopupUI", cLanguageControl.pParent);
				return;
			}
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(cLanguageControl.GetText(10006045), cLanguageControl.pParent);
			string strProductID_OneStore = shopGold.codeNaver;
			string merchantPayload = this.m_merchantPayload;
			// The amount is the fixed value 100 for every item, whatever the looked-up price.
			int amount = 100;
			NIAPNativeExtension.Instance.requestPayment(strProductID_OneStore, amount, merchantPayload, delegate(NIAPPurchase onSuccess)
			{
				cLanguageControl.pParent.EH_btn_popup_empty();
				if (onSuccess != null)
				{
					// The payload the store returns must equal the one this request sent. Only
					// then is the purchase consumed and passed to completePayment_Naver with its
					// raw JSON and signature.
					if (onSuccess.getDeveloperPayload() == merchantPayload)
					{
						if (onSuccess.getOriginalPurchaseAsJsonText() != null && onSuccess.getSignature() != null)
						{
							NIAPNativeExtension.Instance.requestConsume(onSuccess.getOriginalPurchaseAsJsonText(), onSuccess.getSignature(), delegate(NIAPResult niapResult)
							{
								this.showMessage("requestConsume niapResult : " + niapResult.ToString());
								this.completePayment_Naver(niapResult, onSuccess.getOriginalPurchaseAsJsonText(), onSuccess.getSignature());
							}, delegate(NIAPResultError niapResultError)
							{
								this.showMessage("requestConsume error code : " + niapResultError.getCode() + ", error message : " + niapResultError.getMessage());
								this.onError_Naver(niapResultError.getCode());
							});
						}
					}
					else
					{
						this.showMessage("requestPayment result : " + onSuccess.ToString());
						CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(cLanguageControl.GetText(10006029), 0, "RemovePopupUI", cLanguageControl.pParent);
					}
				}
			}, delegate(NIAPResult onCancel)
			{
				this.showMessage("requestPayment canceled");
				cLanguageControl.pParent.EH_btn_popup_empty();
				CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(cLanguageControl.GetText(10006029), 0, "RemovePopupUI", cLanguageControl.pParent);
			}, delegate(NIAPResultError niapResultError)
			{
				this.showMessage("requestPayment error code : " + niapResultError.getCode() + ", error message : " + niapResultError.getMessage());
				cLanguageControl.pParent.EH_btn_popup_empty();
				this.onError_Naver(niapResultError.getCode());
			});
			return;
		}
		// Restore path: takes only the first entry from getPurchases, consumes it and checks it
		// like a new payment. A missing entry, or one without JSON or signature, shows the
		// nothing-to-restore popup instead.
		this.isBillingForGetPurchaseInfo = true;
		NIAPNativeExtension.Instance.getPurchases(delegate(NIAPResult niapResult)
		{
			cLanguageControl.pParent.EH_btn_popup_empty();
			this.showMessage("getPurchases result : " + niapResult.ToString());
			JSONNode jSONNode = JSON.Parse(niapResult.getResult());
			if (jSONNode != null && 0 < jSONNode.Count)
			{
				string text = (string)jSONNode[0]["originalPurchaseAsJsonText"];
				string text2 = (string)jSONNode[0]["signature"];
				if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(text2))
				{
					NIAPNativeExtension.Instance.requestConsume(text, text2, delegate(NIAPResult niapResult2)
					{
						this.showMessage("requestConsume niapResult : " + niapResult2.ToString());
						this.completePayment_Naver(niapResult2, text, text2);
					}, delegate(NIAPResultError niapResultError)
					{
						this.showMessage("requestConsume error code : " + niapResultError.getCode() + ", error message : " + niapResultError.getMessage());
						this.onError_Naver(niapResultError.getCode());
					});
				}
				else
				{
					CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(cLanguageControl.GetText(10007029), 0, "RemovePopupUI", cLanguageControl.pParent);
				}
			}
			else
			{
				CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(cLanguageControl.GetText(10007029), 0, "RemovePopupUI", cLanguageControl.pParent);
			}
		}, delegate(NIAPResultError niapResultError)
		{
			cLanguageControl.pParent.EH_btn_popup_empty();
			this.showMessage("getPurchases error code : " + niapResultError.getCode() + ", error message : " + niapResultError.getMessage());
			this.onError_Naver(niapResultError.getCode());
		});
	}

	/// <summary>
	/// Saves the pay index and payload, opens a waiting popup, and initializes the Naver extension.
	/// InitializeCallback_Naver then runs the payment path with these values.
	/// </summary>
	public void requestPayment(int payIndex, string merchantPayload)
	{
		this.m_eInitializeType = BillingManager.e_NaverInitalizeType.payment;
		this.m_payIndex = payIndex;
		this.m_merchantPayload = merchantPayload;
		CLanguageControl cLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(cLanguageControl.GetText(10006045), cLanguageControl.pParent);
		string publicKey = "YOUR_NAVER_IAP_PUBLIC_KEY";
		NIAPNativeExtension.Instance.initialize(publicKey);
	}

	/// <summary>
	/// Saves the user Guid, opens a waiting popup, and initializes the Naver extension.
	/// InitializeCallback_Naver then runs the restore path.
	/// </summary>
	public void GetPurchase(Guid userIDForTracking)
	{
		this.m_eInitializeType = BillingManager.e_NaverInitalizeType.getPurchase;
		this._userIDForTracking = userIDForTracking;
		CLanguageControl cLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(cLanguageControl.GetText(10006045), cLanguageControl.pParent);
		string publicKey = "YOUR_NAVER_IAP_PUBLIC_KEY";
		NIAPNativeExtension.Instance.initialize(publicKey);
	}

	/// <summary>
	/// Maps each known Naver error code to a fixed Korean message. Any other code gets the same
	/// localized failure text as the other failure popups.
	/// </summary>
	public void onError_Naver(string resultCode)
	{
		CLanguageControl cLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		cLanguageControl.pParent.EH_btn_popup_empty();
		switch (resultCode)
		{
		case "ERV010":
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("존재하지 않는 상품입니다.", null, "RemovePopupUI", cLanguageControl.pParent);
			return;
		case "ERV020":
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("결제 처리 중 내부 서버 오류가 발생하였습니다.", null, "RemovePopupUI", cLanguageControl.pParent);
			return;
		case "ERV030":
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("존재하지 않는 앱입니다.", null, "RemovePopupUI", cLanguageControl.pParent);
			return;
		case "ERV040":
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("주문정보 제공 동의가 필요합니다.", null, "RemovePopupUI", cLanguageControl.pParent);
			return;
		case "ERV050":
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("결제 내역이 존재하지 않습니다.", null, "RemovePopupUI", cLanguageControl.pParent);
			return;
		case "ERV070":
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("해당 상품의 유효 기간이 아직 남았 있습니다.", null, "RemovePopupUI", cLanguageControl.pParent);
			return;
		case "ERV090":
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("사용자 인증 정보 가 필요합니다.", null, "RemovePopupUI", cLanguageControl.pParent);
			return;
		case "ERV099":
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("알 수 없는 오류가 발생 하였습니다.", null, "RemovePopupUI", cLanguageControl.pParent);
			return;
		case "ERS001":
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("결제 준비가 되어 있지 않습니다.", null, "RemovePopupUI", cLanguageControl.pParent);
			return;
		case "ERS002":
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("파라미터 정보가 유효하지 않습니다.", null, "RemovePopupUI", cLanguageControl.pParent);
			return;
		case "ERS003":
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("결과값이 유효하지 않습니다.", null, "RemovePopupUI", cLanguageControl.pParent);
			return;
		case "ERS008":
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("앱스토어 앱과 통신 중 오류가 발생 하였습니다.", null, "RemovePopupUI", cLanguageControl.pParent);
			return;
		case "ERS009":
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("결제가 진행 중입니다.", null, "RemovePopupUI", cLanguageControl.pParent);
			return;
		case "ERS999":
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("알 수 없는 오류가 발생 하였습니다.", null, "RemovePopupUI", cLanguageControl.pParent);
			return;
		case "ERA001":
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("지원하지 않는 API 입니다.", null, "RemovePopupUI", cLanguageControl.pParent);
			return;
		case "ERA002":
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("API 처리 중 오류가 발생 하였습니다.", null, "RemovePopupUI", cLanguageControl.pParent);
			return;
		case "ERA005":
			// The count stops at 0. For example, the first ERA005 shows 4 and the sixth still
			// shows 0.
			if (0 < this.try_count)
			{
				this.try_count--;
			}
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("결제 비밀번호 입력이 틀렸습니다 (" + this.try_count + "회 남음).", null, "RemovePopupUI", cLanguageControl.pParent);
			return;
		case "ERA006":
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("네트워크 오류가 발생하였습니다.", null, "RemovePopupUI", cLanguageControl.pParent);
			return;
		case "ERA008":
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("사용자가 로그인을 취소 하였습니다.", null, "RemovePopupUI", cLanguageControl.pParent);
			return;
		case "ERA999":
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("알 수 없는 오류가 발생 하였습니다.", null, "RemovePopupUI", cLanguageControl.pParent);
			return;
		}
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(cLanguageControl.GetText(10006029), 0, "RemovePopupUI", cLanguageControl.pParent);
	}

	/// <summary>
	/// Has an empty body, so every diagnostic message passed to it is discarded.
	/// </summary>
	private void showMessage(string mesg)
	{
	}
}
