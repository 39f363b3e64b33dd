/*
 * MonoBehaviour that owns the CGameMain manager set and ties it to Unity's callbacks. Awake
 * creates it. Start applies the fog option, prepares play state, refreshes background shaders,
 * initialises the managers and starts each manager's LoadFromFile as a coroutine. Update forwards
 * to the managers only in the play state, and FixedUpdate drives the camera manager. Once loading
 * has finished, OnGUI runs a full-screen colour overlay whose colour and starting alpha come from
 * BackTextureColor; its fade-in also swaps the loading panel for the play UI. The overlay alpha is
 * exposed as FadeIn, which CGameMain waits on before starting its clock.
 */
using UnityEngine;
using System.Collections;




public class CGamePlay : MonoBehaviour
{
    public enum e_BackColorMode
    {
        fadeIn,
        fadeOut,
    }
    
    
    public bool m_Initialized = false;
    private Color m_BackColor;
    private e_BackColorMode m_BackColorMode;
    // 배경 텍스쳐
    public	Texture2D m_Tex_Back;

    public float m_fParam01;
    public float m_fParam02;
    public float m_fParam03;
    public float m_fParam04;
    public float m_fParam05;
    public float m_fParam06;
    public float m_fParam07;
    public float m_fParam08;
    public float m_fParam09;
    public float m_fParam10;
    public float m_fParam11;
    public float m_fParam12;
    public float m_fParam13;
    public float m_fParam14;
    public float m_fParam15;
    public float m_fParam16;
    public float m_fParam17;
    public float m_fParam18;
    public float m_fParam19;
    public float m_fParam20;
    public float m_fParam21;
    public float m_fParam22;
    public float m_fParam23;
    public float m_fParam24;
    public float m_fParam25;
    public float m_fParam26;
    public float m_fParam27;
    public float m_fParam28;
    public float m_fParam29;
    public float m_fParam30;

    // 색 진하기
    public	float		m_fBackColorAlpha	= 1.3f;	//	투명도

    // 인트로 대기 시간, 0보다 작으면 로딩 후 바로 인트로
    public float m_fIntroDelayTime = -1f;

    /// <summary>
    /// Goes below zero only after the fade-in has fully run out, which is the point where CGameMain
    /// starts its clock.
    /// </summary>
    public float			FadeIn { get { return m_fBackColorAlpha; } }



    /// <summary>
    /// Set first thing in OnDestroy so other code can tell that shutdown is under way.
    /// </summary>
    private bool            m_IsOnDestroyManager = false;
    protected CGameMain  m_pGameMain;
    #region GetManagerFunction

    public CManager Manager( CManager.EManagerID p_iManagerID )
    {
        if( false == IsInit() )	//	게임 초기화 전에 매니저 참조를 시도하면, 참조하지 않는다.
            return null;
        // Returns null before Awake has created CGameMain and after OnDestroy has cleared it.
        return m_pGameMain.Manager( p_iManagerID );
    }
    public bool IsInit()
    {
        if( null == m_pGameMain )
            return false;
        return true;
    }

    public bool GetOnDestroyManager() { 
        return m_IsOnDestroyManager; 
    }

    #endregion





	void OnDestroy()		//	프로그램 종료 시에
	{
		m_IsOnDestroyManager	= true;	//	includeManager에서 매니저 객체 참조시 예외처리 필요. (IsInit()에서 사용중)

		if( null != m_pGameMain )
		{
			// Destroys the manager set, then drops the reference so that IsInit reports false and
			// Manager returns null.
			m_pGameMain.OnDestroy();
			m_pGameMain = null;
		}
	}

	void Awake()
	{
		m_pGameMain = new CGameMain( CManager.EManagerID.MI_GAME_MAIN, 0.0f );
	}

	void Start()
	{
		COptionControl control = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
		// High quality turns fog on, and normal and low turn it off. Any other value leaves
		// RenderSettings.fog as it was.
		switch(control.Grahpic)
		{
			case COptionControl.E_GRAPHIC.GRAPHIC_HIGH:
			{
				RenderSettings.fog = true;
				break;
			}
				
			case COptionControl.E_GRAPHIC.GRAPHIC_NORMAL:
			case COptionControl.E_GRAPHIC.GRAPHIC_LOW:
			{
				RenderSettings.fog = false;
				break;
			}
		}
		CSingleton<CState>.Instance.InitGamePlayState();
   		SetBackGroundShader();
		// Play state is prepared first, then the managers are initialised, and only then do their
		// loads start.
		m_pGameMain.Init();
		LoadFromFileManager();
	}

    void SetBackGroundShader()
    {
        GameObject goBackGround = GameObject.Find("BackGround");
        Renderer[] renders = goBackGround.GetComponentsInChildren<Renderer>(true);
        foreach( Renderer r in renders)
        {
            foreach( Material m in r.materials)
            {
                string strMtlName  = m.shader.name;
                
                // Looks up the shader again by its own name and reassigns it. Reading r.materials
                // gives this renderer its own material instances.
                Shader newShader = Shader.Find(strMtlName);
                if( null != newShader)
                {
                    m.shader = newShader; 
                }    
                else
                {
                    Debug.LogWarning("unable to refresh shader: " + strMtlName + " in material " + m.name);
                }
            }
        }

        
    }


