using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CChildShopGachaUI : CChildUI
{
    public CChildShopGachaUI()
    {
    }

    void OnDestroy()
    {
        CShopControl shopControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL) as CShopControl;
        if (shopControl != null)
        {
            foreach (int key in shopControl.DicGacha.Keys)
            {
                if (shopControl.DicGacha[key].character == CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo)
                {
                    m_Parent.RemoveDynamicUI("shop_gacha_element(Clone)" + key);
                }
            }
        }
    }

    void Awake()
    {
    }

    void Start()
    {
        if (m_Parent.GetUI("demong_shop_set(Clone)") == null)
        {
            GameObject loadedObject = Instantiate(ResourceSwitcher.Load("Prefabs/demong_ui/demong_shop_set")) as GameObject;
            m_Parent.AddDynamicUI(loadedObject.transform, "Anchor", string.Empty);
        }

        m_Parent.AddPopupUI("demong_shop_set(Clone)", EChildID.shopGacha);

        CSingleton<CGlobalUI>.Instance.eShopTab = CGlobalUI.e_ShopTab.gacha;

        m_Parent.EditButtonLinkScript("Btt_close", m_Parent, UIButtonMessage.Trigger.OnClick);
        m_Parent.EditButtonLinkFunction("Btt_close", "RemovePopupUI", UIButtonMessage.Trigger.OnClick);

        m_Parent.EditButtonLinkScript("Btt_shop_main_gacha", m_Parent, UIButtonMessage.Trigger.OnClick);
        m_Parent.EditButtonLinkFunction("Btt_shop_main_gacha", "EH_btn_GoShopGacha", UIButtonMessage.Trigger.OnClick);
        m_Parent.EditButtonLinkScript("Btt_shop_main_gold", m_Parent, UIButtonMessage.Trigger.OnClick);
        m_Parent.EditButtonLinkFunction("Btt_shop_main_gold", "EH_btn_GoShopGold", UIButtonMessage.Trigger.OnClick);
        m_Parent.EditButtonLinkScript("Btt_shop_main_ring", m_Parent, UIButtonMessage.Trigger.OnClick);
        m_Parent.EditButtonLinkFunction("Btt_shop_main_ring", "EH_btn_GoShopRing", UIButtonMessage.Trigger.OnClick);

        m_Parent.EditUILabelText("txt_tag", "장비 뽑기");

        m_Parent.ActiveUI("pet_set", false);
        m_Parent.ActiveUI("Ad_back", true);
        m_Parent.ActiveUI("seleted_tab_gacha", true);
        m_Parent.ActiveUI("seleted_tab_gold", false);
        m_Parent.ActiveUI("seleted_tab_ring", false);

        StartCoroutine(InitScroll(0.0f));
    }

    public override bool Escape()
    {
        if (m_Parent.IsExistPopUIName("popup_cash_gacha_open(Clone)"))
        {
            return true;
        }
        if (m_Parent.IsExistPopUIName("popup_gacha_open(Clone)"))
        {
            return true;
        }
        if (m_Parent.IsExistPopUIName("popup_gacha_open_multi(Clone)"))
        {
            return true;
        }
        return false;
    }


    void Update()
    {
    }

    void EH_btn_GoBack()
    {
        StartCoroutine(m_Parent.LoadScene(CDefine.SCENENAME_MAIN, 0f));
    }

    IEnumerator InitScroll(float delay)
    {
        yield return new WaitForSeconds(delay);

        CShopControl shopControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL) as CShopControl;
        GameObject loadedObject = ResourceSwitcher.Load("Prefabs/UI/shop_gacha_element") as GameObject;
        GameObject cloneObject = null;

        m_Parent.SetUIGridSorted("select_shop_grid", false);

        foreach (int i in shopControl.DicGacha.Keys)
        {
            if (shopControl.DicGacha[i].character != CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo)
            {
                continue;
            }

            if (m_Parent.GetUI("shop_gacha_element(Clone)" + i) == null)
            {
                cloneObject = Instantiate(loadedObject) as GameObject;
                m_Parent.AddDynamicUI(cloneObject.transform, "select_shop_grid", i.ToString());
            }

            UpdateItemInfo(i);
        }

        StartCoroutine(m_Parent.UIDraggablePanelRestrictWithinBoundsForce("select_shop_Panel", 0.0f));

        m_Parent.SetUIGridRepositionNow("select_shop_grid", true);
    }

    void UpdateItemInfo(int shopKey)
    {
        CShopControl controlGacha = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL) as CShopControl;
        if (!controlGacha.DicGacha.ContainsKey(shopKey))
        {
            return;
        }

        stShopPrice data = controlGacha.DicGacha[shopKey];

        byte curLevel = CSingleton<CClient>.Instance.eUser.eUserInfo.GetUpgradeLevel(shopKey);
        if (curLevel + 1 > 99)
        {
            m_Parent.EditUILabelText("gacha_Lv" + shopKey.ToString(), "Lv.Max");
            Vector3 tempLocalPos = m_Parent.GetLocalPosition("gacha_Lv" + shopKey.ToString());
            m_Parent.SetLocalPosition("gacha_Lv" + shopKey.ToString(), new Vector3(26.0f, tempLocalPos.y, tempLocalPos.z));
            m_Parent.ActiveUI("Sprite_arrow" + shopKey.ToString(), false);
            m_Parent.ActiveUI("gacha_Lv_aft" + shopKey.ToString(), false);
            m_Parent.SetUIButtonEnabled("Btt_shop_gacha" + shopKey.ToString(), false);
        }
        else
        {
            m_Parent.EditUILabelText("gacha_Lv" + shopKey.ToString(), "Lv." + (curLevel + 1).ToString());
            m_Parent.ActiveUI("Sprite_arrow" + shopKey.ToString(), true);
            m_Parent.ActiveUI("gacha_Lv_aft" + shopKey.ToString(), true);
            m_Parent.EditButtonLinkScript("Btt_shop_gacha" + shopKey.ToString(), this, UIButtonMessage.Trigger.OnClick);
            m_Parent.EditButtonLinkFunction("Btt_shop_gacha" + shopKey.ToString(), "EH_btn_Gacha", UIButtonMessage.Trigger.OnClick);
            m_Parent.SetUIData("Btt_shop_gacha" + shopKey.ToString(), shopKey, UIButtonMessage.Trigger.OnClick);
            if (curLevel + 2 > 99)
            {
                m_Parent.EditUILabelText("gacha_Lv_aft" + shopKey.ToString(), "Lv.Max");
            }
            else
            {
                m_Parent.EditUILabelText("gacha_Lv_aft" + shopKey.ToString(), "Lv." + (curLevel + 2).ToString());
            }
        }

        m_Parent.ActiveUI("effect_new" + shopKey.ToString(), false);
        e_ItemPart upgradeItemPart = e_ItemPart.weapon;
        switch (data.Index % 100)
        {
            case (int)e_ItemPart.weapon:
                upgradeItemPart = e_ItemPart.weapon;
                break;
            case (int)e_ItemPart.armor:
                upgradeItemPart = e_ItemPart.armor;
                break;
            case (int)e_ItemPart.glove:
                upgradeItemPart = e_ItemPart.glove;
                break;
            case (int)e_ItemPart.shoes:
                upgradeItemPart = e_ItemPart.shoes;
                break;
            case (int)e_ItemPart.necklace:
                upgradeItemPart = e_ItemPart.necklace;
                break;
        } 
        float tGold = controlGacha.GetEquipGold(upgradeItemPart, CSingleton<CClient>.Instance.eUser.eUserInfo.GetUpgradeLevel(data.Index));

        m_Parent.EditUILabelText("cash" + shopKey.ToString(), m_Parent.InsertComma(tGold.ToString()));
        m_Parent.EditUILabelText("gacha_name" + shopKey.ToString(), data.Name);
        m_Parent.EditUISprite("item_image" + shopKey.ToString(), data.icon_filename);
        m_Parent.EditUILabelText("txt_detail" + shopKey.ToString(), data.Caption);
        m_Parent.EditUILabelText("txt_option" + shopKey.ToString(), data.optionString);
    }

    void EH_btn_Gacha(object sender)
    {
        if (m_Parent.GetUIData(((GameObject)sender).name, UIButtonMessage.Trigger.OnClick) == null)
        {
            return;
        }

        int key = (int)m_Parent.GetUIData(((GameObject)sender).name, UIButtonMessage.Trigger.OnClick);

        CShopControl shopControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL) as CShopControl;
        stShopPrice data = shopControl.GetShopGacha(key);

        if (data.Index == 0)
        {
            return;
        }

        e_ItemPart upgradeItemPart = e_ItemPart.weapon;
        switch (data.Index % 100)
        {
            case (int)e_ItemPart.weapon:
                upgradeItemPart = e_ItemPart.weapon;
                break;
            case (int)e_ItemPart.armor:
                upgradeItemPart = e_ItemPart.armor;
                break;
            case (int)e_ItemPart.glove:
                upgradeItemPart = e_ItemPart.glove;
                break;
            case (int)e_ItemPart.shoes:
                upgradeItemPart = e_ItemPart.shoes;
                break;
            case (int)e_ItemPart.necklace:
                upgradeItemPart = e_ItemPart.necklace;
                break;
        }
        int tGold = shopControl.GetEquipGold(upgradeItemPart, CSingleton<CClient>.Instance.eUser.eUserInfo.GetUpgradeLevel(data.Index));

        if (CSingleton<CClient>.Instance.eUser.eUserInfo.nGold < tGold)
        {
            m_Parent.OpenNeedGoldPopup();
            return;
        }
        popup_buy_item_Panel(key);
    } 
    private void popup_buy_item_Panel(int shopKey)
    {
        CShopControl shopControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL) as CShopControl;
        stShopPrice data = shopControl.GetShopGacha(shopKey);

        if (data.Index == 0)
        {
            return;
        }

        GameObject loadedObject = Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_buy_item_Panel")) as GameObject;
        string index = "_upgrade";

        m_Parent.AddDynamicUI(loadedObject.transform, "Anchor", index);
        m_Parent.AddPopupUI("popup_buy_item_Panel(Clone)" + index, EChildID.none);

        m_Parent.EditButtonLinkScript("Btt_shop_buy_item" + index, this, UIButtonMessage.Trigger.OnClick);
        m_Parent.EditButtonLinkFunction("Btt_shop_buy_item" + index, "EH_btn_BuyOK", UIButtonMessage.Trigger.OnClick);
        m_Parent.SetUIData("Btt_shop_buy_item" + index, shopKey, UIButtonMessage.Trigger.OnClick);

        m_Parent.EditButtonLinkScript("Btt_close" + index, this, UIButtonMessage.Trigger.OnClick);
        m_Parent.EditButtonLinkFunction("Btt_close" + index, "RemovePopupUI", UIButtonMessage.Trigger.OnClick);


        m_Parent.EditUISprite("popup_image_gold" + index, "image_cash");
        m_Parent.ActiveUI("popup_txt_USD" + index, false);
        e_ItemPart upgradeItemPart = e_ItemPart.weapon;
        switch (data.Index % 100)
        {
            case (int)e_ItemPart.weapon:
                upgradeItemPart = e_ItemPart.weapon;
                break;
            case (int)e_ItemPart.armor:
                upgradeItemPart = e_ItemPart.armor;
                break;
            case (int)e_ItemPart.glove:
                upgradeItemPart = e_ItemPart.glove;
                break;
            case (int)e_ItemPart.shoes:
                upgradeItemPart = e_ItemPart.shoes;
                break;
            case (int)e_ItemPart.necklace:
                upgradeItemPart = e_ItemPart.necklace;
                break;
        }
        float tGold = shopControl.GetEquipGold(upgradeItemPart, CSingleton<CClient>.Instance.eUser.eUserInfo.GetUpgradeLevel(data.Index));
        m_Parent.EditUILabelText("popup_txt_cost_num" + index, m_Parent.InsertComma(tGold.ToString()));     
        m_Parent.EditUISprite("popup_item" + index, data.icon_filename);
        m_Parent.EditUILabelText("popup_item_name" + index, data.Name);
        m_Parent.ActiveUI("popup_rarity_num" + index, false);
        m_Parent.EditScale("popup_item" + index, new Vector3(64.82555f, 86.14975f, 1f));
        m_Parent.EditUILabelText("popup_txt_stat01" + index, data.Caption);
        m_Parent.ActiveUI("popup_txt_stat01_num" + index, false);
        m_Parent.EditUILabelText("popup_txt_stat02" + index, data.optionString);
        m_Parent.ActiveUI("popup_txt_stat02_num" + index, false);
        m_Parent.ActiveUI("popup_txt_stat03" + index, false);
    }
    private void RemovePopupUI()
    {
        m_Parent.RemovePopupUI("popup_buy_item_Panel(Clone)" + "_upgrade");
    }
    private void EH_btn_BuyOK(object sender)
    {
        if (m_Parent.GetUIData(((GameObject)sender).name, UIButtonMessage.Trigger.OnClick) == null)
        {
            return;
        }

        int key = (int)m_Parent.GetUIData(((GameObject)sender).name, UIButtonMessage.Trigger.OnClick);

        CShopControl shopControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL) as CShopControl;
        stShopPrice data = shopControl.GetShopGacha(key);

        if (data.Index == 0)
        {
            return;
        }

        e_ItemPart upgradeItemPart = e_ItemPart.weapon;
        switch (data.Index % 100)
        {
            case (int)e_ItemPart.weapon:
                upgradeItemPart = e_ItemPart.weapon;
                break;
            case (int)e_ItemPart.armor:
                upgradeItemPart = e_ItemPart.armor;
                break;
            case (int)e_ItemPart.glove:
                upgradeItemPart = e_ItemPart.glove;
                break;
            case (int)e_ItemPart.shoes:
                upgradeItemPart = e_ItemPart.shoes;
                break;
            case (int)e_ItemPart.necklace:
                upgradeItemPart = e_ItemPart.necklace;
                break;
        }
        int tGold = shopControl.GetEquipGold(upgradeItemPart, CSingleton<CClient>.Instance.eUser.eUserInfo.GetUpgradeLevel(data.Index));

        CSingleton<CClient>.Instance.eUser.eUserInfo.SetUpgradeItem(data.Index);                               //강화
        CSingleton<CClient>.Instance.eUser.eUserInfo.nGold -= tGold;

        CSingleton<CGlobalUI>.Instance.SetMainUI(m_Parent);
        m_Parent.RemovePopupUI("popup_buy_item_Panel(Clone)");

        CSingleton<CClient>.Instance.eUser.eUserInfo.mainHero.ResetStatsPoint();

        CSingleton<CFileControl>.Instance.SaveFile();

        string SelectEffectName = m_Parent.SbString("item_set", key);

        CSingleton<CGlobalUI>.Instance.AddSelectCardEffect(m_Parent, sender, SelectEffectName);

        UpdateItemInfo(key);

        // Effect
        if (m_Parent.GetUI("Equipment_up_set(Clone)") == null)
        {
            GameObject loadedObject = Instantiate(ResourceSwitcher.Load("Prefabs/FX/Equipment_up_set")) as GameObject;
            m_Parent.AddDynamicUI(loadedObject.transform, "Anchor", string.Empty);
            m_Parent.AddPopupUI(loadedObject.name, EChildID.none);
        }

        float delayTime = m_Parent.GetTweenTime("Equipment_up_set(Clone)");

        m_Parent.StopCoroutine("DestroyEquipment_up_set");
        m_Parent.StartCoroutine("DestroyEquipment_up_set", delayTime);
        m_Parent.SetTweenerEnable("Equipment_up_set(Clone)", true);

        CLanguageControl languageController = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL) as CLanguageControl;

        m_Parent.EditUISprite("Equipment_up_image", data.icon_filename);
        switch (upgradeItemPart)
        {
            case e_ItemPart.weapon:
                m_Parent.EditUILabelText("txt_Equipment_up", m_Parent.SbString(languageController.GetText(10006031), " ", CSingleton<CClient>.Instance.eUser.eUserInfo.GetUpgradeLevel(data.Index) * data.effect1));
                m_Parent.EditUILabelText("txt_Equipment_up02", m_Parent.SbString(languageController.GetText(10006034), " ", CDefine.ToHalfAdjust(CSingleton<CClient>.Instance.eUser.eUserInfo.GetUpgradeLevel(data.Index) * data.effect2, 2), "%"));
                break;
            case e_ItemPart.armor:
                m_Parent.EditUILabelText("txt_Equipment_up", m_Parent.SbString(languageController.GetText(10006032), " ", CSingleton<CClient>.Instance.eUser.eUserInfo.GetUpgradeLevel(data.Index) * data.effect1));
                m_Parent.EditUILabelText("txt_Equipment_up02", m_Parent.SbString(languageController.GetText(10006035), " ", CDefine.ToHalfAdjust(CSingleton<CClient>.Instance.eUser.eUserInfo.GetUpgradeLevel(data.Index) * data.effect2, 1)));
                break;
            case e_ItemPart.glove:
                m_Parent.EditUILabelText("txt_Equipment_up", m_Parent.SbString(languageController.GetText(10006032), " ", CSingleton<CClient>.Instance.eUser.eUserInfo.GetUpgradeLevel(data.Index) * data.effect1));
                m_Parent.EditUILabelText("txt_Equipment_up02", m_Parent.SbString(languageController.GetText(10006036), " ", CDefine.ToHalfAdjust(CSingleton<CClient>.Instance.eUser.eUserInfo.GetUpgradeLevel(data.Index) * data.effect2 * 100.0f, 1), "%"));
                break;
            case e_ItemPart.shoes:
                m_Parent.EditUILabelText("txt_Equipment_up", m_Parent.SbString(languageController.GetText(10006032), " ", CSingleton<CClient>.Instance.eUser.eUserInfo.GetUpgradeLevel(data.Index) * data.effect1));
                m_Parent.EditUILabelText("txt_Equipment_up02", m_Parent.SbString(languageController.GetText(10006037), " ", CDefine.ToHalfAdjust(CSingleton<CClient>.Instance.eUser.eUserInfo.GetUpgradeLevel(data.Index) * data.effect2 * 100.0f, 1), "%"));
                break;
            case e_ItemPart.necklace:
                m_Parent.EditUILabelText("txt_Equipment_up", m_Parent.SbString(languageController.GetText(10006033), " ", CSingleton<CClient>.Instance.eUser.eUserInfo.GetUpgradeLevel(data.Index) * data.effect1));
                m_Parent.EditUILabelText("txt_Equipment_up02", m_Parent.SbString(languageController.GetText(10006038), " ", CDefine.ToHalfAdjust(CSingleton<CClient>.Instance.eUser.eUserInfo.GetUpgradeLevel(data.Index) * data.effect2 * 100.0f, 1), "%"));
                break;
        }

        byte itemLevel = CSingleton<CClient>.Instance.eUser.eUserInfo.GetUpgradeLevel(data.Index);
        //IGAWorks
