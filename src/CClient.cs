using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The client root: owns one CControl per EControlID, loads their tables once, then the local save,
/// and keeps the user data (eUser) and the game mode (m_Game) for every scene.
/// </summary>
public class CClient
{
	/// <summary>
	/// Hosts the load coroutines: the scene scripts that call Init are destroyed on a scene change,
	/// this object is not.
	/// </summary>
	public class CClientLoader : MonoBehaviour
	{
	}

	private Dictionary<CControl.EControlID, CControl> m_dicControl;
	private CClientLoader m_cLoader;
	private bool m_bInit = false;
	private bool m_bLoading = false;
	private int m_iTryControlLoad = 0;
	private int m_iControlLoadComplete = 0;

	/// <summary>
	/// The controls the patch screen loads itself, before Init runs.
	/// </summary>
	private static readonly CControl.EControlID[] m_aDefaultSettingID = { CControl.EControlID.CI_LANG_CONTROL, CControl.EControlID.CI_SHOP_CONTROL };

	public CUser eUser = new CUser();
	public CGameMode m_Game = new CGameMode();

	/// <summary>
	/// Builds the controls on first use: the patch screen asks for them before any Init.
	/// </summary>
	private void CreateControl()
	{
		if (m_dicControl != null)
			return;

		// The tables write decimals with a dot: float.Parse reads them alike on every device locale.
		System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
		m_dicControl = new Dictionary<CControl.EControlID, CControl>();
		AddControl(new CMapControl(CControl.EControlID.CI_MAP_CONTROL, 0f));
		AddControl(new CUnitControl(CControl.EControlID.CI_UNIT_CONTROL, 0f));
		AddControl(new CShopControl(CControl.EControlID.CI_SHOP_CONTROL, 0f));
		AddControl(new CVisualControl(CControl.EControlID.CI_VISUAL_CONTROL, 0f));
		AddControl(new CSoundControl(CControl.EControlID.CI_SOUND_CONTROL, 0f));
		AddControl(new CLanguageControl(CControl.EControlID.CI_LANG_CONTROL, 0f));
		AddControl(new CEventControl(CControl.EControlID.CI_EVENT_CONTROL, 0f));
		AddControl(new COptionControl(CControl.EControlID.CI_OPTION_CONTROL, 0f));
		AddControl(new CSkillControl(CControl.EControlID.CI_SKILL_CONTROL, 0f));
		AddControl(new CCardControl(CControl.EControlID.CI_CARD_CONTROL, 0f));
		AddControl(new CUserControl(CControl.EControlID.CI_USER_CONTROL, 0f));
		AddControl(new CSystemMessageControl(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL, 0f));
		AddControl(new CLoadingControl(CControl.EControlID.CI_LOADING_CONTROL, 0f));
		AddControl(new CNoticeControl(CControl.EControlID.CI_NOTICE_CONTROL, 0f));
		AddControl(new CCharacterControl(CControl.EControlID.CI_CHARACTER_CONTROL, 0f));
		AddControl(new CAchieveControl(CControl.EControlID.CI_ACHIEVE_CONTROL, 0f));
		AddControl(new CItemControl(CControl.EControlID.CI_ITEM_CONTROL, 0f));
		AddControl(new CTutorialControl(CControl.EControlID.CI_TUTORIAL_CONTROL, 0f));
	}

	private void AddControl(CControl cControl)
	{
		// Every control shares this dictionary, so each can reach the others through Control().
		cControl.dicControl = m_dicControl;
		m_dicControl.Add(cControl.cID, cControl);
	}

	/// <summary>
	/// Null for an id that has no control.
	/// </summary>
	public CControl Control(CControl.EControlID eID)
	{
		CreateControl();

		CControl cControl;
		if (m_dicControl.TryGetValue(eID, out cControl))
			return cControl;

		return null;
	}

	/// <summary>
	/// Every scene calls this in Awake; only the first call does the work.
	/// </summary>
	public void Init()
	{
		if (m_bInit)
			return;
		m_bInit = true;

		CreateControl();
		foreach (CControl cControl in m_dicControl.Values)
		{
			cControl.Init();
		}
		m_Game.Init();

		GameObject goLoader = new GameObject("CClient");
		Object.DontDestroyOnLoad(goLoader);
		m_cLoader = goLoader.AddComponent<CClientLoader>();
		m_bLoading = true;
		m_cLoader.StartCoroutine(LoadControl());
	}

	/// <summary>
	/// Loads every control not loaded yet (the patch screen loads some itself), then the local save.
	/// </summary>
	private IEnumerator LoadControl()
	{
		List<CControl> listLoad = new List<CControl>();
		foreach (CControl cControl in m_dicControl.Values)
		{
			if (cControl.GetTryLoadFromFile() == false && cControl.GetLoadFromFileComplete() == false)
				listLoad.Add(cControl);
		}

		for (int i = 0; i < listLoad.Count; i++)
		{
			yield return m_cLoader.StartCoroutine(listLoad[i].LoadFromFile());
		}

		while (m_iTryControlLoad != m_iControlLoadComplete)
		{
			yield return null;
		}

		CSingleton<CFileControl>.Instance.LoadFile();
		m_bLoading = false;
	}

	public void Update()
	{
		if (m_dicControl == null)
			return;

		foreach (CControl cControl in m_dicControl.Values)
		{
			if (cControl.IsNowUpdateTime())
				cControl.Update();
		}
	}

	public void OnDestroy()
	{
		if (m_dicControl != null)
		{
			foreach (CControl cControl in m_dicControl.Values)
			{
				cControl.OnDestroy();
			}
			m_dicControl = null;
		}
		if (m_cLoader != null)
		{
			Object.Destroy(m_cLoader.gameObject);
			m_cLoader = null;
		}
		m_Game.OnDestroy();
		m_bInit = false;
		m_bLoading = false;
		m_iTryControlLoad = 0;
		m_iControlLoadComplete = 0;
		// The next Init reads the save anew.
		CSingleton<CFileControl>.Instance.bLoadComplete = false;
	}

	public void AddTryControlLoad()
	{
		++m_iTryControlLoad;
	}

	public void AddControlLoadComplete()
	{
		++m_iControlLoadComplete;
	}

	/// <summary>
	/// True once Init's loads have all run (a control starts its load only after the one before has
	/// finished, so equal counts alone can be a moment between two loads) and each has finished.
	/// </summary>
	public bool IsControlLoadComplete()
	{
		return m_bInit && m_bLoading == false && m_iTryControlLoad == m_iControlLoadComplete;
	}

	/// <summary>
	/// True once the local save has been read (or found missing).
	/// </summary>
	public bool IsFileLoadComplete()
	{
		return CSingleton<CFileControl>.Instance.bLoadComplete;
	}

	/// <summary>
	/// True once the language and shop tables are in: the texts every popup needs.
	/// </summary>
	public bool IsLoadDefaultSettingComplete()
	{
		for (int i = 0; i < m_aDefaultSettingID.Length; i++)
		{
			if (Control(m_aDefaultSettingID[i]).GetLoadFromFileComplete() == false)
				return false;
		}
		return true;
	}
}
