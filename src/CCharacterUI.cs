/*
 * Runs a character selection screen. It builds up to two 3D models for each character in the
 * character table, slides the chosen one to the centre, and shows its stats, skills, skin slot and
 * purchase buttons. Start creates the units in m_rlistCharacterUnit, keyed by character index, and
 * records the lowest and highest index. It then calls swap_character, which fills the labels and
 * calls skin1 or skin2; those in turn call BuyButtonProcess to set the buy, gold and select
 * buttons. EH_btn_Prev and EH_btn_Next pick the neighbouring index and start a slide that Update
 * advances each frame and ends by calling swap_character again. Purchases go through
 * BillingManager or subtract gold, then save and show a popup whose OK runs EH_btn_GoMain.
 */
using UnityEngine;
using System.Collections.Generic;

public class CCharacterUI : CUI
{
	/// <summary>
	/// Animation state that UpdateLobbyMotion recorded for the shown model on the previous frame,
	/// so a switch into Select can be detected once.
	/// </summary>
	private CAnimatorController.e_State m_eLastAnimState;
	//배우자 최대
	private int m_iInGameMaxCharacter = 0;

	//배우자객체
	//인덱스, 객체
	private Dictionary<int, List<CUnit>> m_rlistCharacterUnit = new Dictionary<int, List<CUnit>>();

	//구매한 캐릭터
    private List<int> m_rlistHaveCharacter = new List<int>();

	//선택한배우자
	public int m_iSelectCharacter = 0;

	//이전 선택
	private int m_iPreSelectCharacter = 1;

	//생성한 캐릭터 수
	private int m_iCreateCount = 0;

	//배우자 최소
    private int m_iInGameMinCharacter = 999;

	//선택한배우자의 모습
	private byte m_bySelectCharacterShow = 0;

	//이동 처리
    private bool m_bMoveProcess = false;

	//오른쪽으로 이동하는가
    private bool m_bMoveRight = false;

	/// <summary>
	/// Slide speed in world units per second; at 10, a 2.5-unit slide takes 0.25 s, about 15 frames
	/// at 60 fps.
	/// </summary>
	private float m_flSpeed = 10.0f;

	/// <summary>
	/// Rest position of the selected character; the side positions share its y and z and use x =
	/// ±2.5.
	/// </summary>
	private Vector3 m_vector3_Center = new Vector3(0, -0.52f, 0.7f);

	/// <summary>
	/// False means Update must reset animation states on its next frame. skin1 and skin2 set it
	/// false, and Update resets every unit and sets it back to true. Rotation and lobby motion run
	/// only while it is true.
	/// </summary>
	private bool m_bShowButton = false;

	//캐릭터 터치 상태
	private bool m_bShowCharacterTouch = false;

	//회전값
	private float m_flRotateChange = 0;

	//회전 감도
	private Vector2 m_vector2MouseSpeed = new Vector2(1.0f, 1.0f);

	//start position
	private Vector2 m_vector2StartPos = Vector2.zero;

	//스킬팝업1
	private bool m_bOpenSkill1 = false;

	//스킬팝업2
	private bool m_bOpenSkill2 = false;

	//포션팝업
	private bool m_bOpenPotion = false;

	/// <summary>
	/// Resets the selected character's units to Idle with sub-state 0 and destroys their effect
	/// roots, then empties the dictionary.
	/// </summary>
	private void OnDestroy()
	{
		baseOnDestroy();

		// 스테이지 이동 씬이므로 유닛 에셋을 메모리에서 등록해제합니다.
		if (m_rlistCharacterUnit.ContainsKey(m_iSelectCharacter))
		{
			for(int i=0; i<m_rlistCharacterUnit[m_iSelectCharacter].Count; i++)
			{
				m_rlistCharacterUnit[m_iSelectCharacter][i].SetAnimState((int)CAnimatorController.e_State.Idle, false);
				m_rlistCharacterUnit[m_iSelectCharacter][i].SetAnimSubState(0);
				Destroy(m_rlistCharacterUnit[m_iSelectCharacter][i].Visual.m_fxRoot);
			}
		}
		m_rlistCharacterUnit.Clear();
	}

	void Awake()
	{
		uiName = CDefine.SCENENAME_SELECTCHAR;
		// Control
		CSingleton<CClient>.Instance.Init();

		// UI
		InitUI();

		// 3DUI
		Init3DUI();

		// Opened on its own, the screen starts once the tables that Init loads again are in.
		enabled = IsLoadComplete();
		// While the behaviour is disabled, Unity holds back Start and Update. The coroutine keeps
		// running on a disabled behaviour and re-enables it, so Start builds units only after the
		// tables exist.
		StartCoroutine(WaitLoadComplete());
	}

	/// <summary>
	/// Polls once per frame until loading reports complete.
	/// </summary>
	private System.Collections.IEnumerator WaitLoadComplete()
	{
		while (!IsLoadComplete())
			yield return null;
		enabled = true;
	}

	// Every control's table and the save are loaded.
	private bool IsLoadComplete()
	{
		// Both the controls' tables and the save file must report loaded.
		return CSingleton<CClient>.Instance.IsControlLoadComplete() && CSingleton<CClient>.Instance.IsFileLoadComplete();
	}

