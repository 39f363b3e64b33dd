using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;

public partial class CUI: MonoBehaviour
{
    public IEnumerator DelayActiveEffect(float lifeTime, string name, bool impactality = false)
    {
        yield return new WaitForSeconds(lifeTime);

        ActiveEffect(name, impactality);
    }
    public IEnumerator DelayRemoveEffect(float lifeTime, GameObject name)
    {
        yield return new WaitForSeconds(lifeTime);

        Destroy(name);
    }

    public IEnumerator DestroyEquipment_up_set(float time)
    {
        yield return new WaitForSeconds(time);

        var desObj = CSingleton<CGlobalUI>.Instance.GetUI("Equipment_up_set(Clone)");
        DestroyImmediate(desObj);

        var Obj = CSingleton<CGlobalUI>.Instance.GetUI("GameObject");
        NGUITools.SetActiveSelf(Obj, true);
    }

    #region PopupManager

    /// <summary>
    /// 팝업을 추가 합니다.
    /// chatPam -> <param name="EChildID"></param> 입력하지 않으면 None 입니다.
    /// </summary>
    public void AddPopupUI(string name, CChildUI.EChildID EChildID = CChildUI.EChildID.none)
    {
        var obj = GetUI(name);
        if (obj == null) return;

        var cPopup = GetPopupUI(name);
        if (cPopup != null)
        {
            DestroyChildUI(cPopup.m_ChildID);

            cPopup.m_ChildID = EChildID;
        }
        else
        {
            CDefine.vValue = obj.transform.localPosition;
            CDefine.vValue.z = -200 * (popupUIs.Count + 1);
            obj.transform.localPosition = CDefine.vValue;

            popupUIs.Add(new cPopupUI(name, EChildID));
        }
    }

    /// <summary>
    /// 팝업창이 하나라도 켜져 있으면 true 없으면 false 
    /// </summary>
    /// <returns></returns>
    public bool RestPopupUI()
    {
        return 0 < popupUIs.Count;
    }

    /// <summary>
    /// 모든 팝업창을 검색하여 꺼냅니다.
    /// </summary>
    public int PopupUICount()
    {
        return popupUIs.Count;
    }

    /// <summary>
    /// 팝업에 생성된 자식 팝업중 chatID 팝업의 호출 순서을 추출합니다.
    /// chatID 팝업이 존재하지 않으면 0 을 리턴 합니다.
    /// </summary>
    public int PopupChildUISequence(CChildUI.EChildID chatID)
    {
        cPopupUI childPopup = null;
        for (int i = 0; i < popupUIs.Count; ++i)
        {
            childPopup = popupUIs[i];
            if (childPopup != null && childPopup.m_ChildID == chatID)
            {
                return i + 1; // 미리 1을 증가시켜 리턴한다.
            }
        }
        return 0;
    }

    public string PopupUICompareLast(string A1, string A2)
    {
        cPopupUI m_temp = null;
        int count1_1 = -1;
        int count1_2 = -1;

        for (int i = 0; i < popupUIs.Count; ++i)
        {
            m_temp = popupUIs[i];
            if (m_temp != null)
            {
                if (m_temp.m_Name.Contains(A1))
                {
                    count1_1 = i;
                }
                else if (m_temp.m_Name.Contains(A2))
                {
                    count1_2 = i;
                }
            }
        }

        if (count1_1 != -1 && count1_2 != -1)
        {
            if (count1_1 > count1_2)
            {
                return A1;
            }
            else
            {
                return A2;
            }
        }
        if (count1_1 != -1) return A1;
        if (count1_2 != -1) return A2;
        return string.Empty;
    }

    public string GetLastPopupUIName()
    {
        if (0 < popupUIs.Count)
        {
            return popupUIs[popupUIs.Count - 1].m_Name;
        }
        return string.Empty;
    }

    /// <summary>
    /// 해당 이름의 팝업창 UI를 가져옵니다.
    /// 없으면 null 을 리턴 합니다.
    /// </summary>
    public cPopupUI GetPopupUI(string name)
    {
        for (int i = 0; i < popupUIs.Count; ++i)
        {
            if (popupUIs[i].m_Name.Contains(name))
                return popupUIs[i];
        }
        return null;
    }

    public bool IsExistPopUIName(string name)
    {
        for (int i = 0; i < popupUIs.Count; ++i)
        {
            if (popupUIs[i].m_Name.Contains(name))
                return true;
        }
        return false;
    }

    /// <summary>
    /// 팝업창 하나를 삭제 합니다.
    /// </summary>
    public void RemovePopupUI()
    {
        if (0 < popupUIs.Count)
        {
            CChildUI.EChildID child = popupUIs[popupUIs.Count - 1].m_ChildID;
            if (child == CChildUI.EChildID.shopGacha || child == CChildUI.EChildID.shopGold || child == CChildUI.EChildID.shopRing)
            {
                CSingleton<CGlobalUI>.Instance.eShopTab = CGlobalUI.e_ShopTab.none;
            }

            DestroyChildUI(child);
            ActiveUI(popupUIs[popupUIs.Count - 1].m_Name, false, true);
            RemoveDynamicUI(popupUIs[popupUIs.Count - 1].m_Name);
            popupUIs.RemoveAt(popupUIs.Count - 1);
        }
    }

