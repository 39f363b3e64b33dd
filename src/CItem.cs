/*
 * Runs a world item that a user unit collects by touch. SetTargetRay sends it on a short hop away
 * from m_vecTargetPos along the NavMesh. It blinks faster and faster after three seconds, and it
 * hides its visual and shadow after eight seconds or on the frame after pickup. Update calls
 * UpdateActive and then UpdateMovePosition; both do nothing while m_bVisible is false, and Reset
 * clears that flag, so other code must set it. OnTriggerEnter applies the effect for type to the
 * touching user unit, with text, effect and sound, and m_fStartTime is the one clock shared by
 * lifetime, blink, hop and pickup delay.
 */
using System;

using UnityEngine;

using Debug = UnityEngine.Debug;

public class CItem : MonoBehaviour
{
	public enum e_ItemType
	{
		none = 0,

		upgrade,
		gold,
		fever,
		recoverHp,

		pit = 99,
	}

	public enum e_ItemSection
	{
		dropitem,
	}

	public enum e_DropCondition
	{
		none,
		die,
		damage,
	}

	public enum e_RelicType
	{
		none = 0,
		RangeDamageReduce = 1,	// 원거리데미지 감소
		AvoidCoolDown = 2,		// 회피 쿨타임
		BloodHp = 3,			// 1초간 HP1감소, 공격력 + 1.5
		HpMaxUp = 4,			// HpMax증가
		MeleeDamageReduce = 5,	// 근거리 데미지감소
		CriticalUp = 6,			// 치명타 증가
		SkillDamageUp = 7,		// 스킬 공격력 증가
		CriticalDamageUp = 8,	// 치명타 데미지 증가
		DamageReflect = 9,		// 공격반사
		AttackUp = 10,			// 누적 평타데미지 3% 증가
	}

	public enum e_PotionType
	{
		recovery,
		speed,
		fever,
		coolreset,
		cooldown,
		critical,
		defenceup,
		attackup,
	}

	/// <summary>
	/// Times are in seconds since m_fStartTime: pickup is ignored for TRIGGER_TERM, the hop rises
	/// until 0.2 and stops at 0.4, blinking starts at BLINK_OBJECT_TIME and the item hides at
	/// MOVE_OBJECT_TIME.
	/// </summary>
	private const float MOVE_OBJECT_TIME	= 8f;
	private const float BLINK_OBJECT_TIME	= 3f;
	private const float BLINK_TIME			= 0.1f;
	private const float BLINK_DELAY_TIME	= 0.5f;
	private const float BLINK_SPEED_TIME	= 0.003f;
	private const float TRIGGER_TERM		= 0.5f;
	private const float MOVE_ITEM_SPEED		= 5f;
	private const float JUMP_POWER			= 6f;

	private float		 triggerTerm = TRIGGER_TERM;
	private float		 moveDistance;
	private float		 blinkElapsed;
	private float		 blinkSpeedUp;
	private bool		 isGotten;
	private bool		 isMoving;
	private bool		 isRendered;

	public float		 m_fStartTime;
	public Vector3		 m_vecTargetPos = Vector3.zero;	

	public float		 bsz;
	public float		 bta;
	public int			 ࢌ;
	public int			 color;
	public int			 btb;
	public bool			 m_bVisible;

	public e_ItemSection move_of_section;
	public e_ItemType	 type;

	private Ray			 moveRay = new Ray();
	private CVisual		 visual;
	private CVisual		 shadowVisual;

	static private Action<bool>	 reportCallback;

	public void OnDestroy()
	{
	}

	public void Update()
	{
		UpdateActive();
		UpdateMovePosition();
	}

	private void UpdateActive()
	{
		if(!m_bVisible)
			return;

		// After pickup, m_fStartTime holds the pickup time, so any later frame hides the item.
		// Otherwise it hides once it is older than MOVE_OBJECT_TIME. Both the visual and the
		// shadow index are released.
		if((isGotten && (Time.time - m_fStartTime) > 0f) ||
			(Time.time - m_fStartTime) > MOVE_OBJECT_TIME)
		{
			m_bVisible = false;
			CVisualManager cVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
			cVisualManager.SetUseVisual(my_visual.nVisualIndex, false);
			cVisualManager.SetUseVisual(m_cotShadow.nVisualIndex, false);
		}
		else if((Time.time - m_fStartTime) > BLINK_OBJECT_TIME)
		{
			// Each blinking frame shortens both intervals by BLINK_SPEED_TIME, clamped at zero.
			// Example: after 10 frames the hidden phase lasts 0.07s and the shown phase 0.47s.
			// After about 34 frames the hidden phase is 0, and after about 167 frames the renderer
			// toggles every frame. Only the item visual blinks, not the shadow.
			blinkElapsed += Time.deltaTime;
			blinkSpeedUp += BLINK_SPEED_TIME;

			float blinkTime = (BLINK_TIME - blinkSpeedUp);
			float blinkDelayTime = BLINK_DELAY_TIME - blinkSpeedUp;
			if(blinkTime < 0f)
				blinkTime = 0f;
			if(blinkDelayTime < 0f)
				blinkDelayTime = 0f;

			if((blinkElapsed < blinkTime && !isRendered) || (blinkElapsed < blinkDelayTime && isRendered))
				return;

			blinkElapsed = 0f;
			isRendered = !isRendered;

			CVisualManager cVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
			cVisualManager.RendererEnable(my_visual.nVisualIndex, isRendered);
		}
	}