#if (UNITY_IOS || UNITY_ANDROID) && !UNITY_EDITOR

		string itemStr = "item_upgrade_";

			IgaworksUnityPluginAOS.Adbrix.firstTimeExperience(itemStr + upgradeItemPart.ToString());
			IgaworksUnityPluginAOS.Adbrix.retention(itemStr + upgradeItemPart.ToString(), itemLevel.ToString());
			CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixFirstTimeExperience(itemStr + upgradeItemPart.ToString());
			CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixRetentionWithParam(itemStr + upgradeItemPart.ToString(), itemLevel.ToString());

			#endif
        if (Social.localUser.authenticated)
        {
            CAchieveControl achieveControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_ACHIEVE_CONTROL) as CAchieveControl;

            string achieveID = achieveControl.GetAchieveID(achieveControl.ItemPartToAchieveType(upgradeItemPart), (byte)CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo, (byte)(itemLevel + 1));

            if (!string.IsNullOrEmpty(achieveID))
            {
                CSingleton<CClient>.Instance.eUser.eUserInfo.bOnAlarmGoogle = true;
                CSingleton<CClient>.Instance.eUser.eUserInfo.bOnAlarmAchieve = true;
                Social.ReportProgress(achieveID, 100.0, (success) =>
                {
                    return;
                });
            }
        }
    }
}