    /// <summary>
    /// 해당 이름의 팝업창을 삭제 합니다.
    /// 이 함수는 중복 팝업창이 존재 할 수 없을 때 사용 합니다.
    /// 존재 할 수 없는 예 
    /// popup_set_ok(system), popup_set_ok_no(yes or no), popup_set_4jam_time
    /// 이 UI 들은 정적으로 구성 된 패널들이며 자주 사용되는 팝업창입니다.
    /// 다른 UI창에서 이 UI 를 지워 버리기 때문에 이 함수를 사용 금지 합니다.
    /// </summary>
    public void RemovePopupUI(string name)
    {
        // 팝업창이 존재 한다면 --------------------------------
        if(0 < popupUIs.Count)
        {
            var cPopup = GetPopupUI(name);
            if (cPopup != null)
            {
                DestroyChildUI(cPopup.m_ChildID);
                ActiveUI(cPopup.m_Name, false, true);
                RemoveDynamicUI(cPopup.m_Name);
                popupUIs.Remove(cPopup);
            }
        }
    }
    #endregion

    #region 설정 관련
    // 현재 중요한 팝업이 존재하는지 여부를 확인합니다.
    // true : ESC 키가 먹히지 않게 한다.
    // false : 현재 팝업이 스택에 쌓여 있다면 아래 내용을 실행 한다.
    public bool ExistProcessEscape()
    {
        if (IsExistPopUIName("pvp_wait_panel(Clone)")) return true;

        // 구매 실패
        if (IsExistPopUIName("popup_set_ok(Clone)")) return true;

        if (IsExistPopUIName("popup_set_empty(Clone)")) return true;

        // 리뷰 미완료
        if (IsExistPopUIName("popup_review_ok(Clone)")) return true;

        if (RestPopupUI())
        {
            // 스택에 팝업이 쌓여 있다면 팝업을 제거 합니다.
            RemovePopupUI();
            return true;
        }
        return false;
    }
    #endregion

    public class cPopupUI
    {
        public string m_Name;
        public CChildUI.EChildID m_ChildID;

        public cPopupUI(string _name, CChildUI.EChildID _ChildID)
        {
            this.m_Name = _name;
            this.m_ChildID = _ChildID;
        }
    }

    public string CurrentGold
    { get { return lastText; } }


    #region 메세지 UILabel Extensions
    /// <summary>
    /// UILabel 이 지원하는 효과 (Effect)
    /// </summary>
    public CMessageProcess EditUILabelTextMessageProcess(string _name, string message, float wordTime = 0.0f)
    {
        var messageProcess = new CMessageProcess();
        messageProcess.SetFontInterval(Screen.width, 20.0f, messageProcess.btMaxLine);
        messageProcess.lbText1 = (UILabel)GetUI(_name);
        messageProcess.lbText1.text = string.Empty;
        messageProcess.xMessagePoint1 = messageProcess.lbText1.transform.parent;
        messageProcess.stStringMessage = message;
        messageProcess.nStringMessageProgress1 = 0;
        messageProcess.ResetMessageText(false);
        messageProcess.eMessageText1 = messageProcess.GetEmptyMessageText(null);
        messageProcess.lnLine1 = 1;
        messageProcess.nPrevLineWidth1 = 0;
        messageProcess.ePeriodUpdate1 = new CPeriodUpdate(wordTime);

        // 모든 문장이 출력 될 때까지 반환 합니다.
        while (messageProcess.UpdateMessage()) { }

        return messageProcess;
    }
    #endregion

    #region NGUI 공통 시스템

    /// <summary>
    /// UILabel 에 메세지를 입력 합니다.
    /// </summary>
    public void EditUILabelText(string _name, string message)
    {
        if (!SetUI(_name)) return;
        UILabel label = (UILabel)selectedComponent;
        // 글자 다국어 적용 하기 X
        label.text = message;
    }

    /// <summary>
    /// //UILabel 에 다국어를 입력 합니다.
    /// </summary>
    public void EditUILabelText(string _name, int message)
    {
        // 어떤 객체가 호출 했는지 검색 합니다.
        if (!SetUI(_name)) return;

        // UILabel 객체 입니다.
        UILabel label = (UILabel)selectedComponent;

        // 다국어 적용 하기 O
        label.m_Language = message;

        // 언어 리스트에서 텍스트를 가져옵니다.
        CLanguageControl language = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        string str = language.GetText(message);

        // 다국어 적용이 실패할 수도 있습니다. 그래서 예외 처리 합니다 : null (조건문)
        if (!string.IsNullOrEmpty(str))
        {
            label.text = str;
        }
    }