	private void UpdateMovePosition()
	{
		if(!m_bVisible)
			return;

		if(!isMoving)
			return;

		// Horizontal travel follows moveRay at MOVE_ITEM_SPEED units per second from where
		// SetTargetRay was called.
		moveDistance += MOVE_ITEM_SPEED * Time.deltaTime;

		Vector3 newPosition = moveRay.GetPoint(moveDistance);

		// Height rises at JUMP_POWER per second for 0.2s, then falls at the same rate but never
		// below y = 1. Because isMoving is cleared after 0.4s, this gives a hop of about 1.2 units
		// up and back while the item slides about 2 units.
		if((Time.time - m_fStartTime) > 0.2)
		{
			newPosition.y = (transform.position.y - (JUMP_POWER * Time.deltaTime));

			if(newPosition.y < 1f)
				newPosition.y = 1f;
		}
		else
		{
			newPosition.y = (transform.position.y + (JUMP_POWER * Time.deltaTime));
		}

		// x and z snap to the nearest NavMesh point within 100 units while y keeps the hop height.
		// If no point is found the item stops, and after each successful step the shadow is moved
		// to follow.
		if(NavMesh.SamplePosition(newPosition, out CDefine.navhitValue, 100f, -1))
		{
			newPosition.x = CDefine.navhitValue.position.x;
			newPosition.z = CDefine.navhitValue.position.z;
			transform.position = newPosition;

			CUIManager cUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
			cUIManager.UpdatePositionToShadow(m_cotShadow, my_visual);
		}
		else
		{
			isMoving = false;
		}

		if((Time.time - m_fStartTime) > 0.4)
		{
			isMoving = false;
		}
	}

