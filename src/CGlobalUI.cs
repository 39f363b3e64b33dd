using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// What the screens share across scenes: the common popups, the player's selections (map, area,
/// difficulty, shop tab), the loading screen's tip, the account flags CFileControl saves, and the
/// lobby's hero and members.
/// </summary>
public class CGlobalUI
{
	public enum E_DIFFICULT
	{
		normal = 0,
		hard,
		hell,
	}

	public enum E_CHARACTER
	{
		꼬마아이 = 2,
	}

	public enum e_ShopTab
	{
		none = 0,
		gacha,
		gold,
		ring,
	}

	#region Selections
	public E_DIFFICULT m_EMapLevel = E_DIFFICULT.normal;
	/// <summary>
	/// The map last chosen to play (0: none yet).
	/// </summary>
	public int m_nCurrentPlayerGameMapID = 0;
	/// <summary>
	/// The area (zone) shown on the mission select (0: none yet).
	/// </summary>
	public ushort m_eNowArea = 0;
	public e_ShopTab eShopTab = e_ShopTab.none;
	public List<GameObject> m_setPointInfoPopup = new List<GameObject>();
	#endregion

	#region Account and save flags (CFileControl)
	public bool bAccountTermAgree = false;
	public bool bDefaultSystemLanguage = false;
	public bool bRefreshHunterRank = false;
	public bool bShowAttentionPanel = false;
	public bool bCloudAutoSave = false;
	public string strSavedGoogleAssetBundleVersionCode = string.Empty;
	public double dPlayTime = 0;
	public bool bBGMMute = false;
	#endregion

	#region Loading
	public string m_szLoadingText = string.Empty;
	public string m_szLoadingBG = string.Empty;
	/// <summary>
	/// When the last loading began.
	/// </summary>
	public float m_fCreateTime = 0f;
	/// <summary>
	/// The screen being left by the scene load in progress: its teardown is a scene change, not the
	/// end of the client.
	/// </summary>
	public string m_LoadLevel = string.Empty;
	/// <summary>
	/// A fatal popup is up: no scene load starts.
	/// </summary>
	public bool m_popupSetOkFail = false;
	#endregion

	#region Lobby state (CMainUI, CUI)
	public bool cuq = false;
	public bool cur = false;
	public bool cuo = false;
	public bool cui = false;
	public bool cul = false;
	public bool ࡾ = false;
	public float ࣆ = 0f;
	public string ࢌ = string.Empty;
	#endregion

	#region Reset with the account (CUserInfo.AdminReset)
	public bool bFind = false;
	public int nFindCount = 0;
	public bool bShowWhiteWindow = false;
	public string stLastDifficulty = string.Empty;
	public string stLastChapter = string.Empty;
	public int nBossIndex = 0;
	public List<string> liBoss = new List<string>();
	public float fOtherJoyAngleEuler = 0f;
	public bool bIsOnOvering = false;
	#endregion

	private CUI m_cMainUI;

	#region Popups
	/// <summary>
	/// Builds a common popup view on the screen, replacing one of the same name.
	/// </summary>
	private void AddPopup(CUI cUI, string strPrefab)
	{
		string strName = strPrefab + "(Clone)";
		cUI.RemovePopupUI(strName);
		cUI.RemoveDynamicUI(strName);

		GameObject goPopup = (GameObject)Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/" + strPrefab));
		goPopup.name = strName;
		cUI.AddDynamicUI(goPopup.transform, "Anchor", string.Empty);
		cUI.AddPopupUI(strName);
	}

	/// <summary>
	/// A message with one button: it calls strFunc on cUI, with objData as the button's data
	/// (GetUIData) when given.
	/// </summary>
	public void NGUIPopupSetOk(string strText, object objData, string strFunc, CUI cUI)
	{
		if (cUI == null)
			return;

		AddPopup(cUI, "popup_set_ok");
		cUI.EditUILabelText("txt_popup_set_ok_contents", strText);
		cUI.EditButtonLinkScript("Btt_popup_set_ok", cUI, UIButtonMessage.Trigger.OnClick);
		cUI.EditButtonLinkFunction("Btt_popup_set_ok", strFunc, UIButtonMessage.Trigger.OnClick);
		if (objData != null)
			cUI.SetUIData("Btt_popup_set_ok", objData, UIButtonMessage.Trigger.OnClick);
	}