    /// <summary>
    /// UILabel 텍스트를 반환합니다.
    /// </summary>
    public string GetUILabelText(string name)
    {
        // 실패 error
        if (!SetUI(name)) return string.Empty;

        return ((UILabel)selectedComponent).text;
    }

    /// <summary>
    /// UILabel 폰트를 교체한다.
    /// </summary>
    public void SetUILabelFont(string name, UIFont font)
    {
        if (!SetUI(name)) return;

        ((UILabel)selectedComponent).bitmapFont = font;
    }

    /// <summary>
    /// UILabel 폰트를 교체한다.
    /// </summary>
    public UIFont GetUILabelFont(string name)
    {
        if (!SetUI(name)) return null;
        return ((UILabel)selectedComponent).bitmapFont;
    }

    /// <summary>
    /// UILabel 을 문자열화
    /// </summary>
    public string GetLabelText(string name)
    {
        // 실패 error
        if (!SetUI(name)) return string.Empty;

        return ((UILabel)selectedComponent).text;
    }

    /// <summary>
    /// UILabel 넓이 반환
    /// </summary>
    public float GetUILabelWidth(string name)
    {
        // 실패 error
        if (!SetUI(name)) return 0.0f;

        return ((UILabel)selectedComponent).width;
    }

    /// <summary>
    /// UILabel 높이 반환
    /// </summary>
    public float GetUILabelHeight(string _name)
    {
        // 실패 error
        if (!SetUI(_name)) return 0.0f;

        return ((UILabel)selectedComponent).height;
    }
    /// <summary>
    /// UISprite 의 색을 반환한다.
    /// </summary>
    public Color GetUISpriteColor(string name)
    {
        // 어떤 객체가 호출 했는지 검색 합니다.
        if (!SetUI(name)) return Color.white;

        return ((UIWidget)selectedComponent).color;
    }

    /// <summary>
    /// UISprite 의 색을 교체한다.
    /// </summary>
    public void SetUISpriteColor(string name, Color color)
    {
        // 어떤 객체가 호출 했는지 검색 합니다.
        if (!SetUI(name)) return;

        ((UIWidget)selectedComponent).color = color;
    }

    //체크박스 On / Off
    public void SetUICheckbox(string _name, bool OnOff)
    {
        if (!SetUI(_name)) return;

        UICheckbox CheckBox = (UICheckbox)selectedComponent;
        CheckBox.isChecked = OnOff;

    }
    public bool GetUICheckbox(string _name)
    {
        if (!SetUI(_name)) return false;

        return ((UICheckbox)selectedComponent).isChecked;
    }
    public void SetUICheckboxTweenTime(string _name, float time)
    {
        if (!SetUI(_name)) return;

        ((UICheckbox)selectedComponent).tweenTime = time;
    }

    /// <summary>
    /// UISprite 의 아틀라스를 교체한다.
    /// </summary>
    public void EditUISpriteAtlas(string name, UIAtlas atlasName)
    {
        // 어떤 객체가 호출 했는지 검색 합니다.
        if (!SetUI(name)) return;

        ((UISprite)selectedComponent).atlas = atlasName;
    }

    /// <summary>
    /// UISprite 의 스프라이트를 교체한다.
    /// </summary>
    public void EditUISprite(string _name, string spriteName)
    {
        // 어떤 객체가 호출 했는지 검색 합니다.
        if (!SetUI(_name)) return;

        ((UISprite)selectedComponent).spriteName = spriteName;
    }

    public void EditUISpriteType(string name, UISprite.Type spriteName)
    {
        // 어떤 객체가 호출 했는지 검색 합니다.
        if (!SetUI(name)) return;

        ((UISprite)selectedComponent).type = spriteName;
    }

    /// <summary>
    /// UISpriteFillAmount : fillAmount 구현을 위한 필터(함수) 입니다
    /// </summary>
    public void EditUISpriteFillDirection(string name, UISprite.FillDirection i_FillDirection)
    {
        // 어떤 객체가 호출 했는지 검색 합니다.
        if (!SetUI(name)) return;

        ((UISprite)selectedComponent).fillDirection = i_FillDirection;
    }
    /// <summary>
    /// UISpriteFillAmount : fillAmount 구현을 위한 필터(함수) 입니다
    /// </summary>
    public void EditUISpriteInvert(string name, bool isInvert)
    {
        // 어떤 객체가 호출 했는지 검색 합니다.
        if (!SetUI(name)) return;

        ((UISprite)selectedComponent).invert = isInvert;
    }
    /// <summary>
    /// UISpriteFillAmount : fillAmount 구현을 위한 필터(함수) 입니다
    /// </summary>
    public void EditUISpriteFillAmount(string name, float fillAmount)
    {
        // 어떤 객체가 호출 했는지 검색 합니다.
        if (!SetUI(name)) return;

        ((UISprite)selectedComponent).fillAmount = fillAmount;
    }

