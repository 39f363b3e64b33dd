/*
 * Turns joystick and skill input into movement of the user's unit, once per update, while the
 * shared current state is ESTATE_PLAYING. The stick reading goes into CDefine.JOYSTICK_VALUE and
 * CDefine.STICK_DEGREE. The unit's move speed and axis then ramp in steps of 0.2, following the
 * CInput move-control mode. In drag mode, pressing a ready skill, an attack about to start or an
 * active player skill zeroes that movement afterwards. A requested result state stops it too.
 */
using System.Collections;
using UnityEngine;

public class CInputManager : CManager
{
	private bool s_bTagetView;

	private bool m_bRayGizmo;

	private bool s_bPointerOverUi;

	/// <summary>
	/// True only while the "Joystick_move" control reports exactly one touch; it is recomputed
	/// every playing update, and any other count counts as released.
	/// </summary>
	private bool m_bLeftStick;

	private bool s_bSkillTouch;

	private bool m_bServerSwitch;

	private bool m_bServerConnect;

	public bool debug_pointer_over_ui
	{
		get
		{
			return this.s_bPointerOverUi;
		}
		set
		{
			this.s_bPointerOverUi = value;
		}
	}

	public CInputManager(CManager.EManagerID a, float b) : base(a, b)
	{
	}

	public override void OnDestroy()
	{
	}

	public override void Init()
	{
	}

