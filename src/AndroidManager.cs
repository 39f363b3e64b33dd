/*
 * Bridges the Unity game and the running Android activity through one scene-persistent component
 * that is found or created on first use. Request methods call a same-named Java method on the
 * current activity, and the on-prefixed methods take a result string and pass it to a public
 * Action field, doing nothing when that field is null. It also keeps a stack of Back-key handlers,
 * which Update fires when Escape is pressed and handling is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AndroidManager : MonoBehaviour
{
	private static AndroidManager instance = null;
	//获取该类的实例
	public static AndroidManager Instance
	{
		get
		{
			//如果该类的实例不存在，则搜索一次场景中是否存在该节点
			if(instance == null)
			{
				// Searches the loaded scenes only while no instance is cached. If none is found, a
				// new GameObject named AndroidManager gets the component, whose Awake then keeps
				// it across scene loads.
				instance = FindObjectOfType(typeof(AndroidManager)) as AndroidManager;
				//如果该节点不存在，则创建一个指定名称的节点，并且将该类附加于它，最后赋值给Instance属性
				if(instance == null)
				{
					instance = new GameObject("AndroidManager").AddComponent<AndroidManager>();
				}
				//如果该类的实例已经存在，则不做任何改动
			}
			return instance;
		}
	}

	private AndroidJavaObject m_CurrentActivity;
	public AndroidJavaObject currentActivity
	{
		get{
			// The activity is read from UnityPlayer's static currentActivity field on first use
			// and cached, so later calls reuse the same Java object.
			if (m_CurrentActivity == null)
			{
				AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				m_CurrentActivity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
			}
			return m_CurrentActivity;
		}
	} 
	
	public Action<string> onDefaultLanguageAction;

	public Action<string> netWorkPatchAction;
	
	public Action<string> netWorkMainAction;
	
	public Action<string> netWorkFileAction;	
	
	public Action<string> onCheckVersionAction;	
	
	public Action<string> onCheckSignAction;

	public Action<string> onTelephoneStateAction;

	public Action<string> onCheckAppAction;

	public Action<string> onCheckAuthAction;
	
	public Action<string> onCheckLVLAction;

	public Action<string> onCheckTimeAction;

	public Action<string> onCheckEarphoneOnAction;

	public Action<string> onCheckRingerModeOnAction;

	public Action<string> onGetRewardInfoAction;

	public Action<string> onDidGiveRewardItemResultAction;

	/// <summary>
	/// Gate for the Back key: opened by PushEscapeAction, CancelEscapeAction and the escapeEnable
	/// setter, and closed by DoEscapeAction and ClearEscapeAction.
	/// </summary>
	private bool m_EscapeEnable = false;

	private Action m_EscapeAction;

	/// <summary>
	/// Back-key handlers with the newest on top; DoEscapeAction runs the top one without removing
	/// it, so a handler stays until PopEscapeAction or ClearEscapeAction.
	/// </summary>
	Stack<Action> m_EscapeActionStack = new Stack<Action>();

	void Awake()
	{
		DontDestroyOnLoad (this);
	}

	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.Escape) && m_EscapeEnable)
		{
			DoEscapeAction();
		}
	}

	public bool escapeEnable
	{
		get{ 
			return m_EscapeEnable; 
		}
		set
		{
			m_EscapeEnable = value;
		}
	}
	
	public void ClearEscapeAction()
	{
		m_EscapeActionStack.Clear ();
		m_EscapeEnable = false;
		m_EscapeAction = null;

	}
	
	public void PushEscapeAction(Action Action)
	{
		CDefine.DebugLog ("PushEscapeAction " + m_EscapeActionStack.Count.ToString ());
		m_EscapeActionStack.Push (Action);
		m_EscapeEnable = true;
	}
	
	public void PopEscapeAction()
	{
		CDefine.DebugLog ("PopEscapeAction " + m_EscapeActionStack.Count.ToString ());
		// Removes the top handler into m_EscapeAction but leaves the gate as it is; popping an
		// empty stack throws InvalidOperationException. Example: with A then B pushed, a Back
		// press runs B and closes the gate, B's pop leaves only A, and Back stays ignored until
		// CancelEscapeAction or another push reopens it.
		m_EscapeAction = m_EscapeActionStack.Pop ();
	}
	
	public void DoEscapeAction()
	{
		CDefine.DebugLog ("DoEscapeAction " + m_EscapeActionStack.Count.ToString () + ", " + ((m_EscapeEnable)? "do":"ignore"));
		
		// Closing the gate before invoking makes a second Back press ignored while the handler
		// runs. Peek throws on an empty stack, so the gate should be open only while a handler is
		// pushed.
		if (m_EscapeEnable) {
			m_EscapeEnable = false;
			m_EscapeActionStack.Peek().Invoke();
		}

		return;
	}
	
	public void CancelEscapeAction()
	{
		CDefine.DebugLog ("CancelEscapeAction " + m_EscapeActionStack.Count.ToString ());
		// Reopens the gate without touching the stack, so the same top handler runs on the next
		// Back press.
		m_EscapeEnable = true;
	}


	public void QuitApplication()
	{
		
		// Kills the process outright, so Unity's own quit sequence and its callbacks do not run.
		System.Diagnostics.Process.GetCurrentProcess().Kill();
	}
	
	public void requestSetFX(string is_setFX)
	{
		// Goes through Instance rather than this, so requests always use the singleton's cached
		// activity.
		Instance.currentActivity.Call("requestSetFX", is_setFX);
	}

	public void requestDefaultLanguage()
	{
		Instance.currentActivity.Call("requestDefaultLanguage");
	}
	
	public void requestCheckNetworkState(string is_route)
	{
		Instance.currentActivity.Call("requestCheckNetworkState", is_route);
	}

	public void requestCheckVersion()
	{
		Instance.currentActivity.Call("requestCheckVersion");
	}
	
	public void requestCheckSign()
	{
		Instance.currentActivity.Call("requestCheckSign");
	}
	
	public void requestCheckLicenseNaver()
	{
		Instance.currentActivity.Call("requestCheckLicenseNaver");
	}

	public void requestCheckLVL()
	{
		Instance.currentActivity.Call("requestCheckLVL", "YOUR_LICENSE_PUBLIC_KEY");
	}

	public void requestCheckApp()
	{
		Instance.currentActivity.Call("requestCheckApp");
	}

	public void requestAlarm(string  is_message, string  is_title, string  is_ticker, int week, bool repeat )
	{
		Instance.currentActivity.Call("requestAlarm", is_message, is_title, is_ticker, week, repeat);
	}

	public void requestAlarmCancel()
	{
		Instance.currentActivity.Call("requestAlarmCancel");
	}

	public void requestAd()
	{
		Instance.currentActivity.Call("requestAd");
	}

	public void requestVibrate(long _sec)
	{
		Instance.currentActivity.Call("requestVibrate", _sec);
	}

	public void requestCheckVerify_Naver ( string accessToken, string Url, string pid, string signData, string signature)
	{
		Instance.currentActivity.Call("requestCheckVerify_Naver", accessToken, Url, pid, signData, signature);
	}



	

	// android manager
	public void onCheckApp(string result)
	{
		// Each callback passes the raw string on unchanged and drops it when no Action is set.
		if(onCheckAppAction != null)
			onCheckAppAction(result);
	}

	public void onCheckEarphoneOn(string result)
	{
		if(onCheckEarphoneOnAction != null)
			onCheckEarphoneOnAction(result);
	}
	
	public void onCheckRingerModeOn(string result)
	{
		if(onCheckRingerModeOnAction != null)
			onCheckRingerModeOnAction(result);
	}

	public void onTelephoneState(string result)
	{
		if(onTelephoneStateAction != null)
			onTelephoneStateAction(result);
	}

	public void onCheckTime(string result)
	{
		if(onCheckTimeAction != null)
			onCheckTimeAction(result);
	}

	public void onDefaultLanguage(string result)
	{
		
		if(onDefaultLanguageAction != null)
			onDefaultLanguageAction(result);
	}
	
	public void onCheckNetworkStatePatch(string result)
	{
		
		// The three network-state callbacks each feed a separate Action field, so a subscriber to
		// one is not called for the others.
		if(netWorkPatchAction != null)
			netWorkPatchAction(result);		
	}	
	
	public void onCheckNetworkStateMain(string result)
	{
		
		if(netWorkMainAction != null)
			netWorkMainAction(result);		
	}	
	
	public void onCheckNetworkStateFile(string result)
	{
		
		if(netWorkFileAction != null)
			netWorkFileAction(result);		
	}	
	
	public void onCheckVersion(string result)
	{
		if(onCheckVersionAction != null)
			onCheckVersionAction(result);
	}
	
	public void onCheckSign(string result)
	{		
		if(onCheckSignAction != null)
			onCheckSignAction(result);
	}
	
	public void onCheckLVL(string result)
	{		
		if(onCheckLVLAction != null)
			onCheckLVLAction(result);
	}

	public void onCheckLicenseNaver(string result)
	{
		// The Naver license result goes to onCheckAuthAction, not a license-named field, so
		// subscribers for it register there.
		if(onCheckAuthAction != null)
			onCheckAuthAction(result);
	}

	public void onGetRewardInfo(string result)
	{
		
		if(onGetRewardInfoAction != null)
			onGetRewardInfoAction(result);
		
	}

	public void onDidGiveRewardItemResult(string result)
	{
		if(onDidGiveRewardItemResultAction != null)
			onDidGiveRewardItemResultAction(result);
	}


	public void requestShare(string  is_name, string  is_link, string  is_imageUrl, string  is_content)
	{
		Instance.currentActivity.Call("requestShare", is_name, is_link, is_imageUrl, is_content);
	}
	



	public void onAndroidLog(string result)
	{

	}

	public Action<string> onTelephoneStateChanged;
}