    /// <summary>
    /// Sprite 가로 사이 즈 가져오기
    /// </summary>
    public float GetUISpriteWidth(string _name)
    {
        // 어떤 객체가 호출 했는지 검색 합니다.
        if (!SetUI(_name)) return 0f;

        return ((UISprite)selectedComponent).mSprite.width;
    }

    /// <summary>
    /// Sprite 세로 사이 즈 가져오기
    /// </summary>
    public float GetUISpriteHeight(string _name)
    {
        // 어떤 객체가 호출 했는지 검색 합니다.
        if (!SetUI(_name)) return 0f;

        return ((UISprite)selectedComponent).mSprite.height;
    }

    /// <summary>
    /// UIPanel : Alpha OldType
    /// </summary>
    public void EditUIPanelAlpha(string _name, float alpha)
    {
        // 어떤 객체가 호출 했는지 검색 합니다.
        if (!SetUI(_name)) return;

        ((UIPanel)selectedComponent).alpha = alpha;
    }

    /// <summary>
    /// UIGrid : Sorting 적용 유무
    /// </summary>
    public void SetUIGridSorted(string _name, bool onOff)
    {
        // 어떤 객체가 호출 했는지 검색 합니다.
        if (!SetUI(_name)) return;

        ((UIGrid)selectedComponent).sorted = onOff;
    }

    /// <summary>
    /// UIGrid : 즉시 그리드 배열 활성화 시점 을 적용
    /// </summary>
    public void SetUIGridRepositionNow(string _name, bool onOff)
    {
        // 어떤 객체가 호출 했는지 검색 합니다.
        if (!SetUI(_name)) return;

        ((UIGrid)selectedComponent).repositionNow = onOff;
    }

    /// <summary>
    /// UIGrid : Cell 의 Width 를 반환
    /// </summary>
    public float GetUIGridCellWidth(string _name)
    {
        // 어떤 객체가 호출 했는지 검색 합니다.
        if (!SetUI(_name)) return 0f;

        return ((UIGrid)selectedComponent).cellWidth;
    }

    /// <summary>
    /// UIGrid : Cell 의 Height 를 반환
    /// </summary>
    public float GetUIGridCellHeight(string _name)
    {
        // 어떤 객체가 호출 했는지 검색 합니다.
        if (!SetUI(_name)) return 0f;

        return ((UIGrid)selectedComponent).cellHeight;
    }

    /// <summary>
    /// 단순히 SpringPanel 이 존재하면 반환 한다. 사용 X
    /// 스프링 패널 유무 정보 가져오기
    /// </summary>
    public bool GetSpringPanelEnable(string _name)
    {
        // 어떤 객체가 호출 했는지 검색 합니다.
        if (!SetUI(_name)) return false;

        SpringPanel sprPan = (SpringPanel)((UIPanel)selectedComponent).GetComponent(typeof(SpringPanel));

        if (sprPan == null) return false;
        return sprPan.enabled;
    }

    /// <summary>
    /// UITexture texture 교체한다.
    /// </summary>
    public void EditUITexture(string _name, Texture2D TextureName)
    {
        if (TextureName == null) return;

        // 어떤 객체가 호출 했는지 검색 합니다.
        if (!SetUI(_name)) return;

        ((UITexture)selectedComponent).mainTexture = TextureName;
    }
    /// <summary>
    /// UITexture texture 교체한다.
    /// 동적 리소스를 가져오기 때문에 : 반드시 Resources.UnloadUnusedAssets(); 을 사용해야 합니다.
    /// </summary>
    public void EditUITexture(string name, string TextureName)
    {
        // 어떤 객체가 호출 했는지 검색 합니다.
        if (!SetUI(name)) return;

        ((UITexture)selectedComponent).mainTexture = (Texture2D)ResourceSwitcher.Load(TextureName, typeof(Texture2D));
    }

    /// <summary>
    /// UIJoystick position 도착 값을 반환
    /// </summary>
    public Vector2 GetUIJoystickPosition(string _name)
    {
        // 어떤 객체가 호출 했는지 검색 합니다.
        if (!SetUIJoystick(_name)) return Vector2.zero;

        return selectedJoystick.position;
    }

    /// <summary>
    /// UIJoystick tabCount 값을 반환
    /// </summary>
    public int GetUIJoystickTabCount(string _name)
    {
        // 어떤 객체가 호출 했는지 검색 합니다.
        if (!SetUIJoystick(_name)) return 0;

        return selectedJoystick.tabCount;
    }

    /// <summary>
    /// UIButton 의 누름 상태를 반환
    /// </summary>
    public bool GetUIButtonPressed(string _name)
    {
        // 어떤 객체가 호출 했는지 검색 합니다.
        if (!SetUIButton(_name)) return false;

        return selectedButton.isPressed;
    }