	/// <summary>
	/// A message with one button per label: button i runs aFunc[i] on cUI when pressed and
	/// aCloseFunc[i] when clicked. strPopupName names the view ("popup_set_ok2(Clone)").
	/// </summary>
	public void NGUIPopupSetOk(string strText, string[] aButtonText, string[] aFunc, string[] aCloseFunc, CUI cUI, string strPopupName)
	{
		if (cUI == null)
			return;

		string strPrefab = strPopupName.Replace("(Clone)", string.Empty);
		AddPopup(cUI, strPrefab);
		cUI.EditUILabelText("txt_" + strPrefab + "_contents", strText);
		for (int i = 0; i < aButtonText.Length; i++)
		{
			string strButton = "Btt_" + strPrefab + "_0" + (i + 1);
			cUI.EditUILabelText("txt_" + strPrefab + "_0" + (i + 1), aButtonText[i]);
			cUI.EditButtonLinkScript(strButton, cUI, UIButtonMessage.Trigger.OnPress);
			cUI.EditButtonLinkFunction(strButton, aFunc[i], UIButtonMessage.Trigger.OnPress);
			cUI.EditButtonLinkScript(strButton, cUI, UIButtonMessage.Trigger.OnClick);
			cUI.EditButtonLinkFunction(strButton, aCloseFunc[i], UIButtonMessage.Trigger.OnClick);
		}
	}

	/// <summary>
	/// A question: OK calls strOkFunc on okTarget (objData is the OK button's data when given), No
	/// calls strNoFunc on noTarget. The popup shows on cUI.
	/// </summary>
	public void NGUIPopupSetOkNo(string strText, object objData, string strOkFunc, string strNoFunc, MonoBehaviour okTarget, MonoBehaviour noTarget, CUI cUI)
	{
		if (cUI == null)
			return;

		AddPopup(cUI, "popup_set_ok_no");
		cUI.EditUILabelText("txt_popup_set_ok_no_contents", strText);
		cUI.EditButtonLinkScript("Btt_popup_set_ok_no_ok", okTarget != null ? okTarget : cUI, UIButtonMessage.Trigger.OnClick);
		cUI.EditButtonLinkFunction("Btt_popup_set_ok_no_ok", strOkFunc, UIButtonMessage.Trigger.OnClick);
		cUI.EditButtonLinkScript("Btt_popup_set_ok_no_no", noTarget != null ? noTarget : cUI, UIButtonMessage.Trigger.OnClick);
		cUI.EditButtonLinkFunction("Btt_popup_set_ok_no_no", strNoFunc, UIButtonMessage.Trigger.OnClick);
		if (objData != null)
			cUI.SetUIData("Btt_popup_set_ok_no_ok", objData, UIButtonMessage.Trigger.OnClick);
	}

	/// <summary>
	/// A message without buttons (a wait); the screen closes it with EH_btn_popup_empty. Asked again
	/// while open, only its text changes.
	/// </summary>
	public void NGUIPopupSetEmpty(string strText, CUI cUI)
	{
		if (cUI == null)
			return;

		if (cUI.GetUI("popup_set_empty(Clone)") == null)
			AddPopup(cUI, "popup_set_empty");
		cUI.EditUILabelText("txt_popup_set_empty_contents", strText);
	}
	#endregion