	void LoadFromFileManager()
	{
		CGameMain lpGameMain = (CGameMain)Manager( CManager.EManagerID.MI_GAME_MAIN );
		for( int iIndex = 0; iIndex < lpGameMain.m_pMngArray.Count; ++iIndex ) {
			// Starts at index 0, so CGameMain's own LoadFromFile also runs and counts itself.
			StartCoroutine( lpGameMain.m_pMngArray[iIndex].LoadFromFile() );
		}
	}



	void Update()
	{
		if( ( CSingleton<CState>.Instance.GameState == CState.GAME_STATE.GAME_STATE_PLAY )
			&& ( null != m_pGameMain ) )
		{
			m_pGameMain.Update();

		}
	}

	void FixedUpdate()
	{
		CCameraManager lpCameraManager = (CCameraManager)Manager( CManager.EManagerID.MI_CAMERA_MANAGER );
		// The camera manager's LateUpdate is called from the fixed-timestep callback, so it runs
		// at the physics rate rather than once per rendered frame.
		lpCameraManager.LateUpdate();
	}

	void LateUpdate()
	{

	}

	void OnBecameVisible()
	{
	}

	void OnBecameInvisible()
	{
	}

	void OnGUI()
	{
		if( null == m_pGameMain  )
			return;

		if( m_pGameMain.IsManagerLoadComplete() )
		{
            // Leaves the overlay untouched for 3 seconds after the global UI's creation time.
            if (Time.time < CSingleton<CGlobalUI>.Instance.m_fCreateTime + 3f)
                return;

            CUIManager pUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);

			switch ( m_BackColorMode )
			{
			case e_BackColorMode.fadeIn:	
				// Alpha falls by one per second of frame time, so starting from 1.3 it takes about
				// 1.3 seconds to pass zero.
				m_fBackColorAlpha -= Time.deltaTime;	

				// Runs once: it removes the loading panel, shows the two play UI sets and checks
				// tutorial events half a second later.
				if( !m_Initialized )
				{
					pUIManager.m_clUIInfo.RemoveDynamicUI("Loading_Panel(Clone)");
					pUIManager.m_clUIInfo.ActiveUI( "play_base_set(Clone)", true, false );
					pUIManager.m_clUIInfo.ActiveUI( "play_stick_set(Clone)", true, false );
					StartCoroutine(CheckTutorialEvent(0.5f));
					
					m_Initialized = true;
				}
				
				break;
			case e_BackColorMode.fadeOut:
				// Black or white fade out to full cover at 1, while other colours stop at 0.6.
				// Alpha can pass either limit by up to one frame's deltaTime.
				if( m_BackColor == Color.black || m_BackColor == Color.white )
				{
					if( m_fBackColorAlpha < 1 )
						m_fBackColorAlpha += Time.deltaTime;
				}else
				{
					if( m_fBackColorAlpha < 0.6f )
						m_fBackColorAlpha += Time.deltaTime;
				}
				break;
			}


			// Nothing is drawn at zero or below. GUI.color is restored afterwards so that later
			// GUI calls keep their own colour.
			if( m_fBackColorAlpha > 0 )
			{
				Color	lpOrgColor = GUI.color;
				Color	lpTempColor = lpOrgColor;
				lpTempColor.a = m_fBackColorAlpha;

				GUI.color = lpTempColor;

				//	텍스쳐를 출력
				GUI.DrawTexture( new Rect( 0, 0, Screen.width, Screen.height ), m_Tex_Back );
				GUI.color = lpOrgColor;
			}
		}
	}

	public void BackTextureColor( Color p_Color, e_BackColorMode p_Mode )
	{
		m_BackColor = p_Color;

		// Fills every pixel with the colour and uploads the result. SetPixels requires the texture
		// to be readable.
		Color[] pColors = new Color[m_Tex_Back.width * m_Tex_Back.height];
		for( int iIndex = 0; iIndex < pColors.Length; ++iIndex ) {
			pColors[iIndex] = p_Color;
		}
		m_Tex_Back.SetPixels( 0, 0, m_Tex_Back.width, m_Tex_Back.height, pColors );
		m_Tex_Back.Apply();

		m_BackColorMode = p_Mode;
		switch (p_Mode)
		{
		case e_BackColorMode.fadeIn:
			// Fade-in starts above 1 and fade-out starts from 0, matching the directions in which
			// OnGUI moves the alpha.
			m_fBackColorAlpha	= 1.3f;
			break;
		case e_BackColorMode.fadeOut:
			m_fBackColorAlpha	= 0f;
			break;
		}
	}
    
    IEnumerator CheckTutorialEvent(float fDelay)
    {
        // Waits fDelay seconds of scaled time before asking the tutorial control to check its
        // events.
        yield return new WaitForSeconds(fDelay);
        CTutorialControl control = (CTutorialControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_TUTORIAL_CONTROL);
        control.CheckTutorialEvent();
    }
}