    /// <summary>
    /// UIButton 을 Enabled 한다. 서브 객체도 바꾼다.
    /// </summary>
    public void SetUIButtonEnabled(string _name, bool enable, bool useSubObject = true)
    {
        // 어떤 객체가 호출 했는지 검색 합니다.
        if (!SetUIButton(_name)) return;

        selectedButton.isEnabled = enable;
        if (useSubObject == true)
        {
            UnityEngine.Component[] wobj = selectedButton.GetComponentsInChildren<UnityEngine.Component>(true);
            for (int i = 0; i < wobj.Length; i++)
            {
                if (wobj[i].GetType() == typeof(UIButton))
                {
                    ((UIButton)wobj[i]).isEnabled = enable;
                }
            }
        }
        if (enable == true)
        {
            RevertOriginalColor(_name, useSubObject);
        }
        else
        {
            SetColor(_name, Color.gray, useSubObject);
        }
    }

    /// <summary>
    /// UIButton - 색 복구
    /// </summary>
    public void SetUIButtonUpdateColor(string _name)
    {
        if (!SetUIButton(_name)) return;

        selectedButton.isEnabled = false;
        selectedButton.UpdateColor(false, true);
    }

    /// <summary>
    /// UIDraggablePanel  최근 이동 위치를 지정한다.
    /// 
    /// 사용법 
    /// [변경 전] : bkUI.EditUIDraggablePanelLastPos("LastPos", CDefine.DragPanelPos2);
    /// [변경 후] : bkUI.EditUIDraggablePanelLastPos("LastPos", CDefine.DragPanelPos2);
    /// 
    /// 참조 : EditUIDraggablePanelRestrictWithinBoundsForce 
    /// </summary>
    public void SetUIDraggablePanelLastPos(string _name, Vector3 pos)
    {
        if (pos == Vector3.zero) return;

        // 어떤 객체가 호출 했는지 검색 합니다.
        if (!SetUIDraggablePanel(_name)) return;

        selectedDraggablePanel.MoveAbsoluteUser(pos);
    }

    /// <summary>
    /// UIDraggablePanel  최근 이동 위치를 반환한다.
    /// 사용 X
    /// </summary>
    public Vector3 GetUIDraggablePanelLastPos(string _name)
    {
        // 어떤 객체가 호출 했는지 검색 합니다.
        if (!SetUIDraggablePanel(_name)) return Vector3.zero;

        return selectedDraggablePanel.lastPos;
    }

    /// <summary>
    /// 호출 문
    /// StartCoroutine(UIDraggablePanelRestrictWithinBoundsForce("DraggablePanel", 0.0f));
    /// 
    /// 드래그 중심 위치을 강제로 지적 합니다.
    /// 코루틴의 이 방식을 사용 할 수 있는 이유는 아직은 모르겠고, Update 로도 해당 위치로 강제 이동이 않됨
    /// </summary>
    public IEnumerator UIDraggablePanelRestrictWithinBoundsForce(string _name, float time)
    {
        yield return new WaitForSeconds(time);

        if (!SetUIDraggablePanel(_name)) yield break;
        UnityEngine.Component[] c = selectedDraggablePanel.GetComponentsInChildren<UnityEngine.Component>();
        foreach (UnityEngine.Component element in c)
        {
            UIDraggablePanel d_obj = element as UIDraggablePanel;
            if (d_obj == null) continue;

            // 스크롤 바가 로드될 때까지 감지 (필수)
            if (d_obj.verticalScrollBar == null) break;
            if (d_obj.verticalScrollBar.barSize == 1.0f) break;

            d_obj.RestrictWithinBounds(true);    //For a single panel
            d_obj.SendMessage("RestrictWithinBounds", true, SendMessageOptions.DontRequireReceiver);    //For an entire hierarchy
            break;
        }
        yield break;
    }

    public void EditUISliderValue(string _name, float value)
    {
        if (!SetUI(_name)) return;

        ((UISlider)selectedComponent).value = value;
    }

    public float GetUISliderValue(string _name)
    {
        if (!SetUI(_name)) return 0f;

        return ((UISlider)selectedComponent).value;
    }


    #endregion

    #region NGUI UI Save, load

    /// <summary>
    /// 아이템 power 0 -> 0A 공격력
    /// </summary>
    public string StringItemPartStat(e_ItemPart ipart)
    {
        switch (ipart)
        {
            case e_ItemPart.weapon: return "공격력";
            case e_ItemPart.helm:
            case e_ItemPart.armor:
            case e_ItemPart.glove:
            case e_ItemPart.shoes: return "방어력";
            case e_ItemPart.necklace:
            case e_ItemPart.ring:
            case e_ItemPart.earring: return string.Empty;
        }
        return "공격력";
    }

