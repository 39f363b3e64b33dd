/*
 * Spawns and tracks drop items and applies potions to the user's unit. SetDropItem rolls a drop
 * for a killed monster. For a pit it spawns a monster; otherwise CreateDropItem builds the item.
 * CreateDropItem takes a visual from the visual manager, parents it under the ModelPlayer object
 * found by Init and adds its CItem to m_lstItem. UsePotion looks up a potion by ID and applies it
 * at once or through a timed trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CItemManager : CManager
{
	/// <summary>
	/// Holds the items made by CreateDropItem; only ClearItem empties it, and ClearDropItem leaves
	/// its entries in place.
	/// </summary>
	private List<CItem> m_lstItem;

	private GameObject m_goRoot;

	public CItemManager(CManager.EManagerID element, float period) : base(element, period)
	{
		this.m_lstItem = new List<CItem>();
	}

	/// <summary>
	/// The list is set to null afterwards, so nothing that touches it may run after OnDestroy.
	/// </summary>
	public override void OnDestroy()
	{
		this.ClearItem();
		this.m_lstItem = null;
	}

	private void ClearItem()
	{
		for (int i = 0; i < this.m_lstItem.Count; i++)
		{
			this.m_lstItem[i].OnDestroy();
			this.m_lstItem[i] = null;
		}
		this.m_lstItem.Clear();
	}

	/// <summary>
	/// Must run before CreateDropItem, which parents every item under this object.
	/// </summary>
	public override void Init()
	{
		this.m_goRoot = GameObject.Find("ModelPlayer");
	}

	public override IEnumerator LoadFromFile()
	{
		CGameMain commonObj;
		while (true)
		{
			yield return (object)null;
			commonObj = (CGameMain)this.Manager(CManager.EManagerID.MI_GAME_MAIN);
			if (commonObj == null)
			{
				continue;
			}
			break;
		}
		commonObj.AddManagerLoadComplete();
	}

	public override void Update()
	{
	}

	public void SetDropItem(CUnit owner, CUnit killer, CItem.e_DropCondition drop, int gold = 0)
	{
		CItemControl cItemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_ITEM_CONTROL);
		stDropItem stDropItem = cItemControl.GetRandDropItem(owner.MonsterUnit.monsterCardInfo.Card_index, drop);
		// A drop Type of 0 spawns nothing.
		if (stDropItem.Type != 0)
		{
			if (stDropItem.Type == CItem.e_ItemType.pit)
			{
				CUnitManager cUnitManager = (CUnitManager)this.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
				// A pit spawns the fixed monster ID 200003 at the owner's world position instead
				// of an item.
				cUnitManager.CreateMonster(0, 0, 200003, string.Empty, owner.Visual.m_fxTransform.position);
			}
			else
			{
				// The spawn point is the owner's local position, which CreateDropItem applies with
				// SetLocalPosition under m_goRoot; the target is the killer's world position.
				this.CreateDropItem(owner.Visual.m_fxTransform.localPosition, killer.Visual.m_fxTransform.position, stDropItem, gold);
			}
		}
	}

	public void CreateDropItem(Vector3 spawn_position, Vector3 target_pos, stDropItem data, int gold = 0)
	{
		// MI_START_INIT shares index 1 with MI_VISUAL_MANAGER, so this fetches the same list entry
		// as the visual manager.
		CVisualManager cVisualManager = (CVisualManager)this.Manager(CManager.EManagerID.MI_START_INIT);
		CUIManager cUIManager = (CUIManager)this.Manager(CManager.EManagerID.MI_UI_MANAGER);
		CVisual cVisual = cVisualManager.AddNotUseVisual(data.ModelName, true, default(Vector3), default(Quaternion));
		cVisualManager.SetScale(cVisual.nVisualIndex, data.ModelScale);
		cVisual.m_fxTransform.parent = this.m_goRoot.transform;
		cVisualManager.SetLocalPosition(cVisual.nVisualIndex, spawn_position);
		CItem component = cVisual.m_fxRoot.GetComponent<CItem>();
		component.my_visual = cVisual;
		component.m_cotShadow = cUIManager.CreateAttachShadow(null, null, data.ShadowScale);
		UISprite uISprite = (UISprite)component.m_cotShadow.m_fxRoot.GetComponentInChildren(typeof(UISprite));
		uISprite.alpha = 1f;
		// Reset runs before the assignments below, so they are the last values written for this
		// drop.
		component.Reset();
		component.m_fStartTime = Time.time;
		component.m_vecTargetPos = target_pos;
		component.move_of_section = CItem.e_ItemSection.dropitem;
		component.type = data.Type;
		component.btb = data.Value1;
		component.bsz = data.Value2;
		// The HP drop heals a share of the hero's max HP (0.2: a fifth), as a recovery potion does.
		component.ࢌ = (int)(((CUnitManager)this.Manager(CManager.EManagerID.MI_UNIT_MANAGER)).GetUserUnit().UnitInfo.fMaxHP * data.Value3);
		component.bta = data.DurationTime;
		// A positive gold argument overrides the map roll; otherwise the amount comes from the
		// current map's range.
		if (0 < gold)
		{
			component.color = gold;
		}
		else
		{
			CMapControl cMapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
			stMapInfo map_info = cMapControl.GetMapInfo(CSingleton<CGlobalUI>.Instance.m_nCurrentPlayerGameMapID);
			// Unity's integer Random.Range excludes its upper bound, so the +1 makes nGoldMax
			// reachable: min 10 and max 20 give 10 to 20.
			component.color = UnityEngine.Random.Range(map_info.nGoldMin, map_info.nGoldMax + 1);
		}
		component.SetTargetRay();
		component.m_bVisible = true;
		this.m_lstItem.Add(component);
	}

	/// <summary>
	/// Calls Clear on each item but leaves them all in the list, unlike ClearItem.
	/// </summary>
	public void ClearDropItem()
	{
		for (int i = 0; i < this.m_lstItem.Count; i++)
		{
			this.m_lstItem[i].Clear();
		}
	}

	public void UsePotion(int by_item_id = 1)
	{
		CItemControl cItemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_ITEM_CONTROL);
		stPotion potionInfo = cItemControl.GetPotionInfo(by_item_id);
		// A potion Index of 0 is ignored, and a Type not listed below also does nothing.
		if (potionInfo.Index != 0)
		{
			CUnitManager cUnitManager = (CUnitManager)this.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
			CUnit userUnit = cUnitManager.GetUserUnit();
			if (userUnit == null)
			{
				return;
			}
			switch (potionInfo.Type)
			{
			case CItem.e_PotionType.recovery:
			{
				// Heal is a share of max HP, truncated to an int. Max HP 1000 and Value1 0.25 give
				// 250 and the text "+250 HP". The amount goes to a trigger together with
				// potionInfo.Time.
				int add_value2 = (int)((float)userUnit.UnitInfo.fMaxHP * potionInfo.Value1);
				string text = "+" + add_value2 + " HP";
				CTriggerManager cTriggerManager3 = (CTriggerManager)this.Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
				cTriggerManager3.CreateTrigger(new CTriggerRecoverHp(Time.time, potionInfo.Time, userUnit.UnitIndex, add_value2));
				CUIManager cUIManager = (CUIManager)this.Manager(CManager.EManagerID.MI_UI_MANAGER);
				cUIManager.AddGetItemFx("Prefabs/FX/Get_item", userUnit.Visual.m_fxTransform.position, 1f);
				cUIManager.AddText2DUI("Prefabs/UI/txt_object", userUnit, CUIManager.cGameText.e_Type.text, text);
				CSoundManager cSoundManager2 = (CSoundManager)this.Manager(CManager.EManagerID.MI_SOUND_MANAGER);
				cSoundManager2.Play("fx_Get_item");
				break;
			}
			case CItem.e_PotionType.speed:
			{
				// The new speed is the current animation speed scaled by 1 + Value1: speed 1 and
				// Value1 0.5 give 1.5.
				float value = userUnit.GetAnimSpeed() + userUnit.GetAnimSpeed() * potionInfo.Value1;
				CTriggerManager cTriggerManager2 = (CTriggerManager)this.Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
				cTriggerManager2.CreateTrigger(new CTriggerAnimatorSpeed(Time.time, potionInfo.Time, userUnit.UnitIndex, value));
				break;
			}
			case CItem.e_PotionType.fever:
			{
				CTriggerManager cTriggerManager4 = (CTriggerManager)this.Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
				cTriggerManager4.CreateTrigger(new CTriggerFever(Time.time, potionInfo.Time, userUnit.UnitIndex));
				break;
			}
			case CItem.e_PotionType.coolreset:
				// Takes effect at once, without a trigger.
				userUnit.PlayerUnit.ChargeSkillGageMax();
				break;
			case CItem.e_PotionType.cooldown:
			{
				// This trigger and the three below get Value1 but no unit index, unlike the
				// recovery, speed and fever triggers.
				CTriggerManager cTriggerManager5 = (CTriggerManager)this.Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
				cTriggerManager5.CreateTrigger(new CTriggerSkillCoolDown(Time.time, potionInfo.Time, potionInfo.Value1));
				break;
			}
			case CItem.e_PotionType.critical:
			{
				CTriggerManager cTriggerManager6 = (CTriggerManager)this.Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
				cTriggerManager6.CreateTrigger(new CTriggerCriticalUp(Time.time, potionInfo.Time, potionInfo.Value1));
				break;
			}
			case CItem.e_PotionType.defenceup:
			{
				CTriggerManager cTriggerManager7 = (CTriggerManager)this.Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
				cTriggerManager7.CreateTrigger(new CTriggerDefenceUp(Time.time, potionInfo.Time, potionInfo.Value1));
				break;
			}
			case CItem.e_PotionType.attackup:
			{
				CTriggerManager cTriggerManager = (CTriggerManager)this.Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
				cTriggerManager.CreateTrigger(new CTriggerAttackUp(Time.time, potionInfo.Time, potionInfo.Value1));
				break;
			}
			}
		}
	}
}