	// Use this for initialization
	void Start () 
	{
		//임시
		CSingleton<CClient>.Instance.eUser.eUserInfo.NewCharacter(1, false);
        CSingleton<CClient>.Instance.eUser.eUserInfo.NewCharacter(3, false);
		CSingleton<CClient>.Instance.eUser.eUserInfo.NewCharacter(4, false);
        //구매 테스트
        CSingleton<CClient>.Instance.eUser.eUserInfo.AddPurchaseSkinIndex(705);
        CSingleton<CClient>.Instance.eUser.eUserInfo.NewCharacter(5, false);
		//임시종료

		// 정보설정
		SetInfoCharacter();

		CCharacterControl pcCharacterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
		Vector3 vector3Offset = Vector3.zero;
		m_iCreateCount = 0;
		for (int i = 0; i < pcCharacterControl.GetCharacterCount(); ++i)
		{
			// The saved selection is placed at the centre, and every other character waits
			// off-screen at x = -2.5.
			stCharacterInfo sCharacterInfo = pcCharacterControl.GetCharacterInfo(i);

			//인덱스 비교
			if (m_iSelectCharacter == sCharacterInfo.Index)
			{
				vector3Offset = m_vector3_Center;
			}
			else
			{
				vector3Offset = new Vector3(-2.5f, -0.52f, 0.7f);
			}

            // Min Character
			if (m_iInGameMinCharacter > sCharacterInfo.Index)
			{
				// Min and max bound the wrap-around in Prev/Next; indexes 1, 3, 4 and 5 give 1 and
				// 5.
				m_iInGameMinCharacter = sCharacterInfo.Index;
			}

			// Max Character
            if (m_iInGameMaxCharacter < sCharacterInfo.Index)
			{
                m_iInGameMaxCharacter = sCharacterInfo.Index;
			}

			//만들어진 캐릭은 리스트에 넣고
			List<CUnit> rlistCharacterUnit = new List<CUnit>();

			// Slot 0 is created only for a non-empty first model name, and slot 1 only for a
			// non-empty second one; a character with neither still gets an empty list entry.
			if (0 < sCharacterInfo.m_ModelNames.Count &&
				!string.IsNullOrEmpty(sCharacterInfo.m_ModelNames[0]))
			{
				rlistCharacterUnit.Add(
					CGlobalUI.MakeUserUnit(
					this,
					CSingleton<CClient>.Instance.eUser,
					vector3Offset,
					sCharacterInfo.m_ModelNames[0],
					sCharacterInfo.Index,
					0.7f));
			}

			if (1 < sCharacterInfo.m_ModelNames.Count &&
				!string.IsNullOrEmpty(sCharacterInfo.m_ModelNames[1]))
			{
				rlistCharacterUnit.Add(
					CGlobalUI.MakeUserUnit(
					this,
					CSingleton<CClient>.Instance.eUser,
					vector3Offset,
					sCharacterInfo.m_ModelNames[1],
					sCharacterInfo.Index,
					0.7f));
			}

			// Dictionary.Add throws ArgumentException if two table entries share an Index.
			m_rlistCharacterUnit.Add(sCharacterInfo.Index, rlistCharacterUnit);

			//카메라 위치 레이어 변경
			foreach (CUnit pcUnit in m_rlistCharacterUnit[sCharacterInfo.Index])
			{
				// UnitLayer
				SetLayer(string.Empty, 8, true, pcUnit.AnimatorController.gameObject);
			}

			//해금체크
			bool bUnlock = false;

			// bUnlock ends true, and the models are greyed, only when the character is not owned,
			// its acquisition type is none, nCondition is positive, and the stage numbered
			// nCondition is not cleared.
			if (!CSingleton<CClient>.Instance.eUser.eUserInfo.CheckCharacter(sCharacterInfo.Index))
			{
                if (0 < sCharacterInfo.nCondition && stCardInfo.e_GetType.none == sCharacterInfo.eGetType)
				{
					CMapControl pcControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
                    //Unlock 보유 여부 확인
                    bUnlock = !pcControl.CheckStageClear(sCharacterInfo.nCondition);
				}

				//가지고 있지 않은 경우 흑백으로 변경
				if (bUnlock)
				{
					for (int j = 0; j < m_rlistCharacterUnit[sCharacterInfo.Index].Count; j++)
					{
						// Switches every model of the locked character to the Mobile/GrayScale
						// shader with a white _Color.
						ChangeShaderColor(
						m_rlistCharacterUnit[sCharacterInfo.Index][j].Visual,
						"Mobile/GrayScale",
						"_Color",
						Color.white,
						string.Empty,
						new Color(),
						string.Empty,
						0);
					}
				}
			}

			//상점 캐릭터 영묘체크
			CCharacter pcPlayerCharacter = null;

            // Finds the user's character of this class. An owned one shows its stored slot
            // (btClassId 0 gives slot 0, otherwise slot 1); an unowned one shows slot 0.
            foreach (CCharacter pcCharacter in CSingleton<CClient>.Instance.eUser.eUserInfo.liCharacter)
			{
				if (pcCharacter.characterClass == sCharacterInfo.Index)
				{
					pcPlayerCharacter = pcCharacter;
					break;
				}
			}

			if (pcPlayerCharacter != null)
			{
				if (pcPlayerCharacter.btClassId == 0)
				{
					skin1(pcPlayerCharacter.characterClass);
				}
				else
				{
					skin2(pcPlayerCharacter.characterClass);
				}
			}
			else
			{
				skin1(sCharacterInfo.Index);
			}

			// skin1 and skin2 already clear this flag; it keeps Update's first frame resetting
			// every unit's animation.
			m_bShowButton = false;

            m_iCreateCount++;
		}

        // After the loop, the package banner is set, and swap_character fills the labels and
        // buttons for the centred character.
        CheckActivePackage();
        // 캐릭터 바꾸기.
        swap_character();

        EditLanguageText();

		//에딧 버튼
		CLanguageControl pcLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		EditUILabelText("label_skin1", pcLangControl.GetText(10008510));
		EditUILabelText("label_skin2", SbString(pcLangControl.GetText(10000256), "1"));

		//세부사항 보기 버튼
		EditButtonLinkScript("Btt_buy_detail", this, UIButtonMessage.Trigger.OnClick);
		// Btt_buy_detail opens the special-pack details popup.
		EditButtonLinkFunction("Btt_buy_detail", "EH_btn_Detail_SpecialPack", UIButtonMessage.Trigger.OnClick);
	}

	// Update is called once per frame
	void Update () 
	{
		// The client tick runs before the UI and scene work of each frame.
		CSingleton<CClient>.Instance.Update();

		// UI
		UpdateUI();

		if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape, which Unity also reports for the Android back key, goes to
            // ExistProcessEscape.
            ExistProcessEscape();
        }

        if (m_bMoveProcess)
        {
			// Both characters move by the same step each frame. The step is read from slot 0 and
			// written to every slot, so a character's two models stay together. At speed 10 and 60
			// fps, the unit that EH_btn_Next placed at x = -2.5 moves about 0.167 per frame and
			// reaches x ≥ 0 in 15 frames, while the outgoing one ends near x = 2.5.
			Vector3 vector3Before = m_rlistCharacterUnit[m_iSelectCharacter][0].Visual.m_fxTransform.position;
			Vector3 vector3After = m_rlistCharacterUnit[m_iPreSelectCharacter][0].Visual.m_fxTransform.position;

            if (m_bMoveRight)
            {
                vector3Before.x += m_flSpeed * Time.deltaTime;
                vector3After.x += m_flSpeed * Time.deltaTime;

                // The last step can overshoot 0; on the next frame the idle branch snaps the
                // selection back to m_vector3_Center.
                if (0 <= vector3Before.x)
                {
                    m_bMoveProcess = false;
                    // swap_character runs once the slide ends, which re-enables Prev/Next.
                    swap_character();
                }
            }
            else
            {
                vector3Before.x -= m_flSpeed * Time.deltaTime;
                vector3After.x -= m_flSpeed * Time.deltaTime;
                if (0 >= vector3Before.x)
                {
                    m_bMoveProcess = false;
                    swap_character();
                }
            }

            // At most two slots per character, matching the two model names.
            for (int i = 0; i < 2; i++)
            {
                if (m_rlistCharacterUnit[m_iSelectCharacter].Count > i)
                {
                    m_rlistCharacterUnit[m_iSelectCharacter][i].Visual.m_fxTransform.position = vector3Before;
                }

                if (m_rlistCharacterUnit[m_iPreSelectCharacter].Count > i)
                {
                    m_rlistCharacterUnit[m_iPreSelectCharacter][i].Visual.m_fxTransform.position = vector3After;
                }
            }
        }
		else
		{
			// When no slide runs, the selection is pinned to the centre every frame.
			for (int i = 0; i < m_rlistCharacterUnit[m_iSelectCharacter].Count; i++)
			{
				m_rlistCharacterUnit[m_iSelectCharacter][i].Visual.m_fxTransform.position = m_vector3_Center;
			}
		}

		//회전 처리
		if (m_bShowButton)
		{
			// Touch input is read only when IsCanScreen is true and RestPopupUI returns false.
			if (CSingleton<CInput>.Instance.IsCanScreen() && !RestPopupUI())
			{
				Vector2 vector2InputPos = CSingleton<CInput>.Instance.GetStartPosition();

				// The raycast through NGUI's main camera runs once per new touch and decides
				// whether the touch began on a Btt_comment object.
				if (m_vector2StartPos != vector2InputPos)
				{
					RaycastHit pcHit;
					Physics.Raycast(UICamera.mainCameraOfNGUI.ScreenPointToRay(new Vector3(vector2InputPos.x, vector2InputPos.y)), out pcHit);

					m_bShowCharacterTouch =
						(pcHit.transform != null &&
						pcHit.transform.name.Contains("Btt_comment"));
				}

				if (m_bShowCharacterTouch)
				{
					// The horizontal mouse axis, times the sensitivity, accumulates into the
					// rotation speed.
					m_flRotateChange += Input.GetAxis("Mouse X") * m_vector2MouseSpeed.x;
				}

				m_vector2StartPos = vector2InputPos;
			}

			// The damping runs even without input, so the spin slows every frame until it is
			// negligible.
			m_flRotateChange /= 1.2f;

			for (int i = 0; i < m_rlistCharacterUnit[m_iSelectCharacter].Count; i++)
			{
				// Every slot of the selected character turns about its own up axis by the damped
				// amount.
				m_rlistCharacterUnit[m_iSelectCharacter][i].AnimatorController.gameObject.transform.Rotate(Vector3.up * -m_flRotateChange);
			}

			//로비 모션으로 변경하는 코드
			UpdateLobbyMotion();
		}