    /// <summary>
    /// 아이템 아틀라스 json 이름을 반환 합니다.
    /// </summary>
    public string StringItemPartAtlas(e_ItemPart type)
    {
        switch (type)
        {
            case e_ItemPart.weapon: return "Atlas/weapon_set";
            case e_ItemPart.helm:
            case e_ItemPart.armor:
            case e_ItemPart.glove:
            case e_ItemPart.shoes: return "Atlas/armor_set";
            case e_ItemPart.necklace:
            case e_ItemPart.ring:
            case e_ItemPart.earring: return "Atlas/Rune_set";
        }
        return "Atlas/weapon_set";
    }

    /// <summary>
    /// 아이템 부위 이름을 반환합니다.
    /// </summary>
    public string StringItemPartName(e_ItemPart type)
    {
        switch (type)
        {
            case e_ItemPart.weapon: return "무기";
            case e_ItemPart.armor: return "갑옷";
            case e_ItemPart.helm: return "모자";
            case e_ItemPart.glove: return "장갑";
            case e_ItemPart.shoes: return "신발";
            case e_ItemPart.necklace: return "목걸이";
            case e_ItemPart.ring: return "반지";
            case e_ItemPart.earring: return "귀걸이";
        }
        return "무기";
    }
    #endregion

    /// <summary>
    /// UILabel 다국어 입력
    /// </summary>
    public void EditLanguageText()
    {
        // 언어 리스트에서 텍스트를 가져옵니다.
        CLanguageControl language = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);