	private void OnTriggerEnter(Collider collider)
	{
		if(collider == null)
			return;

		// Touches count only after triggerTerm seconds from m_fStartTime, which Reset and
		// SetTargetRay set, and only once per item.
		if((Time.time - m_fStartTime) < triggerTerm)
			return;

		if(isGotten)
			return;

		CCollisionProcess cCollisionProcess = (CCollisionProcess)collider.GetComponent(typeof(CCollisionProcess));
		if(cCollisionProcess == null)
			return;

		// Only a collider whose CCollisionProcess has ࡴ equal to none, carries no missile and
		// belongs to a user unit can take the item.
		if(cCollisionProcess.ࡴ != CDefine.e_STATE_COLLISION.none)
			return;

		CMissile cMissile = cCollisionProcess.GetMissile();
		if(cMissile != null)
			return;

		CUnit cUnit = cCollisionProcess.GetUnit();

		if(cUnit == null)
			return;

		if(cUnit.UnitType != CUnit.e_UnitType.user)
			return;

		CUIManager cUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
		if(cUIManager == null)
			return;

		string effectText = string.Empty;

		switch(type)
		{
			case e_ItemType.upgrade:
				CLanguageControl cLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
				CShopControl cShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
				stShopPrice sShopPrice = cShopControl.GetShopGacha(btb);

				// An index of 0 returns before isGotten is set, so the item stays and can be
				// touched again.
				if(sShopPrice.Index == 0)
					return;

				// The last two digits of the shop index pick the part. Example: index 1203 with
				// nCharacterNo 0 gives itemId 3, upgrade id 103 and part glove. Ids outside 1 to 5
				// keep weapon.
				int itemId = sShopPrice.Index % 100;
				int upgradeId = (int)(CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo + 1) * 100 + itemId;
				cUnit.User.eUserInfo.SetUpgradeItem(upgradeId, false);

				e_ItemPart e_ItemPart = e_ItemPart.weapon;
				switch(itemId)
				{
					case 1:
						e_ItemPart = e_ItemPart.weapon;
						break;

					case 2:
						e_ItemPart = e_ItemPart.armor;
						break;

					case 3:
						e_ItemPart = e_ItemPart.glove;
						break;

					case 4:
						e_ItemPart = e_ItemPart.shoes;
						break;

					case 5:
						e_ItemPart = e_ItemPart.necklace;
						break;
				}

				effectText = "+1" + " " + cLanguageControl.GetText(btb - 100 + 10000045);

				// The achievement report is sent only when the platform social user is signed in
				// and an id exists for the part, the character and the level after the one
				// GetUpgradeLevel returns.
				if(Social.localUser.authenticated)
				{
					CAchieveControl cAchieveControl = (CAchieveControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_ACHIEVE_CONTROL);
					byte nowLevel = CSingleton<CClient>.Instance.eUser.eUserInfo.GetUpgradeLevel(sShopPrice.Index);
					string achieveID = cAchieveControl.GetAchieveID(cAchieveControl.ItemPartToAchieveType(e_ItemPart), (byte)CSingleton<CClient>.Instance.eUser.eUserInfo.nCharacterNo, nowLevel + 1);
					if(!string.IsNullOrEmpty(achieveID))
					{
						CSingleton<CClient>.Instance.eUser.eUserInfo.bOnAlarmGoogle = true;
						CSingleton<CClient>.Instance.eUser.eUserInfo.bOnAlarmAchieve = true;
						Social.ReportProgress(achieveID, 100d, (bool success) =>
						{
						});
					}
				}
				break;

			case e_ItemType.gold:
				cUIManager.AddDamageFX("Prefabs/FX/obj_Coin_02", transform.localPosition, 3, 2, false, false);
				// color is the gold amount added; the gold label then counts from the previous
				// total to the new one.
				cUnit.User.eUserInfo.AddHunterGold(color);
				cUIManager.m_clUIInfo.AddEditUILabelTextNumber("txt_gold", 0f, 1f, cUnit.User.eUserInfo.GetPrevHunterGold(), cUnit.User.eUserInfo.GetHunterGold(), 0f, "x", string.Empty);
				effectText = "+" + color + " GOLD";
				break;

			case e_ItemType.fever:
				// Fever and HP recovery start triggers for the picking unit at the current time,
				// with bsz, or bta and ࢌ, passed as given.
				CTriggerManager cTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
				CTriggerFever cTriggerFever = new CTriggerFever(Time.time, bsz, cUnit.UnitIndex);
				cTriggerManager.CreateTrigger(cTriggerFever);
				effectText = "FEVER TIME";
				break;

			case e_ItemType.recoverHp:
				CTriggerManager cTriggerManager2 = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
				CTriggerRecoverHp cTriggerRecoverHp = new CTriggerRecoverHp(Time.time, bta, cUnit.UnitIndex, ࢌ);
				cTriggerManager2.CreateTrigger(cTriggerRecoverHp);
				effectText = "+"+ ࢌ + " HP";
				break;
		}

		// Types without a case, such as none or pit, still play the pickup effect and sound with
		// empty text and are marked as taken.
		cUIManager.AddGetItemFx("Prefabs/FX/Get_item", cUnit.Visual.m_fxTransform.position, 1);
		cUIManager.AddText2DUI("Prefabs/UI/txt_object", cUnit, CUIManager.cGameText.e_Type.text, effectText);

		CSoundManager cSound = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
		cSound.Play("fx_Get_item", false);

		isGotten = true;
		m_fStartTime = Time.time;
	}

	private CManager Manager(CManager.EManagerID e_EManagerID)
	{
		if(CSingletonMono<CGamePlay>.Instance == null)
			return null;

		return CSingletonMono<CGamePlay>.Instance.Manager(e_EManagerID);
	}

	public void Clear()
	{
		// Hides at once and releases both visual indexes, without waiting for lifetime or pickup
		// as UpdateActive does.
		m_bVisible = false;
		CVisualManager cVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
		cVisualManager.SetUseVisual(my_visual.nVisualIndex, false);
		cVisualManager.SetUseVisual(m_cotShadow.nVisualIndex, false);
	}

	public void Reset()
	{
		// Restarts all timers and flags but leaves m_bVisible false, so Update stays idle until
		// other code sets it true.
		m_fStartTime				 = Time.time;
		blinkElapsed	 = 0f;
		moveDistance	 = 0f;
		blinkSpeedUp	 = 0f;

		m_bVisible				 = false;
		isGotten		 = false;
		isMoving		 = false;
		isRendered		 = false;
	}

	/// <summary>
	/// Moves the item along the direction from m_vecTargetPos to its current position, starting now; this also
	/// resets the time used by blink, lifetime and the pickup delay.
	/// </summary>
	public void SetTargetRay()
	{
		Vector3 vecNormal = (transform.position - m_vecTargetPos).normalized;
		moveRay = new Ray(transform.position, vecNormal);
		isMoving = true;

		m_fStartTime = Time.time;
	}

	public CVisual my_visual
	{
		get { return visual; }
		set { visual = value; }
	}

	public CVisual m_cotShadow
	{
		get { return shadowVisual; }
		set { shadowVisual = value; }
	}
}