		// Runs on the first frame and after each skin change. The displayed model of the selected
		// character goes to Idle and every other unit to Select, all with sub-state 0.
		if (!m_bShowButton)
		{
			//각도를 앞으로
			foreach (int key in m_rlistCharacterUnit.Keys)
			{
				for (int i = 0; i < m_rlistCharacterUnit[key].Count; i++)
				{
					//현재 선택된 캐릭이면 로비 모션
					if (key == m_iSelectCharacter &&
						i == m_bySelectCharacterShow)
					{
						m_rlistCharacterUnit[key][i].SetAnimState((int)CAnimatorController.e_State.Idle, false);
						m_rlistCharacterUnit[key][i].SetAnimSubState(0);
					}
					else
					{
						m_rlistCharacterUnit[key][i].SetAnimState((int)CAnimatorController.e_State.Select, false);
						m_rlistCharacterUnit[key][i].SetAnimSubState(0);
					}
				}
			}

			m_bShowButton = true;
		}

		// The shared popup stays open only while a button that opened it is held; releasing all of
		// them removes it and frees the flag.
		if (m_bOpenSkill1 && !GetUIButtonPressed("skill01") && !GetUIButtonPressed("skill02") && !GetUIButtonPressed("skill03"))
		{
			RemovePopupUI("popup_skill_ex(Clone)");

			m_bOpenSkill1 = false;
		}

		if (m_bOpenSkill2 && !GetUIButtonPressed("ability01"))
		{
			RemovePopupUI("popup_skill_ex(Clone)");

			m_bOpenSkill2 = false;
		}