	/// <summary>
	/// An object of the open screen, by its name (null when the screen has none).
	/// </summary>
	public GameObject GetUI(string strName)
	{
		Component c = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL).pParent.GetUI(strName);
		return c != null ? c.gameObject : null;
	}

	/// <summary>
	/// The user data changed: the lobby screen shows the new gold and name.
	/// </summary>
	public void SetMainUI(CUI cUI)
	{
		m_cMainUI = cUI;
		if (m_cMainUI == null)
			return;

		CUserInfo cUserInfo = CSingleton<CClient>.Instance.eUser.eUserInfo;
		m_cMainUI.EditUILabelText("txt_gold", m_cMainUI.InsertComma(cUserInfo.nGold.ToString()));
		m_cMainUI.EditUILabelText("txt_player_name", cUserInfo.sName);
	}

	/// <summary>
	/// A loading begins: picks its tip and background.
	/// </summary>
	public void LoadingNumber(CUI cUI)
	{
		m_fCreateTime = Time.time;

		CLoadingControl cLoadingControl = (CLoadingControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LOADING_CONTROL);
		if (cLoadingControl.GetLoadFromFileComplete() == false)
			return;

		m_szLoadingText = cLoadingControl.GetLoadingText();
		m_szLoadingBG = cLoadingControl.GetLoadingBG();

		CLanguageControl cLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		string strTip = cLanguageControl.GetText(cLoadingControl.GetLoadingCode());
		if (string.IsNullOrEmpty(strTip) == false)
			m_szLoadingText = strTip;
	}

	/// <summary>
	/// Shows the bought card as chosen: the element strName, else the button that sent the buy.
	/// </summary>
	public void AddSelectCardEffect(CUI cUI, object sender, string strName = null)
	{
		if (string.IsNullOrEmpty(strName) && sender is GameObject)
			strName = ((GameObject)sender).name;
		if (cUI == null || string.IsNullOrEmpty(strName))
			return;

		cUI.AddImpactUI(strName, 0f, 0.5f, true, false);
	}

	#region Lobby units
	/// <summary>
	/// The user's hero as a lobby model named sID + "c" + character number, at vPos and fScale;
	/// bLobbyWork lets it walk.
	/// </summary>
	public static CUnit MakeUserUnit(CUI cUI, CUser user, Vector3 vPos, float fScale, bool bLobbyWork)
	{
		int nCharacterNo = user.eUserInfo.nCharacterNo;
		CCharacterControl cCharacterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
		stCharacterInfo info = cCharacterControl.GetCharacterInfo(nCharacterNo);
		string strModel = (info.m_ModelNames != null && info.m_ModelNames.Count > 0) ? info.m_ModelNames[0] : nCharacterNo.ToString();
		return MakeUserUnit(cUI, user, vPos, strModel, nCharacterNo, fScale, bLobbyWork);
	}

	/// <summary>
	/// A monster card as a lobby member at vPos and fScale; bWalk lets it walk, bCollision keeps its
	/// collision on. Null for an unknown card.
	/// </summary>
	public static CUnit MakeNpcUnit(CUI cUI, stCardInfo cardInfo, Vector3 vPos, float fScale, bool bWalk, bool bCollision)
	{
		if (cardInfo.Card_index == 0)
			return null;

		CMonsterInfo cMonsterInfo = new CMonsterInfo();
		cMonsterInfo.monsterCardInfo = cardInfo;

		CUnit unit = MakeUnit(cUI, ++m_nNpcUnitIndex, CUnit.e_UnitType.monster, cMonsterInfo, "Prefabs/Monster/" + cardInfo.prefab, vPos, fScale, bWalk);
		SetAnimator<CAnimatorMonster>(unit);
		unit.collisionEnable = bCollision;
		return unit;
	}

	/// <summary>
	/// Model strModel of character nCharacterNo at vPos and fScale, named like the lobby hero; the
	/// character screen builds one per character and skin.
	/// </summary>
	public static CUnit MakeUserUnit(CUI cUI, CUser user, Vector3 vPos, string strModel, int nCharacterNo, float fScale)
	{
		return MakeUserUnit(cUI, user, vPos, strModel, nCharacterNo, fScale, false);
	}

	private static CUnit MakeUserUnit(CUI cUI, CUser user, Vector3 vPos, string strModel, int nCharacterNo, float fScale, bool bWalk)
	{
		CCharacterControl cCharacterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
		CPlayerInfo cPlayerInfo = new CPlayerInfo();
		cPlayerInfo.m_stCI = cCharacterControl.GetCharacterInfo(nCharacterNo);

		CUnit unit = MakeUnit(cUI, nCharacterNo, CUnit.e_UnitType.user, cPlayerInfo, "Prefabs/Character/" + strModel, vPos, fScale, bWalk);
		unit.User = user;
		unit.Visual.m_fxRoot.name = user.sID + "c" + nCharacterNo;
		SetAnimator<CAnimatorUser>(unit);
		return unit;
	}

	// The unit's model drives it through its animator controller of type T (the one on the model, or a new one).
	private static void SetAnimator<T>(CUnit unit) where T : CAnimatorController
	{
		T cAnimator = unit.Visual.m_fxRoot.GetComponent<T>();
		if (cAnimator == null)
			cAnimator = unit.Visual.m_fxRoot.AddComponent<T>();
		unit.AnimatorController = cAnimator;
		unit.AnimatorController.SetUnit(unit);
	}

	private static int m_nNpcUnitIndex = 0;

	private static CUnit MakeUnit(CUI cUI, int nUnitIndex, CUnit.e_UnitType eType, CUnitInfo cUnitInfo, string strPath, Vector3 vPos, float fScale, bool bWalk)
	{
		GameObject goUnit = (GameObject)Object.Instantiate(ResourceSwitcher.Load(strPath));
		if (cUI != null)
			goUnit.transform.parent = cUI.transform;
		goUnit.transform.localPosition = vPos;
		goUnit.transform.localScale = new Vector3(fScale, fScale, fScale);
		if (goUnit.GetComponent<Animator>() == null)
			goUnit.AddComponent<Animator>();

		CVisual cVisual = new CVisual();
		cVisual.m_fxRoot = goUnit;
		cVisual.m_fxTransform = goUnit.transform;

		CUnit unit = new CUnit();
		unit.UnitIndex = nUnitIndex;
		unit.UnitType = eType;
		unit.UnitInfo = cUnitInfo;
		unit.Visual = cVisual;
		if (bWalk)
		{
			unit.NavMeshAgent = goUnit.GetComponent<NavMeshAgent>();
			if (unit.NavMeshAgent == null)
				unit.NavMeshAgent = goUnit.AddComponent<NavMeshAgent>();
		}
		return unit;
	}
	#endregion

	// The relic tab the mission-mark screen opens on: 0 normal, otherwise hard.
	public byte choiceItem = 0;

	// Whether the lobby top buttons take input; mission select sets it.
	public bool m_bUsableTopButton = true;

	public void SetUsableTopButton(bool bUsable)
	{
		m_bUsableTopButton = bUsable;
	}
}