	/// <summary>
	/// Same wait as the other managers: poll each frame until the game-main manager exists, then
	/// report completion.
	/// </summary>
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
		this.UpdateEventState();
	}

	private void UpdateEventState()
	{
		CUnitManager cUnitManager = (CUnitManager)this.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUIManager cUIManager = (CUIManager)this.Manager(CManager.EManagerID.MI_UI_MANAGER);
		switch (CSingleton<CState>.Instance.debug_current_state)
		{
		case CState.E_EVENT_STATES.ESTATE_INIT:
			break;
		case CState.E_EVENT_STATES.ESTATE_INTRO:
			break;
		case CState.E_EVENT_STATES.ESTATE_PLAYING:
			m_bLeftStick = cUIManager.m_clUIInfo.GetUIJoystickTabCount("Joystick_move") == 1;
			// Published whether or not the stick is held, so other code sees the latest position;
			// keyDir follows it only while held and otherwise keeps its last value.
			CDefine.JOYSTICK_VALUE = cUIManager.m_clUIInfo.GetUIJoystickPosition("Joystick_move");
			if (m_bLeftStick)
			{
				cUnitManager.GetUserUnit().move.keyDir = CDefine.JOYSTICK_VALUE;
			}
			// Recomputed every playing update, even while the stick is released.
			CDefine.STICK_DEGREE = 360f - CDefine.CalDegree(0f, 0f, 0f - CDefine.JOYSTICK_VALUE.y, CDefine.JOYSTICK_VALUE.x);
			switch (CSingleton<CInput>.Instance.MoveControl)
			{
			case CInput.e_MoveControl.normal:
				// Normal mode moves on x only, with a dead zone of ±0.1. A held stick inside the
				// dead zone decelerates like a release. Speed rises 0.2 per update to a cap of 1,
				// so it takes five updates from rest.
				if (m_bLeftStick && CDefine.JOYSTICK_VALUE.x < -0.1f)
				{
					cUnitManager.GetUserUnit().move.m_fCurrentMoveSpeed += 0.2f;
					if (cUnitManager.GetUserUnit().move.m_fCurrentMoveSpeed > 1f)
					{
						cUnitManager.GetUserUnit().move.m_fCurrentMoveSpeed = 1f;
					}
					// Outside the three attack states the axis snaps to full left; during them it
					// ramps by 0.2 and is clamped at -1.
					if (cUnitManager.GetUserUnit().GetAnimState() != CAnimatorController.e_State.AttackReady && cUnitManager.GetUserUnit().GetAnimState() != CAnimatorController.e_State.AttackIdle && cUnitManager.GetUserUnit().GetAnimState() != CAnimatorController.e_State.AttackShoot)
					{
						cUnitManager.GetUserUnit().move.axis.x = -1f;
					}
					else
					{
						cUnitManager.GetUserUnit().move.axis.x -= 0.2f;
						if (cUnitManager.GetUserUnit().move.axis.x < -1f)
						{
							cUnitManager.GetUserUnit().move.axis.x = -1f;
						}
					}
				}
				else if (m_bLeftStick && 0.1f < CDefine.JOYSTICK_VALUE.x)
				{
					cUnitManager.GetUserUnit().move.m_fCurrentMoveSpeed += 0.2f;
					if (cUnitManager.GetUserUnit().move.m_fCurrentMoveSpeed > 1f)
					{
						cUnitManager.GetUserUnit().move.m_fCurrentMoveSpeed = 1f;
					}
					if (cUnitManager.GetUserUnit().GetAnimState() != CAnimatorController.e_State.AttackReady && cUnitManager.GetUserUnit().GetAnimState() != CAnimatorController.e_State.AttackIdle && cUnitManager.GetUserUnit().GetAnimState() != CAnimatorController.e_State.AttackShoot)
					{
						cUnitManager.GetUserUnit().move.axis.x = 1f;
					}
					else
					{
						cUnitManager.GetUserUnit().move.axis.x += 0.2f;
						if (cUnitManager.GetUserUnit().move.axis.x > 1f)
						{
							cUnitManager.GetUserUnit().move.axis.x = 1f;
						}
					}
				}
				else
				{
					// Released: speed falls 0.2 per update to 0 and axis.x steps 0.2 toward 0. The
					// ±0.25 snap window is wider than the step, so a value about to cross zero is
					// caught. From 1 the axis goes to 0.8, 0.6 and 0.4, then to 0 on the fourth
					// update, since 0.2 falls inside the window.
					cUnitManager.GetUserUnit().move.m_fCurrentMoveSpeed -= 0.2f;
					if (cUnitManager.GetUserUnit().move.m_fCurrentMoveSpeed < 0f)
					{
						cUnitManager.GetUserUnit().move.m_fCurrentMoveSpeed = 0f;
					}
					if (0f < cUnitManager.GetUserUnit().move.axis.x)
					{
						cUnitManager.GetUserUnit().move.axis.x -= 0.2f;
					}
					else if (cUnitManager.GetUserUnit().move.axis.x < 0f)
					{
						cUnitManager.GetUserUnit().move.axis.x += 0.2f;
					}
					if (-0.25f < cUnitManager.GetUserUnit().move.axis.x && cUnitManager.GetUserUnit().move.axis.x < 0.25f)
					{
						cUnitManager.GetUserUnit().move.axis.x = 0f;
					}
				}
				break;
			case CInput.e_MoveControl.drag:
				// Drag mode changes one axis per update. x has priority, and y changes only while
				// x is inside the ±0.1 dead zone. axis.x always ramps here. A held stick inside
				// the dead zone on both axes leaves speed and axis unchanged.
				if (m_bLeftStick)
				{
					if (CDefine.JOYSTICK_VALUE.x < -0.1f)
					{
						cUnitManager.GetUserUnit().move.m_fCurrentMoveSpeed += 0.2f;
						if (cUnitManager.GetUserUnit().move.m_fCurrentMoveSpeed > 1f)
						{
							cUnitManager.GetUserUnit().move.m_fCurrentMoveSpeed = 1f;
						}
						cUnitManager.GetUserUnit().move.axis.x -= 0.2f;
						if (cUnitManager.GetUserUnit().move.axis.x < -1f)
						{
							cUnitManager.GetUserUnit().move.axis.x = -1f;
						}
					}
					else if (0.1f < CDefine.JOYSTICK_VALUE.x)
					{
						cUnitManager.GetUserUnit().move.m_fCurrentMoveSpeed += 0.2f;
						if (cUnitManager.GetUserUnit().move.m_fCurrentMoveSpeed > 1f)
						{
							cUnitManager.GetUserUnit().move.m_fCurrentMoveSpeed = 1f;
						}
						cUnitManager.GetUserUnit().move.axis.x += 0.2f;
						if (cUnitManager.GetUserUnit().move.axis.x > 1f)
						{
							cUnitManager.GetUserUnit().move.axis.x = 1f;
						}
					}
					else if (CDefine.JOYSTICK_VALUE.y < -0.1f)
					{
						cUnitManager.GetUserUnit().move.m_fCurrentMoveSpeed += 0.2f;
						if (cUnitManager.GetUserUnit().move.m_fCurrentMoveSpeed > 1f)
						{
							cUnitManager.GetUserUnit().move.m_fCurrentMoveSpeed = 1f;
						}
						cUnitManager.GetUserUnit().move.axis.y -= 0.2f;
						if (cUnitManager.GetUserUnit().move.axis.y < -1f)
						{
							cUnitManager.GetUserUnit().move.axis.y = -1f;
						}
					}
					else if (0.1f < CDefine.JOYSTICK_VALUE.y)
					{
						cUnitManager.GetUserUnit().move.m_fCurrentMoveSpeed += 0.2f;
						if (cUnitManager.GetUserUnit().move.m_fCurrentMoveSpeed > 1f)
						{
							cUnitManager.GetUserUnit().move.m_fCurrentMoveSpeed = 1f;
						}
						cUnitManager.GetUserUnit().move.axis.y += 0.2f;
						if (cUnitManager.GetUserUnit().move.axis.y > 1f)
						{
							cUnitManager.GetUserUnit().move.axis.y = 1f;
						}
					}
				}
				else
				{
					// Released: both axes decay toward 0 with the same 0.2 step and ±0.25 snap as
					// in normal mode, and speed falls to 0.
					cUnitManager.GetUserUnit().move.m_fCurrentMoveSpeed -= 0.2f;
					if (cUnitManager.GetUserUnit().move.m_fCurrentMoveSpeed < 0f)
					{
						cUnitManager.GetUserUnit().move.m_fCurrentMoveSpeed = 0f;
					}
					if (0f < cUnitManager.GetUserUnit().move.axis.x)
					{
						cUnitManager.GetUserUnit().move.axis.x -= 0.2f;
					}
					else if (cUnitManager.GetUserUnit().move.axis.x < 0f)
					{
						cUnitManager.GetUserUnit().move.axis.x += 0.2f;
					}
					if (-0.25f < cUnitManager.GetUserUnit().move.axis.x && cUnitManager.GetUserUnit().move.axis.x < 0.25f)
					{
						cUnitManager.GetUserUnit().move.axis.x = 0f;
					}
					if (0f < cUnitManager.GetUserUnit().move.axis.y)
					{
						cUnitManager.GetUserUnit().move.axis.y -= 0.2f;
					}
					else if (cUnitManager.GetUserUnit().move.axis.y < 0f)
					{
						cUnitManager.GetUserUnit().move.axis.y += 0.2f;
					}
					if (-0.25f < cUnitManager.GetUserUnit().move.axis.y && cUnitManager.GetUserUnit().move.axis.y < 0.25f)
					{
						cUnitManager.GetUserUnit().move.axis.y = 0f;
					}
				}
				break;
			}
			// Runs after the movement above, so a stop here overrides that movement within the
			// same update.
			if (CSingleton<CInput>.Instance.MoveControl == CInput.e_MoveControl.drag)
			{
				// Set when a ready skill is being pressed; once it is true, later slots are
				// skipped.
				bool flag = false;
				for (byte b = 0; b < cUnitManager.GetUserUnit().PlayerUnit.m_listEquipSkill.Count; b++)
				{
					CPlayerInfo.cEquipSkill cEquipSkill = cUnitManager.GetUserUnit().PlayerUnit.m_listEquipSkill[(int)b];
					if (cEquipSkill == null)
					{
						continue;
					}
					switch (cEquipSkill.m_bSlotIndex)
					{
					case 0:
						if (flag)
						{
							break;
						}
						// A slot counts as ready when its gauge is full, or when both hit-count
						// fields are positive. Slots 0 to 2 map to keys 1 to 3 and buttons
						// btt_skill_set0 to btt_skill_set2, and other slot indices are ignored.
						if (cEquipSkill.m_fGauge_Max <= cEquipSkill.m_fGauge_Current || (0 < cEquipSkill.m_bHitCountDecreaseActiveUseSkillHitCount && 0 < cEquipSkill.m_bHitCountDecreaseActiveCount))
						{
							if (Input.GetKey(KeyCode.Alpha1) || cUIManager.m_clUIInfo.GetUIButtonPressed("btt_skill_set0"))
							{
								flag = true;
							}
						}
						break;
					case 1:
						if (flag)
						{
							break;
						}
						if (cEquipSkill.m_fGauge_Max <= cEquipSkill.m_fGauge_Current || (0 < cEquipSkill.m_bHitCountDecreaseActiveUseSkillHitCount && 0 < cEquipSkill.m_bHitCountDecreaseActiveCount))
						{
							if (Input.GetKey(KeyCode.Alpha2) || cUIManager.m_clUIInfo.GetUIButtonPressed("btt_skill_set1"))
							{
								flag = true;
							}
						}
						break;
					case 2:
						if (flag)
						{
							break;
						}
						if (cEquipSkill.m_fGauge_Max <= cEquipSkill.m_fGauge_Current || (0 < cEquipSkill.m_bHitCountDecreaseActiveUseSkillHitCount && 0 < cEquipSkill.m_bHitCountDecreaseActiveCount))
						{
							if (Input.GetKey(KeyCode.Alpha3) || cUIManager.m_clUIInfo.GetUIButtonPressed("btt_skill_set2"))
							{
								flag = true;
							}
						}
						break;
					}
				}
				// A held skill with ID 105 that still reports missiles counts as a trigger too; if
				// the user lacks it, nothing changes.
				CPlayerSkill havePlayerSkill = cUnitManager.GetUserUnit().PlayerUnit.GetHavePlayerSkill(105);
				if (havePlayerSkill != null)
				{
					CPlayerSkillStreakArrow cPlayerSkillStreakArrow = (CPlayerSkillStreakArrow)havePlayerSkill;
					if (cPlayerSkillStreakArrow != null && 0 < cPlayerSkillStreakArrow.GetMissileCount())
					{
						flag = true;
					}
				}
				bool flag2 = false;
				if (cUnitManager.GetUserUnit().GetNextAnimState() == CAnimatorController.e_State.AttackReady)
				{
					flag2 = true;
				}
				// Any trigger zeroes speed, both axes and keyDir, so the unit stands still for
				// this update.
				if (flag2 || flag || cUnitManager.GetUserUnit().PlayerUnit.ActivePlayerSkill())
				{
					cUnitManager.GetUserUnit().move.m_fCurrentMoveSpeed = 0f;
					cUnitManager.GetUserUnit().move.axis.x = 0f;
					cUnitManager.GetUserUnit().move.axis.y = 0f;
					cUnitManager.GetUserUnit().move.keyDir = Vector2.zero;
				}
			}
			// Checks state_event, not the current state, so movement stops as soon as a result
			// state is requested, before CEventStateManager adopts it at its begin time; keyDir is
			// not cleared here.
			if (CSingleton<CState>.Instance.state_event == CState.E_EVENT_STATES.ESTATE_RESULT)
			{
				cUnitManager.GetUserUnit().move.m_fCurrentMoveSpeed = 0f;
				cUnitManager.GetUserUnit().move.axis = Vector2.zero;
			}
			break;
		case CState.E_EVENT_STATES.ESTATE_END_GAME:
			break;
		}
	}

	public void ConvertTouchto2D(ref Vector3 touch_pos, ref Vector3 result_pos)
	{
	}

	public bool m_bIsPossibleSkip = false;
}
