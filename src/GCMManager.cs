/*
 * Requests device registration on Android by calling a Java helper class's requestPushService,
 * then stores the token reported back. GetThis finds or creates a single instance that survives
 * scene loads. Start sends the request, one of the two private callbacks records the outcome, and
 * callers poll IsRegistrationFinished before reading GetDeviceToken.
 */
using UnityEngine;

public class GCMManager : MonoBehaviour
{
    private static GCMManager s_this;


    private bool mIsGetDeviceToken;
    private string mDeviceToken = string.Empty;

    #region For debug
    private static string m_DebugMessage = string.Empty;
    #endregion For debug

    /// <summary>
    /// Searches the scene for an existing GCMManager first and only creates a new game object named
    /// GCMManager when none exists; the result is cached in s_this.
    /// </summary>
    public static GCMManager GetThis
    {
        get
        {
            if (s_this == null)
            {
                s_this = (GCMManager)FindObjectOfType(typeof(GCMManager));

                if (s_this == null)
                {
                    GameObject obj = new GameObject("GCMManager");
                    s_this = obj.AddComponent<GCMManager>();
                }
            }

            return s_this;
        }
    }

    #region For debug

    void OnGUI()
    {
    }

    #endregion

    void Awake()
    {
        // Keeps the component, and the token it stores, alive across scene changes.
        DontDestroyOnLoad(this);
    }

    void Start()
    {
        AndroidJavaClass _jclass = new AndroidJavaClass("com.calmetro.common.GCMHandler");
        // The last three strings are the object name that GetThis gives a new instance and the
        // names of the two private callbacks below.
        _jclass.CallStatic("requestPushService", AndroidManager.Instance.currentActivity, 
            "YOUR_GCM_SENDER_ID", 
            "데몽헌터",
            "GCMManager",
            "RegistrationSucceed",
            "RegistrationError"
            );
    }

    public void SaveSetting(string strKey, string strValue)
    {
        AndroidJavaClass _jclass = new AndroidJavaClass("com.calmetro.common.GCMHandler");

        _jclass.CallStatic("saveSetting", AndroidManager.Instance.currentActivity, strKey, strValue);
    }

    private void RegistrationSucceed(string p_DeviceToken)
    {
        CDefine.DebugLog("RegistrationSucceed] " + p_DeviceToken);

        #region For debug
        m_DebugMessage += "RegistrationSucceed] " + p_DeviceToken + "\n";
        #endregion For debug

        mDeviceToken  = p_DeviceToken;
        mIsGetDeviceToken = true;
    }


    private void RegistrationError(string p_ErrorMessage)
    {
        CDefine.DebugLog("RegistrationError] " + p_ErrorMessage);

        #region For debug
        m_DebugMessage += "RegistrationError] " + p_ErrorMessage + "\n";
        #endregion For debug

        // An error also marks registration as finished but leaves the token empty, so callers
        // waiting on IsRegistrationFinished stop waiting and have to check for an empty token.
        mDeviceToken = string.Empty;
        mIsGetDeviceToken = true;
    }

    public bool IsRegistrationFinished()
    {
        return mIsGetDeviceToken;
    }

    public string GetDeviceToken()
    {
        CDefine.DebugLog("GCMManager.GetDeviceToken called, return " + mDeviceToken + "\n");
        return mDeviceToken;
    }
}