        UILabel[] labels = uiRoot.GetComponentsInChildren<UILabel>(true);
        for (int i = 0; i < labels.Length; i++)
        {
            // 다국어 적용 하기 O
            string str = language.GetText(labels[i].m_Language);

            // 다국어 적용이 실패할 수도 있습니다. 그래서 예외 처리 합니다 : null (조건문)
            if (!string.IsNullOrEmpty(str) && labels[i].text != str)
            {
                if (language.GetDefaultLang() == COptionControl.E_LANG.LANG_THA)
                {
                    labels[i].bitmapFont.replacement = ResourceSwitcher.Load("font/GarudaBoldDynamic", typeof(UIFont)) as UIFont;
                }
                else
                {
                    labels[i].bitmapFont.replacement = ResourceSwitcher.Load("font/NanumGothicBoldDynamic", typeof(UIFont)) as UIFont;
                }
                labels[i].text = str;
            }
        }
    }

    /// <summary>
    /// Component 를 이용한 다국어 입력
    /// </summary>
    public void EditLanguageText(UnityEngine.Component compo)
    {
        if (compo.GetType() != typeof(UILabel)) return;
        // UILabel 객체 입니다.
        UILabel label = (UILabel)compo;

        // 언어 리스트에서 텍스트를 가져옵니다.
        CLanguageControl language = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);

        // 다국어 적용 하기 O
        string str = language.GetText(label.m_Language);

        // 다국어 적용이 실패할 수도 있습니다. 그래서 예외 처리 합니다 : null (조건문)
        if (!string.IsNullOrEmpty(str))
        {
            if (label.text != str)
            {
                label.text = str;
            }
        }
    }

    /// <summary>
    /// 문자열 띄어 쓰기가 없는 Append 합니다.
    /// </summary>
    public string SbString(params object[] objs)
    {
        stringBuilder.Remove(0, stringBuilder.Length);

        if (objs == null) return string.Empty;
        if (objs.Length == 0) return string.Empty;

        for (int i = 0; i < objs.Length; ++i)
        {
            stringBuilder.Append(objs[i]);
        }
        return stringBuilder.ToString();
    }


    public bool EH_btn_Login_GooglePlay(e_GoogleLogin LoginType)
    {
        googleLogin = LoginType;
        // 최초 한번 호출 하기 위함
        if (!Social.localUser.authenticated)
        {
            PlayGamesPlatform.Activate();
            
            CLanguageControl language = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(language.GetText(10006045),this);

            IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("EH_btn_Login_GooglePlay");
            CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixFirstTimeExperience("EH_btn_Login_GooglePlay");

            Social.localUser.Authenticate(onInitGooglePlayComplete);
        }
        return Social.localUser.authenticated;
    }

    // 구글 플레이 완전히 시작 되면 호출
    public void onInitGooglePlayComplete(bool success)
    {
        EH_btn_popup_empty();
        if (Social.localUser.authenticated)
        {
            IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("onInitGooglePlayComplete");
            CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixFirstTimeExperience("onInitGooglePlayComplete");

            // 구글 로그인 타입으로 데이터 변경
            CSingleton<CFileControl>.Instance.eLoginType = CFileControl.e_LoginType.goole;
            CSingleton<CFileControl>.Instance.SaveAccount();

            switch (googleLogin)
            {
                case e_GoogleLogin.patch:
                    break;
                case e_GoogleLogin.showGoogleMenu:
                    if (CSingletonMono<CMainUI>.Instance != null)
                    {
                        CSingletonMono<CMainUI>.Instance.EH_btn_ShowGoogleMenu();
                    }
                    break;
                case e_GoogleLogin.showAchievement:
                    if (CSingletonMono<CMainUI>.Instance != null)
                    {
                        CSingletonMono<CMainUI>.Instance.EH_btn_ShowAchievementsUI();
                    }
                    break;
                case e_GoogleLogin.showLeaderboard:
                    if (CSingletonMono<CMainUI>.Instance != null)
                    {
                        CSingletonMono<CMainUI>.Instance.EH_btn_ShowLeaderboardUI();
                    }
                    break;
                case e_GoogleLogin.showCloudMenu:
                    if (CSingletonMono<CMainUI>.Instance != null)
                    {
                        CSingletonMono<CMainUI>.Instance.EH_btn_Cloud(true);
                    }
                    break;
                case e_GoogleLogin.showCloudSave:
                    if (CSingletonMono<CMainUI>.Instance != null)
                    {
                        CSingletonMono<CMainUI>.Instance.EH_btn_cloud_save_ui();
                    }
                    break;
                case e_GoogleLogin.showCloudLoad:
                    if (CSingletonMono<CMainUI>.Instance != null)
                    {
                        CSingletonMono<CMainUI>.Instance.EH_btn_cloud_load_ui();
                    }
                    break;
                case e_GoogleLogin.option:
                    if (CSingletonMono<CChildOptionUI>.Instance != null)
                    {
                        CSingletonMono<CChildOptionUI>.Instance.SetTextGoogleLogin();
                    }
                    break;
            }
        }

        else // 로그인 실패 할 경우 처리
        {
            IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("onInitGooglePlayFailed");
            CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixFirstTimeExperience("onInitGooglePlayFailed");
        }
    }

    /// <summary>
    /// 결제 후 callback이 호출된다.
    /// </summary>
    public void PurchaseCallback(BillingResponse_Purchase _BillingResultData)
    {
        if (CSingleton<CClient>.Instance.eUser.eUserInfo.ExistPurchaseInfo(_BillingResultData.orderId))
        {
            _BillingResultData.result = "failed";        // 구매 성공 여부 : success 여부로만 판단
        }

        if (_BillingResultData.result == "success")
        {
            CShopControl shop = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);

            stShopPrice m_price = shop.GetShopGold(_BillingResultData.productId);
            if (m_price.Index == 0)
            {
                m_price = shop.GetShopEtc(_BillingResultData.productId);
            }

            if (m_price.Index == 0)
            {
                CLanguageControl language = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);

                CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(language.GetText(10006029),
                    0,
                    "RemovePopupUI",
                    this);
            }
            else
            {
                // 단순 구매 완료
                BuySuccess(m_price);

                CSingleton<CClient>.Instance.eUser.eUserInfo.AddPurchaseInfo(_BillingResultData.orderId);
            }
        }
        else
        {
            CLanguageControl language = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);

            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(language.GetText(10006029),
                0,
                "RemovePopupUI",
                this);
        }
    }

    public void BuySuccess(stShopPrice _buyPrice)
    {
        IgaworksUnityPluginAOS.Adbrix.buy(_buyPrice.Name);
        CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixBuy(_buyPrice.Name);

        switch (_buyPrice.Index)
        {
            case 301: case 302: case 303: case 304: case 305: case 306:
                CSingleton<CClient>.Instance.eUser.eUserInfo.nPaidGold += _buyPrice.count;
                break;

            default:
                switch (_buyPrice.etcType)
                {
                    case stShopPrice.e_EtcType.system:
                        switch (_buyPrice.Index)
                        {
                            case 501: // free pass OLD
                                CSingletonMono<AdMobManager>.Instance.HideBanner1();

                                CSingleton<CClient>.Instance.eUser.eUserInfo.bGoldUp = true;
                                CSingleton<CClient>.Instance.eUser.eUserInfo.bExpUp = true;
                                CSingleton<CClient>.Instance.eUser.eUserInfo.bFlagAdmob = true;
                                CSingleton<CClient>.Instance.eUser.eUserInfo.bFlagSpecial = true;
                                CCharacterControl character2 = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
                                CShopControl shop_140 = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
                                foreach (var shop_key in shop_140.DicEtc.Keys)
                                {
                                    if (shop_140.DicEtc[shop_key].etcType != stShopPrice.e_EtcType.character) continue;
                                    stCharacterInfo temp = character2.GetCharacterInfoByShopCharacter(shop_key);

                                    // 캐릭터 생성 대기 중에 구입 했는가?
                                    if (uiName == CDefine.SCENENAME_SELECTCHAR)
                                    {
                                        CSingleton<CClient>.Instance.eUser.eUserInfo.NewCharacter(temp.Index, temp.Index == CSingletonMono<CCharacterUI>.Instance.m_iSelectCharacter);
                                    }
                                    else
                                    {
                                        CSingleton<CClient>.Instance.eUser.eUserInfo.NewCharacter(temp.Index, false);
                                    }
                                }
                                break;

                            case 502: // ad remove purchase OLD
                                CSingletonMono<AdMobManager>.Instance.HideBanner1();
                                CSingleton<CClient>.Instance.eUser.eUserInfo.bFlagAdmob = true;
                                break;
                            case 503: // emcoin 2x auto get OLD
                                CSingleton<CClient>.Instance.eUser.eUserInfo.bExpUp = true;
                                break;
                            case 504: // gold 2x auto get OLD
                                CSingleton<CClient>.Instance.eUser.eUserInfo.bGoldUp = true;
                                break;
                        }
                        break;

                    case stShopPrice.e_EtcType.character:

                        CCharacterControl character = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
                        stCharacterInfo info_character = character.GetCharacterInfoByShopCharacter(_buyPrice.Index);

                        CSingleton<CClient>.Instance.eUser.eUserInfo.NewCharacter(info_character.Index, uiName == CDefine.SCENENAME_SELECTCHAR);

                        break;

                    case stShopPrice.e_EtcType.skin:
                        CCharacterControl character3 = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
                        int va1 = 0;
                        byte va2 = 0;
                        character3.GetCharacterIndexAndSkinIndexByShopCharacter(_buyPrice.Index, ref va1, ref va2);

                        CSingleton<CClient>.Instance.eUser.eUserInfo.ChangeCharacter(va1, va2);

                        CSingleton<CClient>.Instance.eUser.eUserInfo.AddPurchaseSkinIndex(_buyPrice.Index);
                        break;
                }
                break;
        }

        CSingleton<CFileControl>.Instance.SaveFile(false, false);

        if (CSingletonMono<CCharacterUI>.Instance != null)
        {
            CSingletonMono<CCharacterUI>.Instance.BuyAfterProcess(_buyPrice);
        }

        if (CSingletonMono<CChildShopRingUI>.Instance != null)
        {
            CSingletonMono<CChildShopRingUI>.Instance.BuyAfterProcess(_buyPrice);
        }

        if (CSingletonMono<CChildShopGoldUI>.Instance != null)
        {
            CSingletonMono<CChildShopGoldUI>.Instance.BuyAfterProcess(_buyPrice);
        }

        if (CSingletonMono<CChildOptionUI>.Instance != null)
        {
            CSingleton<CGlobalUI>.Instance.SetMainUI(this);
            CLanguageControl language = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
            
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(SbString(language.GetText(10006043), "\n\n", _buyPrice.Name), 0, "RemovePopupUI", this);
        }
    }

    /// <summary>
    /// 결제 후 callback이 호출된다. main thread 아님으로 다시 부터 다시 시작 합니다.
    /// </summary>
    public void onPaymentCompleted(string _purchaseData, string GoodsID)
    {
        bool b1 = true;
        
        if (CSingleton<CClient>.Instance.eUser.eUserInfo.ExistPurchaseInfo(_purchaseData))
        {
            b1 = false;
        }

        CLanguageControl language = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);

        if (b1)
        {
            CShopControl shop = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);

            stShopPrice m_price = shop.GetShopGold(GoodsID);

            if (m_price.Index == 0)
            {
                m_price = shop.GetShopEtc(GoodsID);
            }

            if (m_price.Index == 0)
            {
                CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(language.GetText(10006029),
                    0,
                    "RemovePopupUI",
                    this);
            }
            else
            {
                // 단순 구매 완료
                BuySuccess(m_price);

                CSingleton<CClient>.Instance.eUser.eUserInfo.AddPurchaseInfo(_purchaseData);
            }
        }
        else
        {
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(language.GetText(10006029),
        0,
        "RemovePopupUI",
        this);
        }
    }

    #region 닉네임 변경
    /// <summary>
    /// 닉네임 변경 팝업을 엽니다.
    /// </summary>
    public void Nickname_Change(string _Nickname)
    {
        EH_btn_popup_empty();
        if (GetActiveUI("popup_nickname_Panel(Clone)"))
        {
            return;
        }

        GameObject obj = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_nickname_Panel"));
        AddDynamicUI(obj.transform, "Anchor");
        EditUILabelText("UILabelNick", string.Empty);

        // 닉네임 변경 OK
        EditButtonLinkScript("Btt_nickname_ok", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_nickname_ok", "EH_btn_Nickname", UIButtonMessage.Trigger.OnClick);

        // 닉네임이 비어 있으면 안내 문구를 표시한다.
        if (_Nickname == string.Empty || _Nickname == null)
        {
            EditUILabelText("popup_txt_nick_Title", 10008539);
            EditUILabelText("popup_txt_help", 10008542);
        }

        CDefine.mProcFunction = _Nickname;
    }

    private void change_nickname_cancel()
    {
        RemoveDynamicUI("popup_set_ok_no(Clone)");
        Nickname_Change(CDefine.mProcFunction);
    }

    private void ProcError()
    {
        RemoveDynamicUI("popup_set_ok(Clone)");
        Nickname_Change(CDefine.mProcFunction);
    }
    #endregion
}
