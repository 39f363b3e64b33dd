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
        CShopControl shopControl = CSingleton<CClient>.dzu.Control(CControl.EControlID.CI_SHOP_CONTROL) as CShopControl;
        if (shopControl != null)
        {
            foreach (int key in shopControl.dtk.Keys)
            {
                if (shopControl.dtk[key].ࢦ == CSingleton<CClient>.dzu.dsv.bap.bbi)
                {
                    ࡔ.RemoveDynamicUI("shop_gacha_element(Clone)" + key);
                }
            }
        }
    }

    void Awake()
    {
    }

    void Start()
    {
        if (ࡔ.GetUI("demong_shop_set(Clone)") == null)
        {
            GameObject loadedObject = Instantiate(ResourceSwitcher.Load("Prefabs/demong_ui/demong_shop_set")) as GameObject;
            ࡔ.AddDynamicUI(loadedObject.transform, "Anchor", string.Empty);
        }

        ࡔ.AddPopupUI("demong_shop_set(Clone)", EChildID.shopGacha);

        CSingleton<CGlobalUI>.dzu.ࡍ = CGlobalUI.e_ShopTab.gacha;

        ࡔ.EditButtonLinkScript("Btt_close", ࡔ, UIButtonMessage.Trigger.OnClick);
        ࡔ.EditButtonLinkFunction("Btt_close", "RemovePopupUI", UIButtonMessage.Trigger.OnClick);

        ࡔ.EditButtonLinkScript("Btt_shop_main_gacha", ࡔ, UIButtonMessage.Trigger.OnClick);
        ࡔ.EditButtonLinkFunction("Btt_shop_main_gacha", "EH_btn_GoShopGacha", UIButtonMessage.Trigger.OnClick);
        ࡔ.EditButtonLinkScript("Btt_shop_main_gold", ࡔ, UIButtonMessage.Trigger.OnClick);
        ࡔ.EditButtonLinkFunction("Btt_shop_main_gold", "EH_btn_GoShopGold", UIButtonMessage.Trigger.OnClick);
        ࡔ.EditButtonLinkScript("Btt_shop_main_ring", ࡔ, UIButtonMessage.Trigger.OnClick);
        ࡔ.EditButtonLinkFunction("Btt_shop_main_ring", "EH_btn_GoShopRing", UIButtonMessage.Trigger.OnClick);

        ࡔ.EditUILabelText("txt_tag", "장비 뽑기");

        ࡔ.ActiveUI("pet_set", false);
        ࡔ.ActiveUI("Ad_back", true);
        ࡔ.ActiveUI("seleted_tab_gacha", true);
        ࡔ.ActiveUI("seleted_tab_gold", false);
        ࡔ.ActiveUI("seleted_tab_ring", false);

        StartCoroutine(InitScroll(0.0f));
    }

    public override bool Escape()
    {
        if (ࡔ.IsExistPopUIName("popup_cash_gacha_open(Clone)"))
        {
            return true;
        }
        if (ࡔ.IsExistPopUIName("popup_gacha_open(Clone)"))
        {
            return true;
        }
        if (ࡔ.IsExistPopUIName("popup_gacha_open_multi(Clone)"))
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
        StartCoroutine(ࡔ.LoadScene(CDefine.ࡾ, 0f));
    }

    IEnumerator InitScroll(float delay)
    {
        yield return new WaitForSeconds(delay);

        CShopControl shopControl = CSingleton<CClient>.dzu.Control(CControl.EControlID.CI_SHOP_CONTROL) as CShopControl;
        GameObject loadedObject = ResourceSwitcher.Load("Prefabs/UI/shop_gacha_element") as GameObject;
        GameObject cloneObject = null;

        ࡔ.SetUIGridSorted("select_shop_grid", false);

        foreach (int i in shopControl.dtk.Keys)
        {
            if (shopControl.dtk[i].ࢦ != CSingleton<CClient>.dzu.dsv.bap.bbi)
            {
                continue;
            }

            if (ࡔ.GetUI("shop_gacha_element(Clone)" + i) == null)
            {
                cloneObject = Instantiate(loadedObject) as GameObject;
                ࡔ.AddDynamicUI(cloneObject.transform, "select_shop_grid", i.ToString());
            }

            UpdateItemInfo(i);
        }

        StartCoroutine(ࡔ.UIDraggablePanelRestrictWithinBoundsForce("select_shop_Panel", 0.0f));

        ࡔ.SetUIGridRepositionNow("select_shop_grid", true);
    }

    void UpdateItemInfo(int shopKey)
    {
        CShopControl controlGacha = CSingleton<CClient>.dzu.Control(CControl.EControlID.CI_SHOP_CONTROL) as CShopControl;
        if (!controlGacha.dtk.ContainsKey(shopKey))
        {
            return;
        }

        stShopPrice data = controlGacha.dtk[shopKey];

        byte curLevel = CSingleton<CClient>.dzu.dsv.bap.GetUpgradeLevel(shopKey);
        if (curLevel + 1 > 99)
        {
            ࡔ.EditUILabelText("gacha_Lv" + shopKey.ToString(), "Lv.Max");
            Vector3 tempLocalPos = ࡔ.GetLocalPosition("gacha_Lv" + shopKey.ToString());
            ࡔ.SetLocalPosition("gacha_Lv" + shopKey.ToString(), new Vector3(26.0f, tempLocalPos.y, tempLocalPos.z));
            ࡔ.ActiveUI("Sprite_arrow" + shopKey.ToString(), false);
            ࡔ.ActiveUI("gacha_Lv_aft" + shopKey.ToString(), false);
            ࡔ.SetUIButtonEnabled("Btt_shop_gacha" + shopKey.ToString(), false);
        }
        else
        {
            ࡔ.EditUILabelText("gacha_Lv" + shopKey.ToString(), "Lv." + (curLevel + 1).ToString());
            ࡔ.ActiveUI("Sprite_arrow" + shopKey.ToString(), true);
            ࡔ.ActiveUI("gacha_Lv_aft" + shopKey.ToString(), true);
            ࡔ.EditButtonLinkScript("Btt_shop_gacha" + shopKey.ToString(), this, UIButtonMessage.Trigger.OnClick);
            ࡔ.EditButtonLinkFunction("Btt_shop_gacha" + shopKey.ToString(), "EH_btn_Gacha", UIButtonMessage.Trigger.OnClick);
            ࡔ.SetUIData("Btt_shop_gacha" + shopKey.ToString(), shopKey, UIButtonMessage.Trigger.OnClick);
            if (curLevel + 2 > 99)
            {
                ࡔ.EditUILabelText("gacha_Lv_aft" + shopKey.ToString(), "Lv.Max");
            }
            else
            {
                ࡔ.EditUILabelText("gacha_Lv_aft" + shopKey.ToString(), "Lv." + (curLevel + 2).ToString());
            }
        }

        ࡔ.ActiveUI("effect_new" + shopKey.ToString(), false);
        e_ItemPart upgradeItemPart = e_ItemPart.weapon;
        switch (data.avb % 100)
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
        float tGold = controlGacha.GetEquipGold(upgradeItemPart, CSingleton<CClient>.dzu.dsv.bap.GetUpgradeLevel(data.avb));

        ࡔ.EditUILabelText("cash" + shopKey.ToString(), ࡔ.InsertComma(tGold.ToString()));
        ࡔ.EditUILabelText("gacha_name" + shopKey.ToString(), data.ࡶ);
        ࡔ.EditUISprite("item_image" + shopKey.ToString(), data.ࡦ);
        ࡔ.EditUILabelText("txt_detail" + shopKey.ToString(), data.avi);
        ࡔ.EditUILabelText("txt_option" + shopKey.ToString(), data.avj);
    }

    void EH_btn_Gacha(object sender)
    {
        if (ࡔ.GetUIData(((GameObject)sender).name, UIButtonMessage.Trigger.OnClick) == null)
        {
            return;
        }

        int key = (int)ࡔ.GetUIData(((GameObject)sender).name, UIButtonMessage.Trigger.OnClick);

        CShopControl shopControl = CSingleton<CClient>.dzu.Control(CControl.EControlID.CI_SHOP_CONTROL) as CShopControl;
        stShopPrice data = shopControl.GetShopGacha(key);

        if (data.avb == 0)
        {
            return;
        }

        e_ItemPart upgradeItemPart = e_ItemPart.weapon;
        switch (data.avb % 100)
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
        int tGold = shopControl.GetEquipGold(upgradeItemPart, CSingleton<CClient>.dzu.dsv.bap.GetUpgradeLevel(data.avb));

        if (CSingleton<CClient>.dzu.dsv.bap.dux < tGold)
        {
            ࡔ.OpenNeedGoldPopup();
            return;
        }
        popup_buy_item_Panel(key);
    } 
    private void popup_buy_item_Panel(int shopKey)
    {
        CShopControl shopControl = CSingleton<CClient>.dzu.Control(CControl.EControlID.CI_SHOP_CONTROL) as CShopControl;
        stShopPrice data = shopControl.GetShopGacha(shopKey);

        if (data.avb == 0)
        {
            return;
        }

        GameObject loadedObject = Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_buy_item_Panel")) as GameObject;
        string index = "_upgrade";

        ࡔ.AddDynamicUI(loadedObject.transform, "Anchor", index);
        ࡔ.AddPopupUI("popup_buy_item_Panel(Clone)" + index, EChildID.none);

        ࡔ.EditButtonLinkScript("Btt_shop_buy_item" + index, this, UIButtonMessage.Trigger.OnClick);
        ࡔ.EditButtonLinkFunction("Btt_shop_buy_item" + index, "EH_btn_BuyOK", UIButtonMessage.Trigger.OnClick);
        ࡔ.SetUIData("Btt_shop_buy_item" + index, shopKey, UIButtonMessage.Trigger.OnClick);

        ࡔ.EditButtonLinkScript("Btt_close" + index, this, UIButtonMessage.Trigger.OnClick);
        ࡔ.EditButtonLinkFunction("Btt_close" + index, "RemovePopupUI", UIButtonMessage.Trigger.OnClick);


        ࡔ.EditUISprite("popup_image_gold" + index, "image_cash");
        ࡔ.ActiveUI("popup_txt_USD" + index, false);
        e_ItemPart upgradeItemPart = e_ItemPart.weapon;
        switch (data.avb % 100)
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
        float tGold = shopControl.GetEquipGold(upgradeItemPart, CSingleton<CClient>.dzu.dsv.bap.GetUpgradeLevel(data.avb));
        ࡔ.EditUILabelText("popup_txt_cost_num" + index, ࡔ.InsertComma(tGold.ToString()));     
        ࡔ.EditUISprite("popup_item" + index, data.ࡦ);
        ࡔ.EditUILabelText("popup_item_name" + index, data.ࡶ);
        ࡔ.ActiveUI("popup_rarity_num" + index, false);
        ࡔ.EditScale("popup_item" + index, new Vector3(64.82555f, 86.14975f, 1f));
        ࡔ.EditUILabelText("popup_txt_stat01" + index, data.avi);
        ࡔ.ActiveUI("popup_txt_stat01_num" + index, false);
        ࡔ.EditUILabelText("popup_txt_stat02" + index, data.avj);
        ࡔ.ActiveUI("popup_txt_stat02_num" + index, false);
        ࡔ.ActiveUI("popup_txt_stat03" + index, false);
    }
    private void RemovePopupUI()
    {
        ࡔ.RemovePopupUI("popup_buy_item_Panel(Clone)" + "_upgrade");
    }
    private void EH_btn_BuyOK(object sender)
    {
        if (ࡔ.GetUIData(((GameObject)sender).name, UIButtonMessage.Trigger.OnClick) == null)
        {
            return;
        }

        int key = (int)ࡔ.GetUIData(((GameObject)sender).name, UIButtonMessage.Trigger.OnClick);

        CShopControl shopControl = CSingleton<CClient>.dzu.Control(CControl.EControlID.CI_SHOP_CONTROL) as CShopControl;
        stShopPrice data = shopControl.GetShopGacha(key);

        if (data.avb == 0)
        {
            return;
        }

        e_ItemPart upgradeItemPart = e_ItemPart.weapon;
        switch (data.avb % 100)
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
        int tGold = shopControl.GetEquipGold(upgradeItemPart, CSingleton<CClient>.dzu.dsv.bap.GetUpgradeLevel(data.avb));

        CSingleton<CClient>.dzu.dsv.bap.SetUpgradeItem(data.avb);                               //강화
        CSingleton<CClient>.dzu.dsv.bap.dux -= tGold;

        CSingleton<CGlobalUI>.dzu.SetMainUI(ࡔ);
        ࡔ.RemovePopupUI("popup_buy_item_Panel(Clone)");

        CSingleton<CClient>.dzu.dsv.bap.bbh.ResetStatsPoint();

        CSingleton<CFileControl>.dzu.SaveFile();

        string SelectEffectName = ࡔ.SbString("item_set", key);

        CSingleton<CGlobalUI>.dzu.AddSelectCardEffect(ࡔ, sender, SelectEffectName);

        UpdateItemInfo(key);

        // Effect
        if (ࡔ.GetUI("Equipment_up_set(Clone)") == null)
        {
            GameObject loadedObject = Instantiate(ResourceSwitcher.Load("Prefabs/FX/Equipment_up_set")) as GameObject;
            ࡔ.AddDynamicUI(loadedObject.transform, "Anchor", string.Empty);
            ࡔ.AddPopupUI(loadedObject.name, EChildID.none);
        }

        float delayTime = ࡔ.GetTweenTime("Equipment_up_set(Clone)");

        ࡔ.StopCoroutine("DestroyEquipment_up_set");
        ࡔ.StartCoroutine("DestroyEquipment_up_set", delayTime);
        ࡔ.SetTweenerEnable("Equipment_up_set(Clone)", true);

        CLanguageControl languageController = CSingleton<CClient>.dzu.Control(CControl.EControlID.CI_LANG_CONTROL) as CLanguageControl;

        ࡔ.EditUISprite("Equipment_up_image", data.ࡦ);
        switch (upgradeItemPart)
        {
            case e_ItemPart.weapon:
                ࡔ.EditUILabelText("txt_Equipment_up", ࡔ.SbString(languageController.GetText(10006031), " ", CSingleton<CClient>.dzu.dsv.bap.GetUpgradeLevel(data.avb) * data.ࠅ));
                ࡔ.EditUILabelText("txt_Equipment_up02", ࡔ.SbString(languageController.GetText(10006034), " ", CDefine.ToHalfAdjust(CSingleton<CClient>.dzu.dsv.bap.GetUpgradeLevel(data.avb) * data.dtx, 2), "%"));
                break;
            case e_ItemPart.armor:
                ࡔ.EditUILabelText("txt_Equipment_up", ࡔ.SbString(languageController.GetText(10006032), " ", CSingleton<CClient>.dzu.dsv.bap.GetUpgradeLevel(data.avb) * data.ࠅ));
                ࡔ.EditUILabelText("txt_Equipment_up02", ࡔ.SbString(languageController.GetText(10006035), " ", CDefine.ToHalfAdjust(CSingleton<CClient>.dzu.dsv.bap.GetUpgradeLevel(data.avb) * data.dtx, 1)));
                break;
            case e_ItemPart.glove:
                ࡔ.EditUILabelText("txt_Equipment_up", ࡔ.SbString(languageController.GetText(10006032), " ", CSingleton<CClient>.dzu.dsv.bap.GetUpgradeLevel(data.avb) * data.ࠅ));
                ࡔ.EditUILabelText("txt_Equipment_up02", ࡔ.SbString(languageController.GetText(10006036), " ", CDefine.ToHalfAdjust(CSingleton<CClient>.dzu.dsv.bap.GetUpgradeLevel(data.avb) * data.dtx * 100.0f, 1), "%"));
                break;
            case e_ItemPart.shoes:
                ࡔ.EditUILabelText("txt_Equipment_up", ࡔ.SbString(languageController.GetText(10006032), " ", CSingleton<CClient>.dzu.dsv.bap.GetUpgradeLevel(data.avb) * data.ࠅ));
                ࡔ.EditUILabelText("txt_Equipment_up02", ࡔ.SbString(languageController.GetText(10006037), " ", CDefine.ToHalfAdjust(CSingleton<CClient>.dzu.dsv.bap.GetUpgradeLevel(data.avb) * data.dtx * 100.0f, 1), "%"));
                break;
            case e_ItemPart.necklace:
                ࡔ.EditUILabelText("txt_Equipment_up", ࡔ.SbString(languageController.GetText(10006033), " ", CSingleton<CClient>.dzu.dsv.bap.GetUpgradeLevel(data.avb) * data.ࠅ));
                ࡔ.EditUILabelText("txt_Equipment_up02", ࡔ.SbString(languageController.GetText(10006038), " ", CDefine.ToHalfAdjust(CSingleton<CClient>.dzu.dsv.bap.GetUpgradeLevel(data.avb) * data.dtx * 100.0f, 1), "%"));
                break;
        }

        byte itemLevel = CSingleton<CClient>.dzu.dsv.bap.GetUpgradeLevel(data.avb);
        //IGAWorks
#if (UNITY_IOS || UNITY_ANDROID) && !UNITY_EDITOR

		string itemStr = "item_upgrade_";

			IgaworksUnityPluginAOS.Adbrix.firstTimeExperience(itemStr + upgradeItemPart.ToString());
			IgaworksUnityPluginAOS.Adbrix.retention(itemStr + upgradeItemPart.ToString(), itemLevel.ToString());
			CSingletonMono<IgaworksADPluginIOS>.dzv.AdbrixFirstTimeExperience(itemStr + upgradeItemPart.ToString());
			CSingletonMono<IgaworksADPluginIOS>.dzv.AdbrixRetentionWithParam(itemStr + upgradeItemPart.ToString(), itemLevel.ToString());

			#endif
        if (Social.localUser.authenticated)
        {
            CAchieveControl achieveControl = CSingleton<CClient>.dzu.Control(CControl.EControlID.CI_ACHIEVE_CONTROL) as CAchieveControl;

            string achieveID = achieveControl.GetAchieveID(achieveControl.ItemPartToAchieveType(upgradeItemPart), (byte)CSingleton<CClient>.dzu.dsv.bap.bbi, (byte)(itemLevel + 1));

            if (!string.IsNullOrEmpty(achieveID))
            {
                CSingleton<CClient>.dzu.dsv.bap.ࠈ = true;
                CSingleton<CClient>.dzu.dsv.bap.ࢵ = true;
                Social.ReportProgress(achieveID, 100.0, (success) =>
                {
                    return;
                });
            }
        }
    }
}
