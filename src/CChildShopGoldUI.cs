/*
 * Builds and drives the gold tab of the shop popup, with one buy entry per key in the shop
 * control's DicGold. Start makes sure the shared shop frame exists, links the tab and close
 * buttons to handlers on the parent UI, marks the gold tab as selected, then starts InitScroll.
 * InitScroll rebuilds one element per gold key, fills in its labels, badge and price, and points
 * its buy button at EH_btn_Buy with the key attached. EH_btn_Buy reads that key back, looks up the
 * entry and starts a purchase through BillingManager. BuyAfterProcess is the public step for a
 * finished purchase: it resets the UI and shows a confirmation popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CChildShopGoldUI : CChildUI
{
	public CChildShopGoldUI()
	{
	}

	private void OnDestroy()
	{
		// Element names are the prefix plus the DicGold key, so removing one name per key clears
		// every element InitScroll made. Nothing is removed if the shop control lookup returns
		// null.
		CShopControl control = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
		if (control != null)
		{
			foreach (int num in control.DicGold.Keys)
			{
				this.m_Parent.RemoveDynamicUI(this.m_Parent.SbString(new object[]
				{
					"shop_gold_element(Clone)",
					num
				}));
			}
		}
	}

	private void Awake()
	{
	}

	private void Start()
	{
		// The shop frame is shared by the shop tabs, so it is created only when no clone of it
		// exists yet.
		if (this.m_Parent.GetUI("demong_shop_set(Clone)") == null)
		{
			GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/demong_ui/demong_shop_set"));
			this.m_Parent.AddDynamicUI(gameObject.transform, "Anchor", string.Empty);
		}
		this.m_Parent.AddPopupUI("demong_shop_set(Clone)", CChildUI.EChildID.shopGold);
		CSingleton<CGlobalUI>.Instance.eShopTab = CGlobalUI.e_ShopTab.gold;
		this.m_Parent.EditButtonLinkScript("Btt_close", this.m_Parent, UIButtonMessage.Trigger.OnClick);
		this.m_Parent.EditButtonLinkFunction("Btt_close", "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
		this.m_Parent.EditButtonLinkScript("Btt_shop_main_gacha", this.m_Parent, UIButtonMessage.Trigger.OnClick);
		this.m_Parent.EditButtonLinkFunction("Btt_shop_main_gacha", "EH_btn_GoShopGacha", UIButtonMessage.Trigger.OnClick);
		this.m_Parent.EditButtonLinkScript("Btt_shop_main_gold", this.m_Parent, UIButtonMessage.Trigger.OnClick);
		this.m_Parent.EditButtonLinkFunction("Btt_shop_main_gold", "EH_btn_GoShopGold", UIButtonMessage.Trigger.OnClick);
		this.m_Parent.EditButtonLinkScript("Btt_shop_main_ring", this.m_Parent, UIButtonMessage.Trigger.OnClick);
		this.m_Parent.EditButtonLinkFunction("Btt_shop_main_ring", "EH_btn_GoShopRing", UIButtonMessage.Trigger.OnClick);
		// The tab caption is set to a fixed string.
		this.m_Parent.EditUILabelText("txt_tag", "골드 구매");
		// Only the gold tab marker is switched on; the gacha and ring markers are switched off.
		this.m_Parent.ActiveUI("pet_set", false, true);
		this.m_Parent.ActiveUI("Ad_back", true, true);
		this.m_Parent.ActiveUI("seleted_tab_gacha", false, true);
		this.m_Parent.ActiveUI("seleted_tab_gold", true, true);
		this.m_Parent.ActiveUI("seleted_tab_ring", false, true);
		// A zero delay still makes the coroutine yield once before it builds the list.
		base.StartCoroutine(this.InitScroll(0f));
	}

	/// <summary>
	/// Returning false leaves the escape key unhandled by this child.
	/// </summary>
	public override bool Escape()
	{
		return false;
	}

	private void Update()
	{
	}

	private IEnumerator InitScroll(float time)
	{
		yield return new WaitForSeconds(time);
		CShopControl shopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
		GameObject objPrefab = (GameObject)ResourceSwitcher.Load("Prefabs/UI/shop_gold_element");
		GameObject temp = null;
		// Elements with the same key suffix as a new one are removed first, so each rebuild starts
		// from an empty grid.
		this.m_Parent.SetUIGridSorted("select_shop_grid", true);
		foreach (int key in shopControl.DicGold.Keys)
		{
			this.m_Parent.RemoveDynamicUI(this.m_Parent.SbString(new object[]
			{
				"shop_gold_element(Clone)",
				key
			}));
		}
		foreach (int key2 in shopControl.DicGold.Keys)
		{
			stShopPrice stShopPrice = shopControl.DicGold[key2];
			if (this.m_Parent.GetUI(this.m_Parent.SbString(new object[]
			{
				"shop_gold_element(Clone)",
				key2
			})) == null)
			{
				temp = (GameObject)UnityEngine.Object.Instantiate(objPrefab);
				// The key is passed as the name suffix, which is why later lookups use the label
				// name plus the key.
				this.m_Parent.AddDynamicUI(temp.transform, "select_shop_grid", key2.ToString());
			}
			// A bonus of 0 clears the label. A bonus of 5000 gives "+" and the InsertComma result,
			// then a second line of fixed text.
			if (stShopPrice.bonus == 0)
			{
				this.m_Parent.EditUILabelText(this.m_Parent.SbString(new object[]
				{
					"bonus",
					key2
				}), string.Empty);
			}
			else
			{
				this.m_Parent.EditUILabelText(this.m_Parent.SbString(new object[]
				{
					"bonus",
					key2
				}), this.m_Parent.SbString(new object[]
				{
					"+",
					this.m_Parent.InsertComma(stShopPrice.bonus.ToString()),
					"\n보너스 추가"
				}));
			}
			this.m_Parent.EditButtonLinkScript(this.m_Parent.SbString(new object[]
			{
				"Btt_shop_cash",
				key2
			}), this, UIButtonMessage.Trigger.OnClick);
			this.m_Parent.EditButtonLinkFunction(this.m_Parent.SbString(new object[]
			{
				"Btt_shop_cash",
				key2
			}), "EH_btn_Buy", UIButtonMessage.Trigger.OnClick);
			// The key stored on the button is the only link EH_btn_Buy has back to this DicGold
			// entry.
			this.m_Parent.SetUIData(this.m_Parent.SbString(new object[]
			{
				"Btt_shop_cash",
				key2
			}), key2, UIButtonMessage.Trigger.OnClick);
			this.m_Parent.EditUILabelText(this.m_Parent.SbString(new object[]
			{
				"num",
				key2
			}), stShopPrice.Name);
			this.m_Parent.EditUILabelText(this.m_Parent.SbString(new object[]
			{
				"present",
				key2
			}), this.m_Parent.SbString(new object[]
			{
				"명예 포인트\n+ ",
				stShopPrice.presentpoint
			}));
			// For none, the badge is hidden. For sale, popular and newitem it is shown with its
			// own sprite. Any other event type leaves the badge unchanged.
			switch (stShopPrice.eventType)
			{
			case e_EventType.none:
				this.m_Parent.ActiveUI(this.m_Parent.SbString(new object[]
				{
					"effect_new",
					key2
				}), false, true);
				break;
			case e_EventType.sale:
				this.m_Parent.ActiveUI(this.m_Parent.SbString(new object[]
				{
					"effect_new",
					key2
				}), true, true);
				this.m_Parent.EditUISprite(this.m_Parent.SbString(new object[]
				{
					"effect_new",
					key2
				}), "mark_sale");
				break;
			case e_EventType.popular:
				this.m_Parent.ActiveUI(this.m_Parent.SbString(new object[]
				{
					"effect_new",
					key2
				}), true, true);
				this.m_Parent.EditUISprite(this.m_Parent.SbString(new object[]
				{
					"effect_new",
					key2
				}), "mark_hot");
				break;
			case e_EventType.newitem:
				this.m_Parent.ActiveUI(this.m_Parent.SbString(new object[]
				{
					"effect_new",
					key2
				}), true, true);
				this.m_Parent.EditUISprite(this.m_Parent.SbString(new object[]
				{
					"effect_new",
					key2
				}), "mark_new");
				break;
			}
			int num = 0;
			int num2 = stShopPrice.pricemoney;
			int num3 = stShopPrice.pricecash;
			int num4 = stShopPrice.pricepoint;
			// On a sale only the cash and point prices switch to their sale values; the money
			// price stays as it is.
			if (stShopPrice.eventType == e_EventType.sale)
			{
				num2 = stShopPrice.pricemoney;
				num3 = stShopPrice.salepricecash;
				num4 = stShopPrice.salepricepoint;
			}
			// The first positive price wins, in the order money, cash, then point. For example, a
			// sale with pricemoney 0, pricecash 100 and salepricecash 80 gives num 80 with the
			// cash sprite.
			if (num2 > 0)
			{
				num = num2;
				this.m_Parent.EditUISprite(this.m_Parent.SbString(new object[]
				{
					"Sprite",
					key2
				}), "image_won");
				this.m_Parent.ActiveUI(this.m_Parent.SbString(new object[]
				{
					"USD",
					key2
				}), false, true);
			}
			else if (num3 > 0)
			{
				num = num3;
				this.m_Parent.EditUISprite(this.m_Parent.SbString(new object[]
				{
					"Sprite",
					key2
				}), "image_cash");
				this.m_Parent.ActiveUI(this.m_Parent.SbString(new object[]
				{
					"USD",
					key2
				}), false, true);
			}
			else if (num4 > 0)
			{
				num = num4;
				this.m_Parent.EditUISprite(this.m_Parent.SbString(new object[]
				{
					"Sprite",
					key2
				}), "AP");
				this.m_Parent.ActiveUI(this.m_Parent.SbString(new object[]
				{
					"USD",
					key2
				}), false, true);
			}
			else
			{
				// When no price is positive, priceAndroid is used, the currency sprite is hidden
				// and the USD label is shown.
				num = stShopPrice.priceAndroid;
				this.m_Parent.ActiveUI(this.m_Parent.SbString(new object[]
				{
					"Sprite",
					key2
				}), false, true);
				this.m_Parent.ActiveUI(this.m_Parent.SbString(new object[]
				{
					"USD",
					key2
				}), true, true);
			}
			// A non-empty icon_file replaces the price text: the USD label shows consume_event and
			// the cash label shows icon_file, so num is not displayed.
			if (!string.IsNullOrEmpty(stShopPrice.icon_file))
			{
				this.m_Parent.EditUILabelText(this.m_Parent.SbString(new object[]
				{
					"USD",
					key2
				}), stShopPrice.consume_event);
				this.m_Parent.EditUILabelText(this.m_Parent.SbString(new object[]
				{
					"cash",
					key2
				}), stShopPrice.icon_file);
			}
			else if (stShopPrice.eventType == e_EventType.sale)
			{
				this.m_Parent.EditUILabelText(this.m_Parent.SbString(new object[]
				{
					"USD",
					key2
				}), "KRW");
				this.m_Parent.EditUILabelText(this.m_Parent.SbString(new object[]
				{
					"cash",
					key2
				}), this.m_Parent.InsertComma(num.ToString()));
				// Sale prices show the plain number in green; the branch below adds the won sign
				// instead.
				this.m_Parent.SetColor(this.m_Parent.SbString(new object[]
				{
					"cash",
					key2
				}), new Color(0f, 1f, 0.42352942f, 1f), false);
			}
			else
			{
				this.m_Parent.EditUILabelText(this.m_Parent.SbString(new object[]
				{
					"USD",
					key2
				}), "KRW");
				this.m_Parent.EditUILabelText(this.m_Parent.SbString(new object[]
				{
					"cash",
					key2
				}), this.m_Parent.SbString(new object[]
				{
					"￦",
					this.m_Parent.InsertComma(num.ToString())
				}));
			}
		}
		// The panel is pulled back inside its bounds and the grid is repositioned after all
		// elements are added, so new entries are placed at once.
		this.m_Parent.StartCoroutine(this.m_Parent.UIDraggablePanelRestrictWithinBoundsForce("select_shop_Panel", 0f));
		this.m_Parent.SetUIGridRepositionNow("select_shop_grid", true);
		yield break;
	}

	private void EH_btn_Buy(object obj)
	{
		// The data is looked up by the clicked object's name. A button with no stored key is
		// ignored.
		if (this.m_Parent.GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick) == null)
		{
			return;
		}
		int num = (int)this.m_Parent.GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick);
		CShopControl cshopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
		stShopPrice item = cshopControl.GetShopGold(num);
		// An Index of 0 means no matching gold entry, so no purchase is started.
		if (item.Index == 0)
		{
			return;
		}
		CDefine.DebugLog("sShopPrice.iIndex : " + item.Index);
		CDefine.DebugLog("sShopPrice.codeAndroid : " + item.codeAndroid);
		// Each click passes a new Guid along with the entry's index and Android code.
		BillingManager.Instance.Purchase(item.Index, item.codeAndroid, Guid.NewGuid());
		CSingleton<CGlobalUI>.Instance.AddSelectCardEffect(this.m_Parent, obj, null);
	}

	public void BuyAfterProcess(stShopPrice param_ShopPrice)
	{
		// The Android product code and the iOS product code are each passed to a separate plugin
		// call.
		IgaworksUnityPluginAOS.Adbrix.buy(param_ShopPrice.codeAndroid);
		CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixBuy(param_ShopPrice.codeiOS);
		CSingleton<CGlobalUI>.Instance.SetMainUI(this.m_Parent);
		this.m_Parent.RemovePopupUI("popup_buy_item_Panel(Clone)");
		CLanguageControl cLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		// The OK popup shows localized text 10006043, a blank line, then the item name. Its OK
		// button calls RemovePopupUI on the parent.
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(this.m_Parent.SbString(new object[]
		{
			cLanguageControl.GetText(10006043),
			"\n\n",
			param_ShopPrice.Name
		}), 0, "RemovePopupUI", this.m_Parent);
	}
}
