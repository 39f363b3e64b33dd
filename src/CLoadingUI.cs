/*
 * Drives the loading screen. Awake switches the game state to loading, initializes the client and
 * UI, and records the creation time. Start builds the panel, fills the progress bar, background
 * and hint text from the loading controller and starts loading the scene. Each frame Update ticks
 * the client and moves the progress bar with the scene load. In asset-bundle mode Update also
 * starts a one-time level download, restarts it when it times out or stalls, and loads the scene
 * again once the download reports done.
 */
using UnityEngine;

public class CLoadingUI : CUI
{
    //Handle.
    UISlider hpHandle;
    //Handle.
    //API interface.
	#region API interface
    /// <summary>
    /// Destory this instance.
    /// </summary>
	void OnDestroy()
    {
   		baseOnDestroy();
    }
    /// <summary>
    /// Awake this instance.
    /// Initializes this instance.
    /// </summary>
    void Awake()
    {
		//The setting of state machine.
		CState.GAME_STATE __state = CSingleton<CState>.Instance.GameState;
		__state = CState.GAME_STATE.GAME_STATE_LOADING;
		CSingleton<CState>.Instance.GameState = __state;
        //Initializes the.
		CSingleton<CClient>.Instance.Init();
        //Init UI.
		InitUI();
        CSingleton<CGlobalUI>.Instance.m_fCreateTime = Time.time;
    }
    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        CSingleton<CGlobalUI>.Instance.LoadingNumber(this);

        GameObject __load = Instantiate(ResourceSwitcher.Load("Prefabs/UI/Loading_Panel")) as GameObject;
        // The slider and labels looked up by name below are expected under this panel, so it is
        // attached before those lookups.
        this.AddDynamicUI(__load.transform, "Anchor", string.Empty);

        //Hp slider.
        hpHandle = GetUI("Loading_set_Progress_Bar") as UISlider;
        hpHandle.setvalue = 0.0f;

        //Controller.
        CLoadingControl __control = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LOADING_CONTROL) as CLoadingControl;
        CSingleton<CGlobalUI>.Instance.m_szLoadingText = __control.GetLoadingText();
        int __code = __control.GetLoadingCode();
        CSingleton<CGlobalUI>.Instance.m_szLoadingBG = __control.GetLoadingBG();
        Texture2D __texture2D = ResourceSwitcher.Load(CSingleton<CGlobalUI>.Instance.m_szLoadingBG, typeof(Texture2D)) as Texture2D;
        this.EditUITexture("Loading_set_bg", __texture2D);

        //language controller.
        CLanguageControl __lang_control = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL) as CLanguageControl;
        // The localized text for the controller's code replaces the controller's text only when it
        // is not empty; otherwise the controller's text stays as the hint.
        string __szText = __lang_control.GetText(__code);
        if (__szText != string.Empty)
        {
            CSingleton<CGlobalUI>.Instance.m_szLoadingText = __szText;
        }
        EditUILabelText("Loading_set_txt_hint", "[Tip] " + CSingleton<CGlobalUI>.Instance.m_szLoadingText);

        CSingleton<CClient>.Instance.eUser.eUserInfo.GetMainPlayer().ClearHitCount();

        // Both branches start the same load. In asset-bundle mode Update calls SetSceneLoad a
        // second time once the download flag turns true.
        if(ResourceSwitcher.Mode == ResourceSwitcher.eMode.eAssetbundle)
        {
            SetSceneLoad();
        }
        else
        {
            SetSceneLoad();
        }
    }
    /// <summary>
    /// Update this instance.
    /// </summary>
    bool m_bDownLoadLevelsOK = false;
    bool m_bDownLoadLevelsOnceStart = false;
    /// <summary>
    /// Starting at -10 makes the ten-second check below pass on the first frame, since -10 + 10 = 0
    /// is below any positive Time.time.
    /// </summary>
    float m_Timeout = -10.0f;
    float m_fLogTimeOutClock = 0;
    string m_logTimeOutclock = string.Empty;
    void Update()
    {
        CSingleton<CClient>.Instance.Update();
        UpdateUI();
        if (ResourceSwitcher.Mode == ResourceSwitcher.eMode.eAssetbundle)
        {  
            // The local flag limits this reload to once per true transition of the shared download
            // flag.
            if (!m_bDownLoadLevelsOK && ResourceSwitcher.m_bAssetbunndleDownLoadLevelsOK)
            {
                SetSceneLoad();
                m_bDownLoadLevelsOK = true;
            }
            if (m_bDownLoadLevelsOnceStart == false)
            {
                m_bDownLoadLevelsOnceStart = true;
                // Only level names containing "stage_" get a download; for others the shared flag
                // is never set here.
                if (CDefine.m_szLevelName.Contains("stage_"))
                {
                    StartCoroutine(ResourceSwitcher.DownLoadAssetBundleOnce(ResourceSwitcher.GetSceneUpdateInfo(CDefine.m_szLevelName)));
                }
            }
            if (ResourceSwitcher.m_bAssetbunndleDownLoadLevelsOK == false)
            {
                // A reported timeout stops every coroutine on this component and resets the state,
                // so the download starts again next frame.
                if(ResourceSwitcher.m_bTimeout)
                {
                    ResourceSwitcher.m_bTimeout = false;
                    StopAllCoroutines();                    
                    m_bDownLoadLevelsOnceStart = false;                    
                    ResourceSwitcher.m_bAssetbunndleDownLoadLevelsOK = false;
                    m_Timeout = -10.0f;
                    m_fLogTimeOutClock = 0.0f;
                    m_logTimeOutclock = string.Empty;
                }
                // A snapshot of the download clock and log is taken every ten seconds. If a
                // non-empty snapshot matches the current values ten seconds later (for example
                // taken at 10s and unchanged at 20s), the download counts as stalled and is
                // restarted.
                if (m_Timeout + 10.0f < Time.time)
                {
                    m_Timeout = Time.time;
                    if(m_logTimeOutclock != string.Empty && m_fLogTimeOutClock == ResourceSwitcher.m_fClock && m_logTimeOutclock == ResourceSwitcher.m_szTempLog)
                    {
                        //Add Stop Coroutine
                        StopAllCoroutines();                        
                        m_bDownLoadLevelsOnceStart = false;                        
                        ResourceSwitcher.m_bAssetbunndleDownLoadLevelsOK = false;
                        m_fLogTimeOutClock = 0.0f;
                        m_logTimeOutclock = string.Empty; 
                    }
                    else
                    {
                        m_fLogTimeOutClock = ResourceSwitcher.m_fClock;
                        m_logTimeOutclock = ResourceSwitcher.m_szTempLog;
                    }                   
                }                
            }           
        }
        if (asyncOperation != null)
        {
            // Progress of 0.8 or more shows as full; 0.45 shows as 45.
            hpHandle.setvalue = (asyncOperation.progress >= 0.8f ? 1.0f : asyncOperation.progress);
            EditUILabelText("Loading_set_txt_loading", "Loading..." + CDefine.FloorPoint(hpHandle.setvalue * 100.0f,0).ToString());
        }
    }
    void SetSceneLoad()
    {
        StartCoroutine(LoadScene(CDefine.m_szLevelName,0.0f));
    }
	#endregion //API interface.
}