		if (m_bOpenPotion && !GetUIButtonPressed("potion_bg"))
		{
            RemovePopupUI("popup_skill_ex(Clone)");

            m_bOpenPotion = false;
		}
	}

	#region 패시브 팝업
	/// <summary>
	/// 버튼 passive1
	/// </summary>
	private void EH_btn_passive1()
	{
		// Opens the first passive skill of the selected character, if the user owns it.
		popup_passiveInfo(0);
	}

	#endregion

	#region 펫 옵션 팝업
	/// <summary>
	/// 해골 옵션
	/// </summary>
	private void EH_btn_skinoption()
	{
		// Opens only when no popup flag is set. The potion index is fixed at 1, and a zero
		// m_iPermanence leaves the popup closed.
		if (!m_bOpenSkill1 && !m_bOpenSkill2 && !m_bOpenPotion)
		{
			//임시로 고정
			byte byPotion = 1;

			CItemControl pcControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_ITEM_CONTROL);

			stPotion sPotion = pcControl.GetPotionInfo(byPotion);

			//해금이 안되었다면 처리하지 않는다.
			if (0 == sPotion.m_iPermanence)
			{
				return;
			}

			m_bOpenPotion = true;

			//스킬팝업을 띄움
			GameObject gameObjectPopup = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_skill_ex"));
			AddDynamicUI(gameObjectPopup.transform, "Anchor", string.Empty);
			AddPopupUI("popup_skill_ex(Clone)");

			// The popup is parented under Anchor and registered by its clone name, then its local
			// z is set to -400 while x and y stay as created; the popups below repeat these steps.
			CDefine.vCacheValue = GetLocalPosition("popup_skill_ex(Clone)");
			CDefine.vCacheValue.z = -400.0f;
			SetLocalPosition("popup_skill_ex(Clone)", CDefine.vCacheValue);

			// The potion's NameCode becomes the popup text.
			EditUILabelText("txt_skill_ex", sPotion.NameCode);
		}
	}
	#endregion

	#region 스킬 팝업
    /// <summary>
    /// 버튼 skill1
    /// </summary>
	private void EH_btn_skillinfo1()
	{
		//다른 버튼이 눌렸으면 터치코드 하지 않는다.
		if (!GetUIButtonPressed("skill02") && !GetUIButtonPressed("skill03"))
		{
			// A skill button opens its popup only when the other two skill buttons are not
			// pressed.
			popup_SkillInfo(0);
		}
	}
    
    /// <summary>
    /// 버튼 skill2
    /// </summary>
	private void EH_btn_skillinfo2()
	{
		//다른 버튼이 눌렸으면 터치코드 하지 않는다.
		if (!GetUIButtonPressed("skill01") && !GetUIButtonPressed("skill03"))
		{
			popup_SkillInfo(1);
		}
	}

    /// <summary>
    /// 버튼 skill3
    /// </summary>
	private void EH_btn_skillinfo3()
	{
		//다른 버튼이 눌렸으면 터치코드 하지 않는다.
		if (!GetUIButtonPressed("skill01") && !GetUIButtonPressed("skill02"))
		{
			popup_SkillInfo(2);
		}
	}

    /// <summary>
    /// 스킬 정보 팝업
    /// </summary>
	private void popup_SkillInfo(byte byIndex)
	{
		// Shared by the three skill buttons: byIndex 0–2 picks from SkillActives, and an index at
		// or past the list length (for example 2 with two skills) does nothing.
		if (!m_bOpenSkill1 && !m_bOpenSkill2 && !m_bOpenPotion)
		{
			CCharacterControl pcControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);

			//신청형태를 확인해서 Skill정보를 가져온다.
			CSkillControl pcSkillControl = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);

			stCharacterInfo sCharacterInfo = pcControl.GetCharacterInfo(m_iSelectCharacter);

			//구성갯수를 초과했다면 처리하지 않는다.
			if (sCharacterInfo.SkillActives.Count <= (int)byIndex)
			{
				return;
			}

			m_bOpenSkill1 = true;

			//스킬팝업을 띄움
			GameObject gameObjectPopup = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_skill_ex"));
			AddDynamicUI(gameObjectPopup.transform, "Anchor", string.Empty);
			AddPopupUI("popup_skill_ex(Clone)");

			CDefine.vCacheValue = GetLocalPosition("popup_skill_ex(Clone)");
			CDefine.vCacheValue.z = -400.0f;
			SetLocalPosition("popup_skill_ex(Clone)", CDefine.vCacheValue);

			// The popup shows the skill's description from the skill table.
			stSkillInfo sSkillInfo = pcSkillControl.GetSkillInfo(sCharacterInfo.SkillActives[byIndex]);
			EditUILabelText("txt_skill_ex", sSkillInfo.strDescription);
		}
	}
    /// <summary>
    /// 패시브 스킬 정보 팝업
    /// </summary>
	private void popup_passiveInfo(byte byIndex)
	{
		// Passives come from the user's own character, so an unowned selection (GetCharacter
		// returns null) opens nothing.
		if (!m_bOpenSkill1 && !m_bOpenSkill2 && !m_bOpenPotion)
		{
			CCharacter pcCharacter = CSingleton<CClient>.Instance.eUser.eUserInfo.GetCharacter(m_iSelectCharacter);

			if (pcCharacter == null)
			{
				return;
			}

			//구성갯수를 초과했다면 처리하지 않는다.
			if (pcCharacter.skillPassives.Count <= (int)byIndex)
			{
				return;
			}

			m_bOpenSkill2 = true;

			//스킬팝업을 띄움
			GameObject gameObjectPopup = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_skill_ex"));
			AddDynamicUI(gameObjectPopup.transform, "Anchor", string.Empty);
			AddPopupUI("popup_skill_ex(Clone)");

			CDefine.vCacheValue = GetLocalPosition("popup_skill_ex(Clone)");
			CDefine.vCacheValue.z = -400.0f;
			SetLocalPosition("popup_skill_ex(Clone)", CDefine.vCacheValue);

			CLanguageControl pcLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);

			// The passive's name text and comment text are joined by a blank line.
			string strPopupString = SbString(pcLanguageControl.GetText(pcCharacter.skillPassives[byIndex].nCodeSkillName), "\n\n", pcLanguageControl.GetText(pcCharacter.skillPassives[byIndex].n_commentCode));
			EditUILabelText("txt_skill_ex", strPopupString);
		}
	}
	#endregion

	#region 캐릭터 변경 처리
	/// <summary>
	/// 이전 캐릭터
	/// </summary>
	private void EH_btn_Prev()
	{
        // 20150228 : 추가 : 이동 쿨타임.
        SetUIButtonEnabled("Btt_next", false, true);
        // Prev/Next are disabled and Btt_select is hidden for the slide. swap_character re-enables
        // the buttons, and skin1/skin2 restore Btt_select through BuyButtonProcess.
        SetUIButtonEnabled("Btt_prev", false, true);
        ActiveUI("Btt_select", false, true);

		m_iPreSelectCharacter = m_iSelectCharacter;

		// Picks the largest key below the previous index and above 0; with keys 1, 3, 4 and 5 and
		// previous 4, this gives 3.
		m_iSelectCharacter = 0;

		foreach (int iIndex in m_rlistCharacterUnit.Keys)
		{
			if (iIndex < m_iPreSelectCharacter && iIndex > m_iSelectCharacter)
			{
				m_iSelectCharacter = iIndex;
			}
		}

		// No index lies below the previous one: the selection goes back to it, so it wraps.
		if (!m_rlistCharacterUnit.ContainsKey(m_iSelectCharacter))
			m_iSelectCharacter = m_iPreSelectCharacter;
		// With previous 1, the loop leaves 0, which is not a key, so the selection returns to 1,
		// equals the previous, and wraps to the maximum, 5.
		if (m_iPreSelectCharacter == m_iSelectCharacter)
		{
			m_iSelectCharacter = m_iInGameMaxCharacter;
		}

		//왼쪽에서 나타나게
		for (int i=0; i<m_rlistCharacterUnit[m_iSelectCharacter].Count; i++)
		{
			// The incoming character starts off-screen at x = 2.5 and slides left.
			m_rlistCharacterUnit[m_iSelectCharacter][i].Visual.m_fxTransform.position = new Vector3(2.5f, -0.52f, 0.7f);
		}

		m_bMoveProcess = true;
		m_bMoveRight = false;
	}

	/// <summary>
	/// 다음 캐릭터
	/// </summary>
	private void EH_btn_Next()
	{
        // 20150228 : 추가 : 이동 쿨타임.
        SetUIButtonEnabled("Btt_next", false, true);
        SetUIButtonEnabled("Btt_prev", false, true);
        ActiveUI("Btt_select", false, true);

		m_iPreSelectCharacter = m_iSelectCharacter;

		// Starts from the maximum and keeps the smallest key above the previous one; keys 1, 3, 4
		// and 5 with previous 3 give 4, and previous 4 leaves the starting value 5.
		m_iSelectCharacter = m_iInGameMaxCharacter;

		foreach (int iIndex in m_rlistCharacterUnit.Keys)
		{
			if (iIndex > m_iPreSelectCharacter && iIndex < m_iSelectCharacter)
			{
				m_iSelectCharacter = iIndex;
			}
		}

		// The candidate equals the previous only when the previous was the maximum, and the
		// selection then wraps to the minimum: previous 5 gives 1.
		if (m_iPreSelectCharacter == m_iSelectCharacter)
		{
			m_iSelectCharacter = m_iInGameMinCharacter;
		}

		//오른쪽에서 나타나게
		for (int i=0; i<m_rlistCharacterUnit[m_iSelectCharacter].Count; i++)
		{
			// The incoming character starts off-screen at x = -2.5 and slides right.
			m_rlistCharacterUnit[m_iSelectCharacter][i].Visual.m_fxTransform.position = new Vector3(-2.5f, -0.52f, 0.7f);
		}

		m_bMoveProcess = true;
		m_bMoveRight = true;
	}
		
	/// <summary>
	/// 캐릭터 선택 버튼
	/// </summary>
	private void EH_btn_Select()
	{
		// Does nothing for a character missing from the owned list. When the character number or
		// byDifficulty differs from the chosen index and skin slot, the choice is stored, stats
		// are reset and the save is written; in both cases it then goes to the main screen.
		if (CheckHaveCharacter(m_iSelectCharacter))
		{
			//현재 선택이랑 이전 선택이 같으면 메인 화면으로
			if (CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo != m_iSelectCharacter
				|| CSingleton<CClient>.Instance.eUser.eUserInfo.byDifficulty != m_bySelectCharacterShow)
			{
				CSingleton<CClient>.Instance.eUser.eUserInfo.ChangeCharacter(m_iSelectCharacter, m_bySelectCharacterShow);

				//스텟 초기화
				CSingleton<CClient>.Instance.eUser.eUserInfo.ResetStatsPoint();

				CSingleton<CFileControl>.Instance.SaveFile();

				EH_btn_GoMain();
			}
			else
			{
				EH_btn_GoMain();
			}
		}
	}

	private void EH_btn_buyPrice()
	{
		CCharacterControl pcCharacterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
		stCharacterInfo sCharacterInfo = pcCharacterControl.GetCharacterInfo(m_iSelectCharacter);
		// For slot 0, the purchase continues only for price or priceNgold characters; skin slots
		// skip this check.
		if (m_bySelectCharacterShow == 0 && stCardInfo.e_GetType.price != sCharacterInfo.eGetType && stCardInfo.e_GetType.priceNgold != sCharacterInfo.eGetType)
		{
			return;
		}

		CShopControl pcShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
		stShopPrice sShopPrice = pcShopControl.GetShopEtc(sCharacterInfo.nShop);

		// A skin slot inside ShopSkinIndexs uses its own shop entry; otherwise the character's
		// nShop entry stays.
		if (m_bySelectCharacterShow != 0 && m_bySelectCharacterShow < sCharacterInfo.ShopSkinIndexs.Count)
		{
			sShopPrice = pcShopControl.GetShopEtc(sCharacterInfo.ShopSkinIndexs[m_bySelectCharacterShow]);
		}

		// A shop Index of 0 stops here, before any billing request.
		if (0 == sShopPrice.Index)
		{
			return;
		}

		CDefine.DebugLog("sShopPrice.iIndex : " + sShopPrice.Index);
		CDefine.DebugLog("sShopPrice.strCodeAndroid : " + sShopPrice.codeAndroid);

		// Each purchase request gets a new Guid.
		BillingManager.Instance.Purchase(sShopPrice.Index, sShopPrice.codeAndroid, System.Guid.NewGuid());
	}

	private void EH_btn_buyGold()
	{
		//캐릭터
		CCharacterControl pcCharacterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
		stCharacterInfo sCharacterInfo = pcCharacterControl.GetCharacterInfo(m_iSelectCharacter);

		CLanguageControl pcLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);

		//캐릭터
		if (m_bySelectCharacterShow == 0 && stCardInfo.e_GetType.gold != sCharacterInfo.eGetType && stCardInfo.e_GetType.priceNgold != sCharacterInfo.eGetType)
		{
			// Slot 0 continues only for gold or priceNgold characters.
			return;
		}

		//캐릭터
		if (m_bySelectCharacterShow == 0)
		{
			//캐릭터 해금구매
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(pcLanguageControl.GetText(sCharacterInfo.m_iUnlockInfoID), null, "BuyGoldCharacter", "RemovePopupUI", this, this, this);
		}
		else if (m_bySelectCharacterShow < sCharacterInfo.ShopSkinIndexs.Count)
		{
			// The skin text comes from m_rlistSkinUnlockInfoID at the slot. OK runs BuyGoldSkin
			// and No runs RemovePopupUI; a slot outside ShopSkinIndexs shows no popup.
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(pcLanguageControl.GetText(sCharacterInfo.m_rlistSkinUnlockInfoID[m_bySelectCharacterShow]), null, "BuyGoldSkin", "RemovePopupUI", this, this, this);
			//skin + ID로 캐릭터 구매
		}
	}

    /// <summary>
    /// Shows buy_pack_detail unless all three user flags are set and every character sold in the
    /// shop is owned. bHaveAll stays true when the shop lists no character entries and turns false
    /// at the first unowned one.
    /// </summary>
    private void CheckActivePackage()
    {
        CCharacterControl pcCharacterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);

        CShopControl pcShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);

        // 이놈은 다보유했는가 아닌가.
        bool bHaveAll = true;

        foreach (int iIndex in pcShopControl.DicEtc.Keys)
        {
            // 캐릭터 / 스킨 은 나옹이 제외하고.
            if (pcShopControl.DicEtc[iIndex].etcType == stShopPrice.e_EtcType.character)
            {
                // Maps the shop key back to its character row.
                stCharacterInfo sInfo = pcCharacterControl.GetCharacterInfoByShopCharacter(iIndex);

                bHaveAll = CSingleton<CClient>.Instance.eUser.eUserInfo.CheckCharacter(sInfo.Index);

                if (!bHaveAll)
                    break;
            }
        }

        bool bSpecialPackIn = (!CSingleton<CClient>.Instance.eUser.eUserInfo.bFlagAdmob ||
                              !CSingleton<CClient>.Instance.eUser.eUserInfo.bExpUp ||
                              !CSingleton<CClient>.Instance.eUser.eUserInfo.bGoldUp ||
                              !bHaveAll);

        // 스페셜 패키지.
        ActiveUI("buy_pack_detail", bSpecialPackIn);
    }

    /// <summary>
    /// 체크 함수.
    /// </summary>
	private void EH_btn_check()
	{
        // 구매한 캐릭터중에 나옹이가 있는지 체크하자.
        CCharacterControl pcCharacterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);

        CShopControl pcShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);

        // This loop stops at the first owned shop character, so bHaveAll ends true when any of
        // them is owned.
        bool bHaveAll = false;

        foreach (int iIndex in pcShopControl.DicEtc.Keys)
        {
            // 캐릭터 / 스킨 은 나옹이 제외하고.
            if (pcShopControl.DicEtc[iIndex].etcType == stShopPrice.e_EtcType.character)
            {
                stCharacterInfo sInfo = pcCharacterControl.GetCharacterInfoByShopCharacter(iIndex);

                bHaveAll = CSingleton<CClient>.Instance.eUser.eUserInfo.CheckCharacter(sInfo.Index);

                if (bHaveAll)
                    break;
            }
        }

		// With none of the three flags set and no shop character owned, the pack is bought at
		// once; otherwise a confirmation popup runs EH_btn_SpecialPack on OK.
		if (!CSingleton<CClient>.Instance.eUser.eUserInfo.bFlagAdmob
			&& !CSingleton<CClient>.Instance.eUser.eUserInfo.bExpUp
			&& !CSingleton<CClient>.Instance.eUser.eUserInfo.bGoldUp
            && !bHaveAll)
		{
			EH_btn_SpecialPack();
		}
		else
		{
            // 보유 하고 있는 대상이 있습니다. 보유 하고 있는 대상에게는 구매 혜택이 적용되지 않습니다. 그래도 구매하시겠습니까?
			CLanguageControl pcLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(pcLangControl.GetText(10000139), null, "EH_btn_SpecialPack", "RemovePopupUI", this, this, this);
		}
	}

	#endregion

	#region 스페셜 패키지 상품.
	/// <summary>
	/// 버튼 : 세부사항.
	/// </summary>
	private void EH_btn_Detail_SpecialPack()
	{
		// The pack popup is created only once, but the button links are applied on every call.
		if (null == GetUI("popup_S_pack(Clone)"))
		{
			GameObject PackagePopupPrefab = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_S_pack"));
			AddDynamicUI(PackagePopupPrefab.transform, "Anchor", string.Empty);
			AddPopupUI(PackagePopupPrefab.name);
		}

		EditButtonLinkScript("Btt_buy_pack", this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_buy_pack", "EH_btn_check", UIButtonMessage.Trigger.OnClick);
		EditButtonLinkScript("Btt_close_pack", this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_close_pack", "RemovePopupUI", UIButtonMessage.Trigger.OnClick);

        // 할인율.
        string strSaleNum = string.Empty;

        CShopControl pcShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
        // Shop entry 501 is the pack itself; when its icon_file is set, it is shown as the sale
        // price text.
        stShopPrice spSpecialPack = pcShopControl.GetShopEtc(501);

        // 추가 : 나옹이 가격을 가져오자.
        int iNyang = 501;

        // iNyang ends as the last character-type key the enumeration yields, or 501 if there is
        // none; entries 502 to iNyang are summed below.
        foreach (int iIndex in pcShopControl.DicEtc.Keys)
        {
            // 캐릭터 / 스킨 은 나옹이 제외하고.
            if (pcShopControl.DicEtc[iIndex].etcType == stShopPrice.e_EtcType.character)
            {
                iNyang = iIndex;
            }
        }

        if (!string.IsNullOrEmpty(spSpecialPack.icon_file))
        {
            EditUILabelText("txt_sale_num", spSpecialPack.icon_file);

            if (!string.IsNullOrEmpty(spSpecialPack.icon_file))
            {
                // 비정상 단어만 파싱.
                for (int i = 0; i < spSpecialPack.icon_file.Length; ++i)
                {
                    // Keeps only characters other than digits, '.' and ','; for example, "$4.99"
                    // leaves "$", which becomes the currency sign of the total.
                    if (spSpecialPack.icon_file[i] != '1' &&
                        spSpecialPack.icon_file[i] != '2' &&
                        spSpecialPack.icon_file[i] != '3' &&
                        spSpecialPack.icon_file[i] != '4' &&
                        spSpecialPack.icon_file[i] != '5' &&
                        spSpecialPack.icon_file[i] != '6' &&
                        spSpecialPack.icon_file[i] != '7' &&
                        spSpecialPack.icon_file[i] != '8' &&
                        spSpecialPack.icon_file[i] != '9' &&
                        spSpecialPack.icon_file[i] != '0' &&
                        spSpecialPack.icon_file[i] != '.' &&
                        spSpecialPack.icon_file[i] != ',')
                    {
                        strSaleNum += spSpecialPack.icon_file[i];
                    }
                }
            }
        }
        else
        {
            // Without a text price, the label shows the won sign and the comma-formatted
            // pricemoney, and strSaleNum stays empty.
            EditUILabelText("txt_sale_num", SbString("￦", InsertComma(spSpecialPack.pricemoney.ToString())));
        }

        // A backslash in the kept text becomes the won sign.
        strSaleNum = strSaleNum.Replace("\\", "￦");

        float flTotalPrice = 0.0f;

        string strCutting = string.Empty;

        // Adds the digits and dots of each entry's icon_file. Commas are dropped, so "1,200"
        // parses as 1200, and "$1.99" plus "$2.99" total about 4.98.
        for (int i = 502; i <= iNyang; ++i)
        {
            strCutting = string.Empty;

            spSpecialPack = pcShopControl.GetShopEtc(i);

            if (!string.IsNullOrEmpty(spSpecialPack.icon_file))
            {
                // 숫자만 파싱.
                for (int h = 0; h < spSpecialPack.icon_file.Length; ++h)
                {
                    if (spSpecialPack.icon_file[h] == '1' ||
                        spSpecialPack.icon_file[h] == '2' ||
                        spSpecialPack.icon_file[h] == '3' ||
                        spSpecialPack.icon_file[h] == '4' ||
                        spSpecialPack.icon_file[h] == '5' ||
                        spSpecialPack.icon_file[h] == '6' ||
                        spSpecialPack.icon_file[h] == '7' ||
                        spSpecialPack.icon_file[h] == '8' ||
                        spSpecialPack.icon_file[h] == '9' ||
                        spSpecialPack.icon_file[h] == '0' ||
                        spSpecialPack.icon_file[h] == '.')
                    {
                        strCutting += spSpecialPack.icon_file[h];
                    }
                }
            }

            // Entries with no digits are skipped, so float.Parse never gets an empty string.
            if (!string.IsNullOrEmpty(strCutting))
            {
                flTotalPrice += float.Parse(strCutting);
            }
        }

		// The total label is left unchanged when the sum is zero.
		if (0.0f != flTotalPrice)
		{
			EditUILabelText("txt_total_num", strSaleNum + InsertComma(flTotalPrice.ToString()));
		}
	}

	/// <summary>
	/// 버튼 : 구매하기.
	/// </summary>
	private void EH_btn_SpecialPack()
	{
		CShopControl pcShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
		// Buys shop entry 501 through BillingManager; an Index of 0 stops it.
		stShopPrice sShopPrice = pcShopControl.GetShopEtc(501);

		if (0 == sShopPrice.Index)
		{
			return;
		}

		CDefine.DebugLog("sShopPrice.iIndex : " + sShopPrice.Index);
		CDefine.DebugLog("sShopPrice.strCodeAndroid : " + sShopPrice.codeAndroid);

		BillingManager.Instance.Purchase(sShopPrice.Index, sShopPrice.codeAndroid, System.Guid.NewGuid());
	}

	#endregion

	/// <summary>
	/// 구매 완료 후 처리.
	/// </summary>
	/// <param name="sShopPrice">S shop price.</param>
	public void BuyAfterProcess(stShopPrice sShopPrice)
	{
		// Marks the selected character's effect roots DontDestroyOnLoad so they outlive the scene
		// change, then shows the purchase message with the item name; OK runs EH_btn_GoMain.
		for (int i = 0; i < m_rlistCharacterUnit[m_iSelectCharacter].Count; i++)
		{
			DontDestroyOnLoad(m_rlistCharacterUnit[m_iSelectCharacter][i].Visual.m_fxRoot);
		}

		CLanguageControl pcLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(SbString(pcLangControl.GetText(10006043), "\n\n", sShopPrice.Name), 0, "EH_btn_GoMain", this);
	}

	/// <summary>
	/// 캐릭터를 바꿔준다.
	/// </summary>
	private void swap_character()
	{
        // 15.03.03 이동 쿨타임.
        SetUIButtonEnabled("Btt_next", true, true);
        SetUIButtonEnabled("Btt_prev", true, true);

		CCharacterControl pcCharacterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
		// Btt_skin2 is enabled only when this row has a non-empty second model name.
		stCharacterInfo sCharacterInfo = pcCharacterControl.GetCharacterInfo(m_iSelectCharacter);

		//==================
		// 스킨 변경 버튼
		// 스킨이 없거나 해금 되지 않았으면 막는다.
		SetUIButtonEnabled("Btt_skin2", (1 < sCharacterInfo.m_ModelNames.Count && !string.IsNullOrEmpty(sCharacterInfo.m_ModelNames[1])));
		//==================
		// 유저 정보를 가져옴
		CCharacter pcPlayerCharacter = null;

		// Same lookup of the user's character as in Start.
		foreach (CCharacter pcInvenCharacter in CSingleton<CClient>.Instance.eUser.eUserInfo.liCharacter)
		{
			if (pcInvenCharacter.characterClass == m_iSelectCharacter)
			{
				pcPlayerCharacter = pcInvenCharacter;
				break;
			}
		}

		//==================
		//난이도 갯을 활성화
        for (byte i = 1; i < 4; ++i)
		{
			// Shows Difficulty01 to Difficulty03 up to the row's Difficulty; a value of 2 shows 01
			// and 02 and hides 03.
			ActiveUI("Difficulty0" + i, i <= sCharacterInfo.Difficulty);
		}

		// 15.03.07 유물 사용 안하므로 막아준다..
        ActiveUI("ability01", false);
		// Both are hidden first and shown again below only for an owned character: Btt_skinoption
		// when its stored slot is not 0, and ability01 when its first passive has an icon.
		ActiveUI("Btt_skinoption", false);

		//==================
		// UI정보 변경
		if (pcPlayerCharacter != null)
		{
			CUnitControl pcControl = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
			// Stats are recomputed before they are read from GetMainPlayer.
			pcPlayerCharacter.ResetStatsPoint();

			EditUILabelText("txt_baselevel", pcControl.ExpToLevel(pcPlayerCharacter.exp).ToString());
			EditUILabelText("txt_character", sCharacterInfo.Name);

			// Ratios become whole percentages by multiplying by 100 and flooring: 0.755 gives 75.
			float flCrit = pcPlayerCharacter.GetMainPlayer().AIM_ORIGIN * 100;
			float flMove = pcPlayerCharacter.GetMainPlayer().m_flMoveRange * 100;
			EditUILabelText("playHP", InsertComma(Mathf.FloorToInt(pcPlayerCharacter.GetMainPlayer().MaxHP).ToString()));
			EditUILabelText("playAtt", InsertComma(Mathf.FloorToInt(pcPlayerCharacter.GetMainPlayer().AttackPoint).ToString()));
			EditUILabelText("playDef", InsertComma(Mathf.FloorToInt(pcPlayerCharacter.GetMainPlayer().fDefence).ToString()));
			EditUILabelText("playAim", Mathf.FloorToInt(flCrit).ToString());
			EditUILabelText("playMove", Mathf.FloorToInt(flMove).ToString());
			// The critical chance is rounded by ToHalfAdjust to two places and gets a percent
			// sign.
			EditUILabelText("playCri", SbString(CDefine.ToHalfAdjust(pcPlayerCharacter.GetMainPlayer().m_flCriChance, 2), "%"));
			EditUILabelText("playCool", InsertComma(Mathf.FloorToInt(pcPlayerCharacter.GetMainPlayer().m_flConstCool).ToString()));

			//어떤 캐릭터인지 셋팅
			if (pcPlayerCharacter.btClassId == 0)
			{
				skin1(pcPlayerCharacter.characterClass);
			}
			else
			{
				skin2(pcPlayerCharacter.characterClass);

				ActiveUI("Btt_skinoption", true);
			}

			if (pcPlayerCharacter.skillPassives.Count > 0)
			{
				if (pcPlayerCharacter.skillPassives[0].strIconFile != string.Empty)
				{
					ActiveUI("ability01", true);
					EditUISprite("ability01", pcPlayerCharacter.skillPassives[0].strIconFile);
				}
			}
		}
		else
		{
			//최초 레벨은 0이므로.
			EditUILabelText("txt_baselevel", "1");
			EditUILabelText("txt_character", sCharacterInfo.Name);

			// An unowned character shows the row's mObjStatus entry 1 with level 1 and a cooldown
			// of 0.
			float flCrit = sCharacterInfo.mObjStatus[1].Findrange * 100;
			float flMove = sCharacterInfo.mObjStatus[1].Movespeed * 100;
			EditUILabelText("playHP", InsertComma(Mathf.FloorToInt(sCharacterInfo.mObjStatus[1].MaxHP).ToString()));
			EditUILabelText("playAtt", InsertComma(Mathf.FloorToInt(sCharacterInfo.mObjStatus[1].BasicAttack).ToString()));
			EditUILabelText("playDef", InsertComma(Mathf.FloorToInt(sCharacterInfo.mObjStatus[1].BasicDefense).ToString()));
			EditUILabelText("playAim", Mathf.FloorToInt(flCrit).ToString());
			EditUILabelText("playMove", Mathf.FloorToInt(flMove).ToString());
			EditUILabelText("playCri", SbString(CDefine.ToHalfAdjust(sCharacterInfo.mObjStatus[1].Criticalrate, 2), "%"));
			EditUILabelText("playCool", InsertComma(Mathf.FloorToInt(0).ToString()));

			skin1(sCharacterInfo.Index);
		}

		//==================
		// 스킬 버튼
		CSkillControl pcSkillControl = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);

		// Active skills fill txt_skill01/skill01 onward in order; slots beyond the list keep their
		// previous text and sprite.
		for (int i = 0; i < sCharacterInfo.SkillActives.Count; i++)
		{
			stSkillInfo sSkillInfo = pcSkillControl.GetSkillInfo(sCharacterInfo.SkillActives[i]);

			EditUILabelText("txt_skill0" + (i + 1), sSkillInfo.strName);
			EditUISprite("skill0" + (i + 1), sSkillInfo.strIconFile);
		}
	}

	/// <summary>
	/// 캐릭터 골드 구입
	/// </summary>
	private void BuyGoldCharacter()
	{
		// Runs on OK of the gold confirmation. It subtracts the nShop entry's pricegold, creates
		// the character, saves, keeps the units across the scene change, and shows the message
		// whose OK goes to the main screen. BuyButtonProcess enables Btt_gold, which leads here,
		// only when nGold ≥ pricegold.
		CCharacterControl pcCharacterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
		stCharacterInfo sCharacterInfo = pcCharacterControl.GetCharacterInfo(m_iSelectCharacter);

		CShopControl pcShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
		stShopPrice sShopPrice = pcShopControl.GetShopEtc(sCharacterInfo.nShop);

		//돈을 차감시킴
		CSingleton<CClient>.Instance.eUser.eUserInfo.nGold -= sShopPrice.pricegold;

		//영묘체를 만듬
		CSingleton<CClient>.Instance.eUser.eUserInfo.NewCharacter(m_iSelectCharacter, true);

		//세이브
		CSingleton<CFileControl>.Instance.SaveFile();

		//장식을 하지 않고 보냄
		for (int i = 0; i < m_rlistCharacterUnit[m_iSelectCharacter].Count; i++)
		{
			DontDestroyOnLoad(m_rlistCharacterUnit[m_iSelectCharacter][i].Visual.m_fxRoot);
		}

		CLanguageControl pcLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(SbString(pcLangControl.GetText(10006043), "\n\n", sShopPrice.Name), 0, "EH_btn_GoMain", this);
	}

	/// <summary>
	/// 캐릭터 스킨구입
	/// </summary>
	private void BuyGoldSkin()
	{
		CCharacterControl pcCharacterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
		stCharacterInfo sCharacterInfo = pcCharacterControl.GetCharacterInfo(m_iSelectCharacter);

		CShopControl pcShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);

		// Only a slot inside ShopSkinIndexs is bought. ChangeCharacter also selects the skin, and
		// AddPurchaseSkinIndex records the shop Index that BuyButtonProcess checks with
		// ExistPurchaseSkinIndex.
		if (m_bySelectCharacterShow < sCharacterInfo.ShopSkinIndexs.Count)
		{
			stShopPrice sShopPrice = pcShopControl.GetShopEtc(sCharacterInfo.ShopSkinIndexs[m_bySelectCharacterShow]);

			//돈을 차감시킴
			CSingleton<CClient>.Instance.eUser.eUserInfo.nGold -= sShopPrice.pricegold;

			//스킨을 만듬. 선택포함
			CSingleton<CClient>.Instance.eUser.eUserInfo.ChangeCharacter(m_iSelectCharacter, m_bySelectCharacterShow);

			// 구매 스킨 인덱스 추가
			CSingleton<CClient>.Instance.eUser.eUserInfo.AddPurchaseSkinIndex(sShopPrice.Index);

			//세이브
			CSingleton<CFileControl>.Instance.SaveFile();

			//장식을 하지 않고 보냄
			for (int i = 0; i < m_rlistCharacterUnit[m_iSelectCharacter].Count; i++)
			{
				DontDestroyOnLoad(m_rlistCharacterUnit[m_iSelectCharacter][i].Visual.m_fxRoot);
			}

			CLanguageControl pcLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(SbString(pcLangControl.GetText(10006043), "\n\n", sShopPrice.Name), 0, "EH_btn_GoMain", this);
		}
	}

	/// <summary>
	/// 해금한 캐릭터를 계산하여 넣어준다.
	/// </summary>
	private void SetInfoCharacter()
	{
		//만들어진 캐릭터를 불러와서 해금한 캐릭터를 처리한다.
        if (CSingleton<CClient>.Instance.eUser.eUserInfo.liCharacter.Count > 0)
		{
            // The selection starts at the saved character number, and every owned class joins
            // m_rlistHaveCharacter. With no characters, the selection stays 0 and the list stays
            // empty.
            m_iSelectCharacter = CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo;

            foreach (CCharacter pcCharacter in CSingleton<CClient>.Instance.eUser.eUserInfo.liCharacter)
			{
				m_rlistHaveCharacter.Add(pcCharacter.characterClass);
			}

			ActiveUI("label_have", true);
		}
		else
		{
			ActiveUI("label_have", false);
		}
	}

	/// <summary>
	/// Linear scan of the owned classes.
	/// </summary>
	private bool CheckHaveCharacter(int iIndex)
	{
		for(int i=0; i<m_rlistHaveCharacter.Count; i++)
		{
			if(m_rlistHaveCharacter[i] == iIndex)
			{
				return true;	
			}
		}
		return false;
	}

	private void UpdateLobbyMotion()
	{
		if(m_rlistCharacterUnit.Count == 0)
			return;

        // iNewAnimation stays -1 unless the visual control sets it, in which case the shown model
        // keeps its current state.
        CVisualControl pcControl = (CVisualControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_VISUAL_CONTROL);
		int iNewAnimation = -1;
		float flSubState = 0f;
        CAnimatorController.e_State eAnimationType = CAnimatorController.e_State.Select;
		pcControl.UpdateLobbyMotion(ref iNewAnimation,ref flSubState);
		for (int i = 0; i < m_rlistCharacterUnit[m_iSelectCharacter].Count; i++)
		{
			if( m_bySelectCharacterShow == i )
			{
				if( iNewAnimation != -1 )
				{
					m_rlistCharacterUnit[m_iSelectCharacter][i].SetAnimState(iNewAnimation, false);
					m_rlistCharacterUnit[m_iSelectCharacter][i].SetAnimSubState(flSubState);
				}
				
				// When the shown model has a non-zero sub-state and has just switched into Select
				// from another state, its sub-state is cleared.
				if(m_rlistCharacterUnit[m_iSelectCharacter][i].GetAnimSubState() != 0f)
				{
					eAnimationType = m_rlistCharacterUnit[m_iSelectCharacter][i].GetAnimState();
					if(m_eLastAnimState != eAnimationType && eAnimationType == CAnimatorController.e_State.Select)
					{
						m_rlistCharacterUnit[m_iSelectCharacter][i].SetAnimSubState(0f);
					}
				}
			}
			else
			{
				// The model that is not displayed is held in Select with sub-state 0.
				m_rlistCharacterUnit[m_iSelectCharacter][i].SetAnimState((int)CAnimatorController.e_State.Select, false);
				m_rlistCharacterUnit[m_iSelectCharacter][i].SetAnimSubState(0f);
			}			
		}
		// eAnimationType stays Select unless the shown model's sub-state was non-zero.
		m_eLastAnimState = eAnimationType;
	}

	private void popup_buy_item_Panel()
	{

	}
		
	#region 버튼 이벤트
	/// <summary>
	/// 스킨1
	/// </summary>
	private void EH_btn_Skin1()
	{
		// Hides Btt_skinoption, which EH_btn_Skin2 shows.
		skin1(m_iSelectCharacter);
		ActiveUI("Btt_skinoption", false);
	}

	/// <summary>
	/// 스킨 변경
	/// </summary>
	private void skin1(int iIndex)
	{
		// An index with no units does nothing.
		if (!m_rlistCharacterUnit.ContainsKey(iIndex))
		{
			return;
		}

		//0번스킨이 있을 경우
		if (0 < m_rlistCharacterUnit[iIndex].Count)
		{
			//활성화
			RendererEnableUI(string.Empty, true, m_rlistCharacterUnit[iIndex][0].Visual.m_fxRoot);
			// Model 0's renderers are switched on except the first child renderer named "arrow",
			// which stays off. label_skin1 turns yellow, and label_skin2 turns white when a second
			// model exists or grey when it does not.
			UnityEngine.Renderer[] aBackGround = m_rlistCharacterUnit[iIndex][0].Visual.m_fxRoot.GetComponentsInChildren<UnityEngine.Renderer>(true);
			for (int i = 0; i < aBackGround.Length; i++)
			{
				if (null != aBackGround[i] && "arrow" == aBackGround[i].name)
				{
					RendererEnableUI("arrow", false, aBackGround[i].gameObject);
					break;
				}
			}

			//어두워지게
			SetColor("label_skin1", Color.yellow);
		}

		//1번스킨이 있을 경우
		if (1 < m_rlistCharacterUnit[iIndex].Count)
		{
			//비활성화
			RendererEnableUI(string.Empty, false, m_rlistCharacterUnit[iIndex][1].Visual.m_fxRoot);

			//밝게
			SetColor("label_skin2", Color.white);
		}
		else
		{
			//회색처리
			SetColor("label_skin2", Color.gray);
		}

		// Recording slot 0 and clearing m_bShowButton makes the next Update reset the animations;
		// BuyButtonProcess then sets the buttons for slot 0.
		m_bySelectCharacterShow = 0;

		m_bShowButton = false;

		BuyButtonProcess(iIndex);
	}

	/// <summary>
	/// 스킨2
	/// </summary>
	private void EH_btn_Skin2()
	{
		skin2(m_iSelectCharacter);

		ActiveUI("Btt_skinoption", true);
	}

	/// <summary>
	/// 스킨2 방식
	/// </summary>
	private void skin2(int iIndex)
	{
		// Mirror of skin1 for slot 1; when there is no second model, model 0 is still hidden and
		// slot 1 is still recorded.
		if (!m_rlistCharacterUnit.ContainsKey(iIndex))
		{
			return;
		}

		//0번스킨이 있을 경우
		if (0 < m_rlistCharacterUnit[iIndex].Count)
		{
			//비활성화
			RendererEnableUI(string.Empty, false, m_rlistCharacterUnit[iIndex][0].Visual.m_fxRoot);

			//밝게
			SetColor("label_skin1", Color.white);
		}

		//1번스킨이 있을 경우
		if (1 < m_rlistCharacterUnit[iIndex].Count)
		{
			//활성화
			RendererEnableUI(string.Empty, true, m_rlistCharacterUnit[iIndex][1].Visual.m_fxRoot);
			UnityEngine.Renderer[] aBackGround = m_rlistCharacterUnit[iIndex][1].Visual.m_fxRoot.GetComponentsInChildren<UnityEngine.Renderer>(true);
			for (int i = 0; i < aBackGround.Length; i++)
			{
				if (null != aBackGround[i] && "arrow" == aBackGround[i].name)
				{
					RendererEnableUI("arrow", false, aBackGround[i].gameObject);
					break;
				}
			}

			//어두워지게
			SetColor("label_skin2", Color.yellow);
		}
		else
		{
			//회색처리
			SetColor("label_skin2", Color.gray);
		}

		m_bySelectCharacterShow = 1;

		m_bShowButton = false;

		BuyButtonProcess(iIndex);
	}

	private void BuyButtonProcess(int iIndex)
	{
		CCharacterControl pcCharacterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
		stCharacterInfo sCharacterInfo = pcCharacterControl.GetCharacterInfo(iIndex);
		// bCheck is ownership of the character: on slot 0 it sets label_have and Btt_select, and
		// on slot 1 it decides whether a skin purchase is offered.
		bool bCheck = CheckHaveCharacter(iIndex);

		//기본 메세지는 숨김
		ActiveUI("label_message", false);
		// All three messages start hidden so that each branch shows only its own.
		ActiveUI("label_nogold", false);
		ActiveUI("label_skin_message", false);

		//캐릭터라면 메세지 교체
		if (m_bySelectCharacterShow == 0)
		{
			ActiveUI("label_have", bCheck);
			ActiveUI("Btt_buy", false);
			ActiveUI("Btt_gold", false);
			ActiveUI("Btt_select", bCheck);
			
			if (!bCheck)
			{
				if (stCardInfo.e_GetType.none == sCharacterInfo.eGetType)
				{
					// A none-type character shows strMessageIndex only when nCondition is
					// positive.
					if (0 < sCharacterInfo.nCondition)
					{
						ActiveUI("label_message", true);
						
						EditUILabelText("label_message", sCharacterInfo.strMessageIndex);
					}
				}
				//stCardInfo.e_GetType.stage 가 있었는대 업적으로 통합 시켜서 사라짐.
				else if (stCardInfo.e_GetType.price == sCharacterInfo.eGetType)
				{
					ActiveUI("Btt_buy", true);

					CShopControl pcShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
					stShopPrice sShopPrice = pcShopControl.GetShopEtc(sCharacterInfo.nShop);

					// A text price in icon_file is shown with consume_event as the currency label;
					// otherwise the label shows KRW with the won sign and comma-formatted
					// pricemoney. The branches below use the same rule.
					if (!string.IsNullOrEmpty(sShopPrice.icon_file))
					{
						EditUILabelText("USD", sShopPrice.consume_event);
						EditUILabelText("cash", sShopPrice.icon_file);
					}
					else
					{
						EditUILabelText("USD", "KRW");
						EditUILabelText("cash", SbString("￦", InsertComma(sShopPrice.pricemoney.ToString())));
					}
				}
				else if (stCardInfo.e_GetType.gold == sCharacterInfo.eGetType)
				{
					ActiveUI("Btt_gold", true);

					CShopControl pcShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
					stShopPrice sShopPrice = pcShopControl.GetShopEtc(sCharacterInfo.nShop);

					EditUILabelText("label_gold", InsertComma(sShopPrice.pricegold.ToString()));

					// Btt_gold is enabled only when nGold ≥ pricegold; 900 gold against a price of
					// 1000 disables it and shows label_nogold.
					bool bIsEnoughGold = CSingleton<CClient>.Instance.eUser.eUserInfo.nGold >= sShopPrice.pricegold;

					SetUIButtonEnabled("Btt_gold", bIsEnoughGold);

					ActiveUI("label_nogold", !bIsEnoughGold);
				}
				else if (stCardInfo.e_GetType.priceNgold == sCharacterInfo.eGetType)
				{
					ActiveUI("Btt_buy", true);
					ActiveUI("Btt_gold", true);

					CShopControl pcShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
					stShopPrice sShopPrice = pcShopControl.GetShopEtc(sCharacterInfo.nShop);

					if (!string.IsNullOrEmpty(sShopPrice.icon_file))
					{
						EditUILabelText("USD", sShopPrice.consume_event);
						EditUILabelText("cash", sShopPrice.icon_file);
					}
					else
					{
						EditUILabelText("USD", "KRW");
						EditUILabelText("cash", SbString("￦", InsertComma(sShopPrice.pricemoney.ToString())));
					}

					EditUILabelText("label_gold", InsertComma(sShopPrice.pricegold.ToString()));

					bool bIsEnoughGold = CSingleton<CClient>.Instance.eUser.eUserInfo.nGold >= sShopPrice.pricegold;

					SetUIButtonEnabled("Btt_gold", bIsEnoughGold);

					ActiveUI("label_nogold", !bIsEnoughGold);
				}
			}
		}
		else
		{
			// label_skin_message appears when the character itself is not owned.
			ActiveUI("label_skin_message", !bCheck);

			//해금을 했는가?
			bool bIsUnlock = false;
            CShopControl pcShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);

            if (m_bySelectCharacterShow < sCharacterInfo.ShopSkinIndexs.Count)
            {
                stShopPrice sShopPrice = pcShopControl.GetShopEtc(sCharacterInfo.ShopSkinIndexs[m_bySelectCharacterShow]);

                // A skin counts as unlocked when its shop Index is in the purchased list; an
                // out-of-range slot stays locked.
                bIsUnlock = CSingleton<CClient>.Instance.eUser.eUserInfo.ExistPurchaseSkinIndex(sShopPrice.Index);
            }

            ActiveUI("label_have", bIsUnlock);
            ActiveUI("Btt_buy", false);
            ActiveUI("Btt_gold", false);
            ActiveUI("Btt_select", bIsUnlock);

			//스킨 처리
            if (bCheck && !bIsUnlock && m_bySelectCharacterShow < sCharacterInfo.ShopSkinIndexs.Count)
			{
				// Purchase buttons appear only for an owned character whose in-range skin is not
				// yet purchased.
				ActiveUI("Btt_buy", true);
				ActiveUI("Btt_gold", true);

                stShopPrice sShopPrice = pcShopControl.GetShopEtc(sCharacterInfo.ShopSkinIndexs[m_bySelectCharacterShow]);

				if (!string.IsNullOrEmpty(sShopPrice.icon_file))
				{
					EditUILabelText("USD", sShopPrice.consume_event);
					EditUILabelText("cash", sShopPrice.icon_file);
				}
				else
				{
					EditUILabelText("USD", "KRW");
					EditUILabelText("cash", SbString("￦", InsertComma(sShopPrice.pricemoney.ToString())));
				}

				EditUILabelText("label_gold", InsertComma(sShopPrice.pricegold.ToString()));

				bool bIsEnoughGold = CSingleton<CClient>.Instance.eUser.eUserInfo.nGold >= sShopPrice.pricegold;

				SetUIButtonEnabled("Btt_gold", bIsEnoughGold);

				ActiveUI("label_nogold", !bIsEnoughGold);
			}
		}
	}
	#endregion
}
