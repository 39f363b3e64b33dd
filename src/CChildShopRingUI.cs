/*
 * Fills the ring tab of the shop popup with one row per system-type entry in the shop control's
 * DicEtc, and routes each row's buy button by the entry's Index to an ownership check, a gold
 * purchase or a store purchase. Start creates or reuses the shop set, marks the ring tab and runs
 * InitScroll with a rebuild. InitScroll clones one element per entry, whose child names end in the
 * dictionary key, and MakeItemEtc fills in the price and ownership state. Buy handlers read that
 * key back from the clicked button's stored data. Gold purchases pass through a confirmation popup
 * to EH_btn_BuyOK, and BuyAfterProcess refills the rows in place.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CChildShopRingUI : CChildUI {
    #region constructor

    public CChildShopRingUI() {
    }

    #endregion

    #region destructor

    /// <summary>
    /// Removes the cloned rows by the same name-plus-key pattern InitScroll uses, so the rows it
    /// added are taken out of the parent along with this tab.
    /// </summary>
    void OnDestroy() {
        CShopControl Control = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
        if (Control != null) {
            foreach (int nIndex in Control.DicEtc.Keys) {
                m_Parent.RemoveDynamicUI("shop_ring_element(Clone)" + nIndex.ToString());
            }
        }
    }

    #endregion

    #region awake, start

    void Awake() {
    }

    void Start() {
        // The set is only instantiated when no clone exists yet, so the gacha, gold and ring tab
        // buttons wired below reuse one set.
        if (m_Parent.GetUI("demong_shop_set(Clone)") == null) {
            GameObject go = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/demong_ui/demong_shop_set"));
            m_Parent.AddDynamicUI(go.transform, "Anchor", string.Empty);
        }

        // Registers the set as a popup under the shopRing child id.
        m_Parent.AddPopupUI("demong_shop_set(Clone)", EChildID.shopRing);

        CSingleton<CGlobalUI>.Instance.eShopTab = CGlobalUI.e_ShopTab.ring;

        // Close and tab buttons call handlers on the parent, while the row buttons set up in
        // InitScroll call handlers on this child.
        m_Parent.EditButtonLinkScript("Btt_close", m_Parent, UIButtonMessage.Trigger.OnClick);
        m_Parent.EditButtonLinkFunction("Btt_close",    "RemovePopupUI",            UIButtonMessage.Trigger.OnClick);

        m_Parent.EditButtonLinkScript("Btt_shop_main_gacha", m_Parent, UIButtonMessage.Trigger.OnClick);
        m_Parent.EditButtonLinkFunction("Btt_shop_main_gacha", "EH_btn_GoShopGacha", UIButtonMessage.Trigger.OnClick);

        m_Parent.EditButtonLinkScript("Btt_shop_main_gold", m_Parent, UIButtonMessage.Trigger.OnClick);
        m_Parent.EditButtonLinkFunction("Btt_shop_main_gold", "EH_btn_GoShopGold", UIButtonMessage.Trigger.OnClick);

        m_Parent.EditButtonLinkScript("Btt_shop_main_ring", m_Parent, UIButtonMessage.Trigger.OnClick);
        m_Parent.EditButtonLinkFunction("Btt_shop_main_ring", "EH_btn_GoShopRing", UIButtonMessage.Trigger.OnClick);

        m_Parent.EditUILabelText("txt_tag", "부적 구매");

        m_Parent.ActiveUI("pet_set", false);

        // Of the three selected-tab markers, only the ring one is shown.
        m_Parent.ActiveUI("Ad_back", true);
        m_Parent.ActiveUI("seleted_tab_gacha", false);
        m_Parent.ActiveUI("seleted_tab_gold", false);
        m_Parent.ActiveUI("seleted_tab_ring", true);

        // Starts with a rebuild so any old rows are removed before new ones are cloned.
        StartCoroutine(InitScroll(0.0f, true));
    }

    #endregion

    /// <summary>
    /// True while a nickname popup or a yes/no popup exists; otherwise false, as in the base.
    /// </summary>
    public override bool Escape() {
        if (m_Parent.GetUI("popup_nickname_Panel(Clone)") || m_Parent.GetUI("popup_set_ok_no(Clone)")) {
            return true;
        }
        return false;
    }

    #region etc functions

    void Update() {
    }

    void EH_btn_GoBack() {
        StartCoroutine(m_Parent.LoadScene(CDefine.SCENENAME_MAIN, 0.0f));
    }

    #region menu event handlers
    
    /// <summary>
    /// With bRebuild true, every row named by a DicEtc key is removed and a row is cloned for each
    /// system-type entry. With false, as BuyAfterProcess calls it, existing rows are only refilled
    /// and none is created. Even with a zero delay, the work runs after the coroutine's first
    /// yield.
    /// </summary>
    IEnumerator InitScroll(float fDelay = 0.0f, bool bRebuild = false) {
        yield return new WaitForSeconds(fDelay);

        GameObject go = (GameObject)ResourceSwitcher.Load("Prefabs/UI/shop_ring_element");
        GameObject goClone = null;

        CShopControl Control = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);

        // Grid sorting is switched off before rows are filled, and the grid is repositioned once
        // after the loop.
        m_Parent.SetUIGridSorted("select_shop_grid", false);

        if (bRebuild) {
            // 기존 리스트 전부 제거
            foreach (int nIndex in Control.DicEtc.Keys) {
                m_Parent.RemoveDynamicUI("shop_ring_element(Clone)" + nIndex.ToString());
            }
        }

        foreach (int nIndex in Control.DicEtc.Keys) {
            stShopPrice sPrice = Control.DicEtc[nIndex];

            // Only system-type entries get a row; character-type entries stay in DicEtc for the
            // ownership checks in MakeItemEtc and EH_btn_check.
            if (sPrice.etcType != stShopPrice.e_EtcType.system) {
                continue;
            }

            // 추가
            if (bRebuild) {
                // The key passed as the name suffix makes the clone findable as
                // shop_ring_element(Clone) plus key, and its children as item_image, name,
                // Btt_buy_cash and so on plus key; for key 502 that is Btt_buy_cash502.
                if (m_Parent.GetUI("shop_ring_element(Clone)" + nIndex) == null) {
                    goClone = (GameObject)Instantiate(go);
                    m_Parent.AddDynamicUI(goClone.transform, "select_shop_grid", nIndex.ToString());
                }
            }

            MakeItemEtc(nIndex, sPrice);
            m_Parent.EditUISprite("item_image" + nIndex.ToString(), sPrice.icon_filename);
            m_Parent.EditUILabelText("name" + nIndex.ToString(), sPrice.Name);
            // A long press on the icon carries the entry's Index, while the buy button below
            // carries the dictionary key.
            m_Parent.SetUIData("item_image" + nIndex.ToString(), sPrice.Index, UIButtonMessage.Trigger.OnLongPress);

            m_Parent.EditUILabelText("present" + nIndex.ToString(), sPrice.presentpoint.ToString());
            m_Parent.ActiveUI("havemessage" + nIndex.ToString(), false);

            // 버튼 이벤트 설정
            m_Parent.EditButtonLinkScript("Btt_buy_cash" + nIndex.ToString(), this, UIButtonMessage.Trigger.OnClick);
            // Routing is by sPrice.Index: 501 goes to the ownership check, 601 to the gold
            // purchase, any other value to a store purchase.
            if (sPrice.Index == 501) {
                m_Parent.EditButtonLinkFunction("Btt_buy_cash" + nIndex.ToString(), "EH_btn_check", UIButtonMessage.Trigger.OnClick);
            }
            else if (sPrice.Index == 601) {
                m_Parent.EditButtonLinkFunction("Btt_buy_cash" + nIndex.ToString(), "EH_btn_gold", UIButtonMessage.Trigger.OnClick);
            }
            else {
                m_Parent.EditButtonLinkFunction("Btt_buy_cash" + nIndex.ToString(), "EH_btn_etc", UIButtonMessage.Trigger.OnClick);
            }
            // Handlers read this key back with GetUIData and look the entry up again through
            // GetShopEtc.
            m_Parent.SetUIData("Btt_buy_cash" + nIndex.ToString(), nIndex, UIButtonMessage.Trigger.OnClick);

            // Only these four event types touch the badge; for any other value the badge keeps its
            // prefab state.
            switch (sPrice.eventType) {
            case e_EventType.none:
                m_Parent.ActiveUI("effect_new" + nIndex.ToString(), false);
                break;
            case e_EventType.sale:
                m_Parent.ActiveUI("effect_new" + nIndex.ToString(), true);
                m_Parent.EditUISprite("effect_new" + nIndex.ToString(), "mark_sale");
                break;
            case e_EventType.popular:
                m_Parent.ActiveUI("effect_new" + nIndex.ToString(), true);
                m_Parent.EditUISprite("effect_new" + nIndex.ToString(), "mark_hot");
                break;
            case e_EventType.newitem:
                m_Parent.ActiveUI("effect_new" + nIndex.ToString(), true);
                m_Parent.EditUISprite("effect_new" + nIndex.ToString(), "mark_new");
                break;
            }
        }

        // Runs after all rows are filled, so the panel bounds and the grid layout include them.
        m_Parent.StartCoroutine(m_Parent.UIDraggablePanelRestrictWithinBoundsForce("select_shop_Panel", 0.0f));
        m_Parent.SetUIGridRepositionNow("select_shop_grid", true);
    }

    /// <summary>
    /// Picks one price to show, in this order: pricemoney, then pricegold, then pricecash, each
    /// only when above zero; otherwise it uses priceAndroid, showing the USD label instead of the
    /// currency sprite. It then shows or hides the buy button and the owned text according to the
    /// key.
    /// </summary>
    private void MakeItemEtc(int nIndex, stShopPrice sPrice) {
        bool bExist = true;
        int nPrice = 0;
        byte bKind = 0;
        int nWone = sPrice.pricemoney;
        int nRealMoney = sPrice.pricegold;
        int nGold = sPrice.pricecash;
        // 기간내 할인 지원
        if (sPrice.eventType == e_EventType.sale) {
            // During a sale, the second and third price slots come from salepricecash and
            // salepricegold, and pricemoney is kept.
            nWone = sPrice.pricemoney;
            nRealMoney = sPrice.salepricecash;
            nGold = sPrice.salepricegold;
        }

        // Example: pricemoney 0, pricegold 0 and pricecash 300 give bKind 2, a price of 300 and
        // the AP sprite; with no sale and no icon_file, USD then reads KRW and cash reads ￦
        // followed by InsertComma of 300.
        if (nWone > 0) {
            bKind = 0;
            nPrice = nWone;
            m_Parent.EditUISprite("Sprite" + nIndex, "image_won");
            m_Parent.ActiveUI("USD" + nIndex, false);
        }
        else if (nRealMoney > 0) {
            bKind = 1;
            nPrice = nRealMoney;
            m_Parent.EditUISprite("Sprite" + nIndex, "image_cash");
            m_Parent.ActiveUI("USD" + nIndex, false);
        }
        else if (nGold > 0) {
            bKind = 2;
            nPrice = nGold;
            m_Parent.EditUISprite("Sprite" + nIndex, "AP");
            m_Parent.ActiveUI("USD" + nIndex, false);
        }
        else {
            nPrice = sPrice.priceAndroid;
            m_Parent.ActiveUI("Sprite" + nIndex, false);
            m_Parent.ActiveUI("USD" + nIndex, true);
        }

        // A non-empty icon_file replaces both labels with the entry's own text, consume_event for
        // USD and icon_file for cash, whichever kind was chosen.
        if (!string.IsNullOrEmpty(sPrice.icon_file)) {
            m_Parent.EditUILabelText("USD" + nIndex, sPrice.consume_event); // 주어진 리소스 우선 적용
            m_Parent.EditUILabelText("cash" + nIndex, sPrice.icon_file);
        }
        else {
            // Sale prices are shown without the ￦ sign, in the green colour set here.
            if (sPrice.eventType == e_EventType.sale) {
                m_Parent.EditUILabelText("USD" + nIndex, "KRW");
                m_Parent.EditUILabelText("cash" + nIndex, m_Parent.InsertComma("" + nPrice));
                m_Parent.SetColor("cash" + nIndex, new Color(0.0f, 1.0f, 108 / 255f), false);
            }
            else {
                // Kind 1 shows only the number; kinds 0 and 2 and the priceAndroid fallback get
                // the KRW tag and the ￦ sign.
                if (bKind == 1) { // 유료 현금
                    m_Parent.EditUILabelText("cash" + nIndex, m_Parent.InsertComma("" + nPrice));
                }
                else { ///돈
                    m_Parent.EditUILabelText("USD" + nIndex, "KRW");
                    m_Parent.EditUILabelText("cash" + nIndex, "￦" + m_Parent.InsertComma("" + nPrice));
                }
            }
        }

        // The cases switch on the dictionary key, not on sPrice.Index.
        m_Parent.ActiveUI("slot_check" + nIndex, false);
        switch (nIndex) {
        // For 501, the buy button stays visible while any of the admob, exp-up or gold-up flags is
        // unset or any character-type shop entry is not owned.
        case 501: {
            CCharacterControl ControlChar = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
            CShopControl ControlShop = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);

            // Starts true and breaks on the first character-type entry the user lacks, so it ends
            // true only when all of them are owned, including when there are none.
            bool bShopCharExist = true;
            foreach (KeyValuePair<int, stShopPrice> kvp in ControlShop.DicEtc) {
                if (kvp.Value.etcType == stShopPrice.e_EtcType.character) {
                    stCharacterInfo sCharinfo = ControlChar.GetCharacterInfoByShopCharacter(kvp.Key);
                    bShopCharExist = CSingleton<CClient>.Instance.eUser.eUserInfo.CheckCharacter(sCharinfo.Index);
                    if (!bShopCharExist) {
                        break;
                    }
                }
            }
            m_Parent.ActiveUI("Btt_buy_cash" + nIndex, !CSingleton<CClient>.Instance.eUser.eUserInfo.bFlagAdmob || !CSingleton<CClient>.Instance.eUser.eUserInfo.bExpUp || !CSingleton<CClient>.Instance.eUser.eUserInfo.bGoldUp || !bShopCharExist);
            // bExist stays true, so txt_exist shows exactly when the button above is hidden.
            m_Parent.ActiveUI("txt_exist" + nIndex, (CSingleton<CClient>.Instance.eUser.eUserInfo.bFlagAdmob && CSingleton<CClient>.Instance.eUser.eUserInfo.bExpUp && CSingleton<CClient>.Instance.eUser.eUserInfo.bGoldUp && bShopCharExist) == bExist);
            m_Parent.ActiveUI("gold" + nIndex, false);
            break;
        }
            case 502:
                // 502, 503 and 504 each depend on one flag: the button shows until the flag is
                // set, then txt_exist shows instead.
                m_Parent.ActiveUI("Btt_buy_cash" + nIndex, !CSingleton<CClient>.Instance.eUser.eUserInfo.bFlagAdmob);
                m_Parent.ActiveUI("txt_exist" + nIndex, CSingleton<CClient>.Instance.eUser.eUserInfo.bFlagAdmob == bExist);
                m_Parent.ActiveUI("gold" + nIndex, false);
                break;
            case 503:
                m_Parent.ActiveUI("Btt_buy_cash" + nIndex, !CSingleton<CClient>.Instance.eUser.eUserInfo.bExpUp);
                m_Parent.ActiveUI("txt_exist" + nIndex, CSingleton<CClient>.Instance.eUser.eUserInfo.bExpUp == bExist);
                m_Parent.ActiveUI("gold" + nIndex, false);
                break;
            case 504:
                m_Parent.ActiveUI("Btt_buy_cash" + nIndex, !CSingleton<CClient>.Instance.eUser.eUserInfo.bGoldUp);
                m_Parent.ActiveUI("txt_exist" + nIndex, CSingleton<CClient>.Instance.eUser.eUserInfo.bGoldUp == bExist);
                m_Parent.ActiveUI("gold" + nIndex, false);
                break;
            // 601 only shows its gold element; its buy button is not toggled here.
            case 601:
                m_Parent.ActiveUI("gold" + nIndex, true);
                break;
        }
    }

    void EH_btn_check(object obj) {
        // A button with no stored click data is ignored.
        if (m_Parent.GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick) == null) {
            return;
        }
        int nIndex = (int)m_Parent.GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick);

        CShopControl Control = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);

        stShopPrice sPrice = Control.GetShopEtc(nIndex);

        // Returns when the key's entry is not 501, so only that entry goes through this check.
        if (sPrice.Index != 501) {
            return;
        }

        CCharacterControl ControlChar = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);

        // Unlike in MakeItemEtc, this starts false and breaks on the first owned character-type
        // entry, so it ends true when any is owned. When none of the three flags is set and no
        // such character is owned, the purchase starts at once; otherwise a yes/no popup with text
        // 10000139 opens, whose yes runs EH_btn_etc.
        bool bShopCharExist = false;
        foreach (KeyValuePair<int, stShopPrice> kvp in Control.DicEtc) {
            if (kvp.Value.etcType == stShopPrice.e_EtcType.character) {
                stCharacterInfo sCharinfo = ControlChar.GetCharacterInfoByShopCharacter(kvp.Key);
                bShopCharExist = CSingleton<CClient>.Instance.eUser.eUserInfo.CheckCharacter(sCharinfo.Index);
                if (bShopCharExist) {
                    break;
                }
            }
        }

        if (!CSingleton<CClient>.Instance.eUser.eUserInfo.bFlagAdmob && !CSingleton<CClient>.Instance.eUser.eUserInfo.bExpUp && !CSingleton<CClient>.Instance.eUser.eUserInfo.bGoldUp && !bShopCharExist) {
            EH_btn_etc(obj);
        }
        else {
            CLanguageControl Lang = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(Lang.GetText(10000139),  nIndex, "EH_btn_etc", "RemovePopupUI", this, m_Parent, m_Parent);
        }
    }
    
    /// <summary>
    /// Starts a store purchase for the entry under the clicked button's key; an entry with Index 0
    /// is treated as absent and ignored.
    /// </summary>
    void EH_btn_etc(object obj) {
        if (m_Parent.GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick) == null) {
            return;
        }
        int nIndex = (int)m_Parent.GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick);

        CShopControl Control = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);

        stShopPrice sPrice = Control.GetShopEtc(nIndex);
        if (sPrice.Index == 0) {
            return;
        }
        // Runs the parent's No handler for the yes/no popup before billing, which covers the path
        // through EH_btn_check's confirmation.
        m_Parent.EH_btn_popup_set_ok_no_NO();

        CDefine.DebugLog("sShopPrice.iIndex : " + sPrice.Index);
        CDefine.DebugLog("sShopPrice.strCodeAndroid : " + sPrice.codeAndroid);
        // Each call passes a newly generated Guid along with the entry's Index and codeAndroid.
        BillingManager.Instance.Purchase(sPrice.Index, sPrice.codeAndroid, System.Guid.NewGuid());
        
        CSingleton<CGlobalUI>.Instance.AddSelectCardEffect(m_Parent, obj);
    }

    /// <summary>
    /// Compares the user's nGold with pricegold: with nGold 500 and pricegold 800, the parent's
    /// need-gold popup opens; with nGold 800, the purchase proceeds, since only strictly less
    /// counts as short.
    /// </summary>
    void EH_btn_gold(object obj) {
        if (m_Parent.GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick) == null) {
            return;
        }
        int nIndex = (int)m_Parent.GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick);

        CShopControl Control = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
        stShopPrice sPrice = Control.GetShopEtc(nIndex);
        if (sPrice.Index == 0) {
            return;
        }

        int nGold = sPrice.pricegold;

        if (CSingleton<CClient>.Instance.eUser.eUserInfo.nGold < nGold) { // 골드 부족
            m_Parent.OpenNeedGoldPopup();
            return;
        }
        
        popup_buy_item_Panel(nIndex);
    }

    /// <summary>
    /// The popup and its buttons get the fixed suffix _upgrade, so the OK button is
    /// Btt_buy_item_Q_ok_upgrade and the panel is popup_buy_item_Q_Panel(Clone)_upgrade, the name
    /// EH_btn_BuyOK removes. OK carries the key and calls EH_btn_BuyOK on this child; cancel calls
    /// the parent's RemovePopupUI.
    /// </summary>
    void popup_buy_item_Panel(int nIndex) {
        CShopControl Control = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);

        stShopPrice sPrice = Control.GetShopEtc(nIndex);

        if (sPrice.Index == 0) {
            return;
        }

        GameObject go = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_buy_item_Q_Panel"));
        string strKind = "_upgrade";

        m_Parent.AddDynamicUI(go.transform, "Anchor", strKind);
        m_Parent.AddPopupUI("popup_buy_item_Q_Panel(Clone)" + strKind);

        m_Parent.EditButtonLinkScript("Btt_buy_item_Q_ok" + strKind, this, UIButtonMessage.Trigger.OnClick);
        m_Parent.EditButtonLinkFunction("Btt_buy_item_Q_ok" + strKind, "EH_btn_BuyOK", UIButtonMessage.Trigger.OnClick);
        m_Parent.SetUIData("Btt_buy_item_Q_ok" + strKind, nIndex, UIButtonMessage.Trigger.OnClick);

        m_Parent.EditButtonLinkScript("Btt_buy_item_Q_cancel" + strKind, m_Parent, UIButtonMessage.Trigger.OnClick);
        m_Parent.EditButtonLinkFunction("Btt_buy_item_Q_cancel" + strKind, "RemovePopupUI", UIButtonMessage.Trigger.OnClick);

        m_Parent.EditUILabelText("popup_txt_goods" + strKind, sPrice.Name);
    }

    /// <summary>
    /// Completes a gold purchase: closes the confirmation, subtracts pricegold from nGold,
    /// refreshes the main UI and saves the file. The balance was compared in EH_btn_gold before
    /// this popup opened.
    /// </summary>
    void EH_btn_BuyOK(object obj) {
        if (m_Parent.GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick) == null) {
            return;
        }
        int nIndex = (int)m_Parent.GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick);

        CShopControl Control = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
        stShopPrice sPrice = Control.GetShopEtc(nIndex);
        if (sPrice.Index == 0) {
            return;
        }
       
        m_Parent.RemovePopupUI("popup_buy_item_Q_Panel(Clone)_upgrade");

        CSingleton<CClient>.Instance.eUser.eUserInfo.nGold -= sPrice.pricegold;

        // 갱신
        CSingleton<CGlobalUI>.Instance.SetMainUI(m_Parent);
        CSingleton<CFileControl>.Instance.SaveFile(false, false);

        m_Parent.Nickname_Change(string.Empty);
    }

    /// <summary>
    /// Closes popup_buy_item_Panel, refills the rows in place without rebuilding so buttons and
    /// owned labels follow the current flags, and shows an OK popup with text 10006043 followed by
    /// the entry's name.
    /// </summary>
    public void BuyAfterProcess(stShopPrice sPrice) {
        m_Parent.RemovePopupUI("popup_buy_item_Panel(Clone)");

        StartCoroutine(InitScroll(0.0f, false));
        CLanguageControl Lang = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(Lang.GetText(10006043) + "\n\n" + sPrice.Name, 0, "RemovePopupUI", m_Parent);
    }

    #endregion

    #endregion
}
