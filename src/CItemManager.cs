using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns drop items and enemy pits when units die, keeps the spawned items, and applies potion
/// effects to the user unit.
/// </summary>
public class CItemManager : CManager
{
	private List<CItem> m_lstItem;

	private GameObject m_goRoot;

	public CItemManager(CManager.EManagerID element, float period) : base(element, period)
	{
		this.m_lstItem = new List<CItem>();
	}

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
			// Slots are nulled before Clear so that OnDestroy runs on every item first; any null
			// entry in the list would throw here.
			this.m_lstItem[i] = null;
		}
		this.m_lstItem.Clear();
	}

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
		stDropItem stDropItem = cItemControl.GetRandDropItem(owner.m_stInfo.stage_group, drop);
		// An item type of 0 means no drop was rolled.
		if (stDropItem.item_type != 0)
		{
			if (stDropItem.item_type == CItem.e_ItemType.pit)
			{
				CUnitManager cUnitManager = (CUnitManager)this.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
				// Pit drops spawn monster 200003 at the dead unit, using its difficulty, instead
				// of creating an item.
				cUnitManager.CreateMonster(0, 0, 200003, owner.m_stProperty.difficulty, owner.m_stVisual.effect_point.position);
			}
			else
			{
				// Spawns at the owner's local effect position but targets the killer's world
				// position, because the visual is parented under ModelPlayer.
				this.CreateDropItem(owner.m_stVisual.effect_point.localPosition, killer.m_stVisual.effect_point.position, stDropItem, gold);
			}
		}
	}

	public void CreateDropItem(Vector3 spawn_position, Vector3 target_pos, stDropItem data, int gold = 0)
	{
		CVisualManager cVisualManager = (CVisualManager)this.Manager(CManager.EManagerID.MI_START_INIT);
		CUIManager cUIManager = (CUIManager)this.Manager(CManager.EManagerID.MI_UI_MANAGER);
		CVisual cVisual = cVisualManager.AddNotUseVisual(data.ifo, true, default(Vector3), default(Quaternion));
		cVisualManager.SetScale(cVisual.idx, data.ifo_size);
		cVisual.tf.parent = this.m_goRoot.transform;
		cVisualManager.SetLocalPosition(cVisual.idx, spawn_position);
		CItem component = cVisual.go.GetComponent<CItem>();
		component.my_visual = cVisual;
		component.m_cotShadow = cUIManager.CreateAttachShadow(null, null, data.shadow);
		UISprite uISprite = (UISprite)component.m_cotShadow.go.GetComponentInChildren(typeof(UISprite));
		uISprite.alpha = 1f;
		component.Reset();
		float num = (float)CSingleton<CClient>.Instance.game_play.stage.game_info.play_time.duration_cur_in_sec;
		component.m_fStartTime = Time.time;
		component.m_vecTargetPos = target_pos;
		component.move_of_section = CItem.e_ItemSection.dropitem;
		component.type = data.item_type;
		component.movy_type = data.item_move;
		// end_time is a percentage of the stage's current play time; for example 50 with 30
		// seconds played gives 15, floored to whole seconds.
		component.move_time_in_sec = Mathf.FloorToInt(num * ((float)data.end_time * 0.01f));
		component.jump_power_type = data.jump_power;
		component.jump_power = data.jump_height;
		// Gold is stored in the color field; when no gold is given it is rolled from the map
		// range, with max + 1 because the integer Random.Range excludes the upper bound.
		if (0 < gold)
		{
			component.color = gold;
		}
		else
		{
			CMapControl cMapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
			stMapInfo map_info = cMapControl.GetMapInfo(CSingleton<CClient>.Instance.game_start_info.select_map_id);
			component.color = UnityEngine.Random.Range(map_info.enemy_gold_min, map_info.enemy_gold_max + 1);
		}
		component.SetTargetRay();
		component.m_bVisible = true;
		this.m_lstItem.Add(component);
	}

	public void ClearDropItem()
	{
		for (int i = 0; i < this.m_lstItem.Count; i++)
		{
			this.m_lstItem[i].Clear();
		}
	}

	/// <summary>
	/// A potion whose icon is 0 is treated as unknown and does nothing; nothing happens either when
	/// there is no user unit.
	/// </summary>
	public void UsePotion(int by_item_id = 1)
	{
		CItemControl cItemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_ITEM_CONTROL);
		stPotion potionInfo = cItemControl.GetPotionInfo(by_item_id);
		if (potionInfo.icon != (byte)0)
		{
			CUnitManager cUnitManager = (CUnitManager)this.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
			CUnit userUnit = cUnitManager.GetUserUnit();
			if (userUnit == null)
			{
				return;
			}
			switch (potionInfo.type)
			{
			case CItem.e_PotionType.recovery:
			{
				// Heals a fraction of max HP; value 0.3 on 1000 max HP gives +300, truncated
				// toward zero.
				int add_value2 = (int)((float)userUnit.m_stInfo.max_hp * potionInfo.value);
				string text = "+" + add_value2 + " HP";
				CTriggerManager cTriggerManager3 = (CTriggerManager)this.Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
				cTriggerManager3.CreateTrigger(new CTriggerRecoverHp(Time.time, potionInfo.time, userUnit.m_nAttachActor, add_value2));
				userUnit.m_stInfo.potion_use_count++;
				CUIManager cUIManager = (CUIManager)this.Manager(CManager.EManagerID.MI_UI_MANAGER);
				cUIManager.AddGetItemFx("Prefabs/FX/Get_item", userUnit.m_stVisual.effect_point.position, 1f);
				cUIManager.AddText2DUI("Prefabs/UI/txt_object", userUnit, CUIManager.cGameText.e_Type.text, text);
				CSoundManager cSoundManager2 = (CSoundManager)this.Manager(CManager.EManagerID.MI_SOUND_MANAGER);
				cSoundManager2.Play("fx_Get_item");
				break;
			}
			case CItem.e_PotionType.speed:
			{
				// Speed is raised relative to the current animation speed, so 1.0 with value 0.5
				// gives 1.5; using it while already sped up compounds.
				float value = userUnit.GetAnimSpeed() + userUnit.GetAnimSpeed() * potionInfo.value;
				CTriggerManager cTriggerManager2 = (CTriggerManager)this.Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
				cTriggerManager2.CreateTrigger(new CTriggerAnimatorSpeed(Time.time, potionInfo.time, userUnit.m_nAttachActor, value));
				break;
			}
			case CItem.e_PotionType.fever:
			{
				CTriggerManager cTriggerManager4 = (CTriggerManager)this.Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
				cTriggerManager4.CreateTrigger(new CTriggerFever(Time.time, potionInfo.time, userUnit.m_nAttachActor));
				break;
			}
			case CItem.e_PotionType.coolreset:
				userUnit.m_stPlayerSkill.ChargeSkillGageMax();
				break;
			case CItem.e_PotionType.cooldown:
			{
				CTriggerManager cTriggerManager5 = (CTriggerManager)this.Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
				cTriggerManager5.CreateTrigger(new CTriggerSkillCoolDown(Time.time, potionInfo.time, potionInfo.value));
				break;
			}
			case CItem.e_PotionType.critical:
			{
				CTriggerManager cTriggerManager6 = (CTriggerManager)this.Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
				cTriggerManager6.CreateTrigger(new CTriggerCriticalUp(Time.time, potionInfo.time, potionInfo.value));
				break;
			}
			case CItem.e_PotionType.defenceup:
			{
				CTriggerManager cTriggerManager7 = (CTriggerManager)this.Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
				cTriggerManager7.CreateTrigger(new CTriggerDefenceUp(Time.time, potionInfo.time, potionInfo.value));
				break;
			}
			case CItem.e_PotionType.attackup:
			{
				CTriggerManager cTriggerManager = (CTriggerManager)this.Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
				cTriggerManager.CreateTrigger(new CTriggerAttackUp(Time.time, potionInfo.time, potionInfo.value));
				break;
			}
			}
		}
	}
}
