/*
 * Drives a player character's Animator. Each frame, Update reads the tag of the current layer-0
 * state and maps it to an e_State with GetStateToHash. It reacts once when that state changes,
 * runs exit checks against the motion played before, and then applies per-state work every frame
 * while the state lasts. Outside gameplay (no CGamePlay instance) it only keeps the motion index
 * in sync. In gameplay, entering a state for a user unit sets animation speed, camera view, aim
 * UI, sounds, weapon trails, collision timing triggers and missile launches. FixedUpdate
 * separately regenerates HP and skill gauge and refills the roll counter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Unity adds an Animator whenever this component is added, since Update reads its state every
/// frame.
/// </summary>
[RequireComponent(typeof(Animator))]
public class CAnimatorUser : CAnimatorController
{
	public enum e_Character
	{
		woman = 0,
		man = 1,
	}

	/// <summary>
	/// Adds up Time.deltaTime while moving in Idle or Run. Each time it passes 0.3 s it resets and
	/// PlayRaise spawns another raise effect. Entering Run also sets it to zero.
	/// </summary>
	private float m_fRollTime;
	/// <summary>
	/// Last non-None state entered. Entering AttackReady under the movingShot joypad reads it to
	/// pick a slower speed when coming straight from Run.
	/// </summary>
	private e_State m_ePreviousState;
	/// <summary>
	/// Time of the last HP regeneration tick, or of the last fixed step at full HP. RecoverHP heals
	/// once 10 s have passed since then.
	/// </summary>
	private float m_fActionTime;
	/// <summary>
	/// Aim charge produced by CalPercent, capped at 1 by SetAimPercent.
	/// </summary>
	private float m_fUserUnitAimPercent;
	/// <summary>
	/// Time.time when AttackReady was entered. The shot measures how long aiming lasted from this
	/// value.
	/// </summary>
	private float m_fAimTime;

	public e_Character m_eCharacter;

	[SerializeField] private MeleeWeaponTrail m_WeaponTrail = null;
	[SerializeField] private MeleeWeaponTrail m_WeaponTrail2 = null;

	/// <summary>
	/// Seconds gathered toward the next blink toggle in UnBeatableTimeColor.
	/// </summary>
	private float m_fNextPlayTime;
	/// <summary>
	/// Alternates on each blink step. False means the next step writes alpha 0.55; true means it
	/// writes alpha 1.
	/// </summary>
	private bool m_bEnableBlink;
	/// <summary>
	/// Becomes true once alpha has been put back to 1 after invincibility, so that write happens
	/// only once per invincible period.
	/// </summary>
	private bool m_blinkTimeColorCompleted;
	/// <summary>
	/// Monsters whose shader ResetOutLineMonster restores, keyed by an int. The dictionary is
	/// emptied on every reset.
	/// </summary>
	private Dictionary<int, CUnit> m_dicOutLineMonster = new Dictionary<int, CUnit>();
	/// <summary>
	/// Sideways input fed to the animator each frame during Roll. Its default of 1 lets a roll with
	/// no sideways key still move.
	/// </summary>
	private float m_fRollMoveX = 1.0f;
	/// <summary>
	/// Last e_State, as int, seen by the entry block. It starts at -1 so the first frame always
	/// runs entry logic.
	/// </summary>
	private int m_iCurrentPlayingMotion = -1;
	/// <summary>
	/// Last e_State, as int, seen by the exit block, which compares it with the raw values 6, 8 and
	/// 9. It also starts at -1.
	/// </summary>
	private int m_iPreviousPlayedMotion = -1;

	/// <summary>
	/// Switches the shared joypad mode, then calls ResetStatsPoint on the client's main hero.
	/// </summary>
	public void SetJoypadType(CInput.e_JoypadType _eJoypadType)
	{
		CSingleton<CInput>.Instance.JoypadType = _eJoypadType;
		CSingleton<CClient>.Instance.eUser.eUserInfo.mainHero.ResetStatsPoint();
	}

	void Start()
	{
		// Both trails start off. Only the melee, skill and dash-end states turn them on in Update,
		// and every later state change turns them off again.
		if (m_WeaponTrail != null)
			m_WeaponTrail.Emit = false;
		if (m_WeaponTrail2 != null)
			m_WeaponTrail2.Emit = false;

		baseStart();

		// Layer 1 gets full weight only when the controller has at least two layers.
		if (m_Animator.layerCount >= 2)
		{
			this.SetLayerWeight(1, 1);
		}

		// Everything below needs a unit; without one, Start stops after the animator setup.
		if (m_Unit == null)
			return;
		m_Unit.Visual.SetBipSocket();
		m_Unit.Visual.SetDicShader();

		// During gameplay, character index 2 starts with its renderer named arrow hidden. Update
		// shows it on AttackReady and skills, and hides it after the shot or when attack motions
		// end.
		if (m_Unit.characterInfo.Index == 2)
		{
			CVisualControl clVisualControl = (CVisualControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_VISUAL_CONTROL);
			if (CSingletonMono<CGamePlay>.Instance != null)
			{
				CVisualManager clStartManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
				clStartManager.RendererEnable(m_Unit.Visual.nVisualIndex, "arrow", false);
			}
		}
	}

	IEnumerator EnableLineRenderer(float _fDelay, bool _bEnable)
	{
		float fDelay = _fDelay;
		yield return new WaitForSeconds(fDelay);
	}

	/// <summary>
	/// Values above 1 become 1. Any other value, including a negative one, is stored unchanged.
	/// </summary>
	public void SetAimPercent(float _fPercent)
	{
		if (_fPercent > 1)
			_fPercent = 1;
		m_fUserUnitAimPercent = _fPercent;
	}

	public float GetAimPercent()
	{
		return m_fUserUnitAimPercent;
	}

	void Update()
	{
		if (m_Animator == null)
			return;

		if (m_Unit == null)
			return;

		CVisualControl clVisualControl = (CVisualControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_VISUAL_CONTROL);
		baseUpdate();

		// Only layer 0 drives the logic. The state's tag hash, not its name hash, selects the
		// e_State, so animator states that share a tag behave alike.
		AnimatorStateInfo clAnimatorStateInfo = m_Animator.GetCurrentAnimatorStateInfo(0);
		e_State eState = GetStateToHash(clAnimatorStateInfo.tagHash);
		// Without CGamePlay only the motion index is synced. On a change to Die, Win or Lose,
		// SetAnimState(120, false) is also called; nothing else runs.
		if (CSingletonMono<CGamePlay>.Instance == null)
		{
			if (m_iCurrentPlayingMotion != (int)eState)
			{
				SetMotionIndex(eState);
				m_iCurrentPlayingMotion = (int)eState;

				if (eState == e_State.Die 
					|| eState == e_State.Win
					|| eState == e_State.Lose)
				{
					SetAnimState(120, false);
				}
			}
			return;
		}
		// Only user units get further handling. Any other unit type does nothing more after
		// baseUpdate and the state lookup.
		switch (m_Unit.UnitType)
		{
			case CUnit.e_UnitType.user:
				{
					// Entry block: runs only on the frame the tagged state differs from the last
					// one seen.
					if (m_iCurrentPlayingMotion != (int)eState)
					{
						SetMotionIndex(eState);
						m_iCurrentPlayingMotion = (int)eState;

						// Any real state stops both trails and resets the shared attack timer,
						// with its maximum set to this clip's length in seconds. It also restores
						// speed 1, which the cases below override where needed.
						if (eState != e_State.None)
						{
							if (m_WeaponTrail != null)
								m_WeaponTrail.Emit = false;
							if (m_WeaponTrail2 != null)
								m_WeaponTrail2.Emit = false;

							m_Unit.attackTimeNow = 0;
							m_Unit.m_fAttackTimeMax = clAnimatorStateInfo.length;

							SetSpeed(1.0f);
						}

						switch (eState)
						{
							case e_State.Idle:
								{
									m_Unit.PlayerUnit.m_bRollMoveX = false;

									CCameraManager clCameraManager = (CCameraManager)Manager(CManager.EManagerID.MI_CAMERA_MANAGER);
									// With the fast joypad and skill slot 0, going back to Idle
									// ends aiming. The camera returns to normal, shot prevention
									// is cleared, outlines are removed and the aim widgets are
									// reset through ActiveUI.
									if (m_Unit.UnitType == CUnit.e_UnitType.user
										&& CSingleton<CInput>.Instance.JoypadType == CInput.e_JoypadType.fast
										&& m_Unit.PlayerUnit.m_bUseSkillSlot == 0)
									{
										clCameraManager.SetPlayingCameraView(CCameraManager.e_PlayingCameraView.normal);
										clCameraManager.m_fPreventShotTime = 0;

										ResetOutLineMonster();

										CUIManager clUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
										clUIManager.m_clUIInfo.ActiveUI("aim_round", false, true);
										clUIManager.m_clUIInfo.ActiveUI("aim_round", true, false, 0.5f);
										clUIManager.m_clUIInfo.ActiveUI("aim_bar_set", false, true);
									}
								}
								break;

							case e_State.Run:
								{
									// Run speed defaults to m_fSpeed, but a nonzero
									// m_fUserUnitRunningSpeed replaces it. For example, m_fSpeed 1
									// with running speed 1.2 ends at 1.2.
									SetSpeed(m_Unit.PlayerUnit.m_fSpeed);
									if (m_Unit.PlayerUnit.m_fUserUnitRunningSpeed != 0)
									{
										SetSpeed(m_Unit.PlayerUnit.m_fUserUnitRunningSpeed);
									}

									m_Unit.PlayerUnit.m_bRollMoveX = false;

									CUIManager uiM = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
									// Auto-fire is reset only once the input has recorded a touch,
									// meaning GetLastTouchTime is nonzero.
									if (m_Unit.UnitType == CUnit.e_UnitType.user
										&& CSingleton<CInput>.Instance.GetLastTouchTime() != 0)
									{
										uiM.m_clUIInfo.ResetAutoFire();
									}

									m_fRollTime = 0;
									PlayRaise();
								}
								break;

							case e_State.AttackReady:
								{
									// With drag movement, aiming stops the unit by zeroing its
									// move speed and key direction.
									if (CSingleton<CInput>.Instance.MoveControl == CInput.e_MoveControl.drag)
									{
										if (m_Unit.UnitType == CUnit.e_UnitType.user)
										{
											m_Unit.move.m_fCurrentMoveSpeed = 0;
											m_Unit.move.keyDir.x = 0;
											m_Unit.move.keyDir.y = 0;
										}
										m_Unit.move.m_fCurrentMoveSpeed = 0;
										m_Unit.move.keyDir = Vector2.zero;
									}

									m_fAimTime = Time.time;

									// Both deerHunter joypad types clear the sideways roll input
									// here. Roll later keeps m_fRollMoveX unchanged under plain
									// deerHunter, so its roll stays sideways-neutral.
									if (CSingleton<CInput>.Instance.JoypadType == CInput.e_JoypadType.deerHunter
										|| CSingleton<CInput>.Instance.JoypadType == CInput.e_JoypadType.deerHunter_Press)
									{
										SetRollMoveX(0);
									}

									if (m_Unit.UnitType == CUnit.e_UnitType.user)
									{
										CCameraManager clCameraManager = (CCameraManager)Manager(CManager.EManagerID.MI_CAMERA_MANAGER);
										clCameraManager.SetPlayingCameraView(CCameraManager.e_PlayingCameraView.attackReady);

										// Any pending delayed camera-view trigger is removed so it
										// cannot pull the view away from attackReady.
										CTriggerManager clTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
										clTriggerManager.RemoveTrigger(typeof(CTriggerPlayingCameraView));

										if (CSingleton<CInput>.Instance.JoypadType == CInput.e_JoypadType.fast && m_Unit.PlayerUnit.m_bUseSkillSlot == 0)
										{
											clCameraManager.m_fPreventShotTime = 0;
										}

										CUIManager clUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
										clUIManager.m_clUIInfo.ActiveUI("aim_round", true, true);
										clUIManager.m_clUIInfo.ActiveUI("aim_bar_set", true, true);

										clUIManager.m_clUIInfo.UpdateAutoFire();
									}

									// Under movingShot, arriving from Run plays the aim at 40 % of
									// attack speed, so fAps 1.5 gives 0.6. Every other path uses
									// fAps as is.
									if (CSingleton<CInput>.Instance.JoypadType == CInput.e_JoypadType.movingShot)
									{
										if (m_ePreviousState == e_State.Run)
										{
											SetSpeed(0.4f * m_Unit.UnitInfo.fAps);
										}
										else
										{
											SetSpeed(1 * m_Unit.UnitInfo.fAps);
										}
									}
									else
									{
										SetSpeed(m_Unit.UnitInfo.fAps);
									}

									CSoundManager clSoundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
									// The aim sound is keyed by character index and this string.
									// AttackShoot later stops the same key.
									clSoundManager.PlayMotionSound(m_Unit.characterInfo.Index, "조준", false, 0);

									m_Unit.PlayerUnit.m_bRollMoveX = false;

									// Character index 2 shows its arrow renderer while aiming.
									if (m_Unit.characterInfo.Index == 2)
									{
										CVisualManager clStartManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
										clStartManager.RendererEnable(m_Unit.Visual.nVisualIndex, "arrow", true);
									}
								}
								break;

							case e_State.AttackIdle:
								{
									// AttackIdle also removes delayed camera triggers so the
									// AttackIdle view is kept.
									SetSpeed(m_Unit.UnitInfo.fAps);

									if (m_Unit.UnitType == CUnit.e_UnitType.user)
									{
										CCameraManager clCameraManager = (CCameraManager)Manager(CManager.EManagerID.MI_CAMERA_MANAGER);
										clCameraManager.SetPlayingCameraView(CCameraManager.e_PlayingCameraView.AttackIdle);

										CTriggerManager clTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
										clTriggerManager.RemoveTrigger(typeof(CTriggerPlayingCameraView));
									}
								}
								break;

							case e_State.AttackShoot:
								{
									SetSpeed(m_Unit.UnitInfo.fAps);

									CCameraManager clCameraManager = (CCameraManager)Manager(CManager.EManagerID.MI_CAMERA_MANAGER);
									if (m_Unit.UnitType == CUnit.e_UnitType.user)
									{
										CTriggerManager clTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
										// Fast joypad with skill slot 0 snaps the camera back at
										// once. Every other case schedules the normal view 0.5 s
										// later through a trigger.
										if (CSingleton<CInput>.Instance.JoypadType == CInput.e_JoypadType.fast && m_Unit.PlayerUnit.m_bUseSkillSlot == 0)
										{
											clCameraManager.SetPlayingCameraView(CCameraManager.e_PlayingCameraView.normal);
										}
										else
										{
											clTriggerManager.CreateTrigger(new CTriggerPlayingCameraView(Time.time + 0.5f, 0, CCameraManager.e_PlayingCameraView.normal));
										}
										
										CUIManager clUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
										clUIManager.m_clUIInfo.ActiveUI("aim_round", false, true);
										clUIManager.m_clUIInfo.ActiveUI("aim_round", true, false, 0.5f);
										clUIManager.m_clUIInfo.ActiveUI("aim_bar_set", false, true);

										ResetOutLineMonster();

										// The shoot effect appears at the ArrowSocket entry of
										// m_dicSocket. The dictionary indexer throws if that key
										// is absent.
										clUIManager.ShootEffect(m_Unit.Visual.m_dicSocket["ArrowSocket"].position);
									}

									CSoundManager clSoundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
									CUnitManager clUnitManger = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
									clSoundManager.StopMotionSound(m_Unit.characterInfo.Index, "조준");
									clSoundManager.PlayMotionSound(m_Unit.characterInfo.Index, "발사", false, 0);

									Ray clRay = new Ray();
									Vector3 vecScreen = Vector3.zero;
									// Mage characters fire one missile per stored arrow. Their
									// targets are attackable units within m_fShootingRange,
									// measured in 2D.
									if (m_Unit.characterInfo.AttackType == stCardInfo.e_AttackType.mage)
									{
										float fTime = 0;
										if (m_Unit.PlayerUnit.m_iArrowCount > 0)
										{
											CUnit clFirstTarget = null;
											List<Vector3> lstTarget = new List<Vector3>();
											for (int iCount = 0; iCount < clUnitManger.UnitList.Count; ++iCount)
											{
												clFirstTarget = clUnitManger.UnitList[iCount];
												if (clUnitManger.AttackAble(m_Unit, clFirstTarget, true, true))
												{
													float fDistance = CDefine.GetDistance2D(m_Unit.move.curPos, clFirstTarget.move.curPos);
													if (fDistance <= m_Unit.PlayerUnit.m_fShootingRange)
													{
														lstTarget.Add(clFirstTarget.move.curPos);
													}
												}
											}

											CMissileManager clMissileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
											stMissileInfo stMissile = clMissileManager.GetMissileInfo(m_Unit.characterInfo.nMissileEffect);

											Vector3 vecSocket = m_Unit.Visual.m_dicSocket["ArrowSocket"].position;
											// The count is copied before the loop because each
											// launched missile lowers m_iArrowCount.
											byte iArrowCount = m_Unit.PlayerUnit.m_iArrowCount;
											for (byte iCount = 0; iCount < iArrowCount; ++iCount)
											{
												Vector3 vecTarget = Vector3.zero;
												byte iNum = 0;
												// Arrow i aims at target i while targets last, then
												// at a random one. With 3 arrows and 2 targets,
												// arrows 0 and 1 take targets 0 and 1 and arrow 2
												// picks at random. With no targets, every arrow aims
												// 50 units ahead of the pelvis.
												if (lstTarget.Count > 0)
												{
													if (lstTarget.Count <= iCount)
													{
														iNum = (byte)Random.Range(0, lstTarget.Count);
													}
													else
													{
														iNum = iCount;
													}
													vecTarget = lstTarget[iNum];
												}
												else
												{
													vecTarget = m_Unit.Visual.m_dicSocket["Pelvis"].position + m_Unit.Visual.m_dicSocket["Pelvis"].forward * 50;
												}

												// A missile key of 0 launches nothing, and
												// m_iArrowCount is then left as it was.
												if (stMissile.m_nKey != 0)
												{
													Vector3 vecVelocity = vecTarget - vecSocket;
													Vector3 vecNormalized = vecVelocity.normalized;
													Ray clTempRay = new Ray(vecSocket, vecNormalized);
													float fRange = 1.0f;
													float fPercent = CDefine.CalPercent(fRange, Time.time - m_fAimTime);
													SetAimPercent(fPercent);
													// If the active skill takes the shot, break leaves
													// the arrow loop, so the remaining arrows are not
													// fired this time.
													if (SkillShoot(clTempRay))
														break;

													float fX = 0;
													float fZ = 0;

													// Arrows cycle through three spawn offsets by iCount
													// % 3. Remainder 0 keeps the ray origin, 1 shifts
													// 0.5 units at +90 degrees, and 2 shifts 0.5 units
													// at 270 degrees. Arrows 0, 1, 2, 3 therefore get no
													// offset, 90, 270, then no offset again.
													byte iModularNum = (byte)Mathf.FloorToInt(iCount % 3);
													if (iModularNum == 0)
													{
														fX = 0;
													}
													else if (iModularNum == 1)
													{
														fX = 90;
														fZ = 0.5f;
													}
													else if (iModularNum == 2)
													{
														fX = 270;
														fZ = 0.5f;
													}

													Vector3 vecTargetRotation = clTempRay.origin;
													Vector3 vecTargetStatePos = clTempRay.origin + clTempRay.direction * 100;
													// The offset step is skipped only when fX is 0 and
													// the origin is exactly the world origin.
													if (fX != 0
														|| clTempRay.origin != Vector3.zero)
													{
														CDefine.m_fTempDegree = 360 - CDefine.CalDegree(vecTargetRotation.x, vecTargetRotation.z, vecTargetStatePos.x, vecTargetStatePos.z) + fX;
														vecTargetRotation.x = (-fZ * Mathf.Cos(CDefine.m_fTempDegree * Mathf.Deg2Rad)) + vecTargetRotation.x;
														vecTargetRotation.z = (fZ * Mathf.Sin(CDefine.m_fTempDegree * Mathf.Deg2Rad)) + vecTargetRotation.z;
													}

													// Each missile spawns 10 units along the ray and is
													// scheduled fTime later, so a burst of three fires
													// at +0, +0.1 and +0.2 s.
													clMissileManager.CreateMissile(
															m_Unit,
															clTempRay.origin + clTempRay.direction * 10,
															stMissile.m_nKey,
															stMissile.m_SoundStart,
															0,
															Time.time + fTime,
															"ArrowSocket",
															Vector3.zero,
															vecTargetRotation,
															CUnit.e_UnitType.user);

													--(m_Unit.PlayerUnit.m_iArrowCount);

													fTime += 0.1f;
												}
											}
										}
									}
									else
									{
										// Non-mage characters fire one missile along a ray chosen
										// by joypad type. The normal joypad aims from ArrowSocket
										// at the UI auto target, or 50 units ahead of the pelvis
										// when that target is Vector3.zero.
										if (CSingleton<CInput>.Instance.JoypadType == CInput.e_JoypadType.normal)
										{
											Vector3 vecTemp = m_Unit.Visual.m_dicSocket["ArrowSocket"].position;
											CUIManager clUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
											Vector3 vecTarget = clUIManager.m_clUIInfo.GetAutoTarget();
											if (vecTarget == Vector3.zero)
											{
												vecTarget = m_Unit.Visual.m_dicSocket["Pelvis"].position + this.transform.forward * 50;
											}
											Vector3 vecDir = vecTarget - vecTemp;
											Vector3 vecNormalizedDir = vecDir.normalized;
											clRay = new Ray(vecTemp, vecNormalizedDir);
										}
										else if (CSingleton<CInput>.Instance.JoypadType == CInput.e_JoypadType.movingShot
												|| CSingleton<CInput>.Instance.JoypadType == CInput.e_JoypadType.warmingUp)
										{
											// movingShot and warmingUp cast from the main camera
											// through the aim_set UI position and move the wind
											// hit effect there. A nonzero hit point from the unit
											// manager replaces that with a direct ray from
											// ArrowSocket.
											CUIManager clUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
											vecScreen = clUIManager.m_clUIInfo.GetLocalPosition("aim_set");

											clUIManager.m_clUIInfo.SetLocalPosition("Hit_wind_001_set", vecScreen);

											vecScreen = CDefine.ConvertPosUItoScreen(vecScreen);
											clRay = clCameraManager.GetCamera(CCameraManager.E_CAMERA.CAMERA_MAIN).ScreenPointToRay(vecScreen);

											Vector3 vecTarget = clUnitManger.GetHitPoint();
											if (vecTarget != Vector3.zero)
											{
												Vector3 vecTemp = m_Unit.Visual.m_dicSocket["ArrowSocket"].position;
												Vector3 vecDir = vecTarget - vecTemp;
												Vector3 vecNormalizedDir = vecDir.normalized;
												clRay = new Ray(vecTemp, vecNormalizedDir);
											}
										}
										else
										{
											// All other joypad types cast through the screen
											// centre.
											vecScreen.x = Screen.width * 0.5f;
											vecScreen.y = Screen.height * 0.5f;
											vecScreen.z = 0;
											clRay = clCameraManager.GetCamera(CCameraManager.E_CAMERA.CAMERA_MAIN).ScreenPointToRay(vecScreen);
										}

										float fRange = 1.0f;
										float fPercent = CDefine.CalPercent(fRange, Time.time - m_fAimTime);
										SetAimPercent(fPercent);
										// This break leaves the AttackShoot case itself. A skill
										// shot therefore skips the normal missile, the attack
										// count increment and hiding the arrow renderer.
										if (SkillShoot(clRay))
											break;

										CMissileManager clMissileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
										stMissileInfo stMissile = clMissileManager.GetMissileInfo(m_Unit.characterInfo.nMissileEffect);
										if (stMissile.m_nKey != 0)
										{
											// A range-attack passive may proc from a random roll
											// between 0 and 100. When it does, a launcher trigger
											// runs for fProc seconds, and a nonzero missile index
											// on the passive replaces the default missile.
											stSkillPassive clPassive = m_Unit.PlayerUnit.SkillRunPassive(
																								e_InvokeType.rangeAttack,
																								CSingleton<CRandomTable>.Instance.GetRandom(48, 0, 100));
											if (clPassive.skill_index != 0)
											{
												CTriggerManager clTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
												clTriggerManager.CreateTrigger(new CTriggerPassiveLauncher(Time.time, Time.time + clPassive.fProc, clPassive.skill_index));

												if (clPassive.nMissileIndex != 0)
												{
													stMissile = clMissileManager.GetMissileInfo(clPassive.nMissileIndex);
												}
											}

											clMissileManager.CreateMissile(
																	m_Unit,
																	clRay.origin + clRay.direction * 10,
																	stMissile.m_nKey,
																	stMissile.m_SoundStart,
																	0,
																	Time.time,
																	"ArrowSocket",
																	Vector3.zero,
																	Vector3.zero,
																	CUnit.e_UnitType.user);
										}
									}

									// The attack count grows only while playing and when the
									// previous event was not the result state.
									if (CSingleton<CState>.Instance.debug_current_state == CState.E_EVENT_STATES.ESTATE_PLAYING
										&& CSingleton<CState>.Instance.m_ePreviousEvent != CState.E_EVENT_STATES.ESTATE_RESULT)
									{
										++(m_Unit.PlayerUnit.m_iAttackCount);
									}

									if (m_Unit.characterInfo.Index == 2)
									{
										CVisualManager clStartManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
										clStartManager.RendererEnable(m_Unit.Visual.nVisualIndex, "arrow", false);
									}
								}
								break;

							case e_State.AttackReload:
								{
									// Reload schedules the normal camera view half a second later.
									SetAnimState(120, false);
									CTriggerManager clTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
									clTriggerManager.CreateTrigger(new CTriggerPlayingCameraView(Time.time + 0.5f, 0, CCameraManager.e_PlayingCameraView.normal));
								}
								break;

							case e_State.Roll:
								{
									// Roll turns off every collision on the unit. The exit block
									// below re-enables body collision for one hit and adds brief
									// invincibility.
									CTriggerManager clTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
									clTriggerManager.CreateTrigger(new CTriggerPlayingCameraView(Time.time + 0.5f, 0, CCameraManager.e_PlayingCameraView.normal));

									// Roll speed is running speed times the roll multiplier, for
									// example 1.2 × 1.5 = 1.8. With zero running speed, the speed
									// 1 set on entry stays.
									if (m_Unit.PlayerUnit.m_fUserUnitRunningSpeed != 0)
									{
										SetSpeed(m_Unit.PlayerUnit.m_fUserUnitRunningSpeed * m_Unit.PlayerUnit.m_fUserUnitRollSpeed);
									}

									CSoundManager clSoundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
									clSoundManager.PlayMotionSound(m_Unit.characterInfo.Index, "회피", false, 0);

									m_Unit.EnableAllCollision(false);

									SetAnimState(0, false);

									if (m_Unit.UnitType == CUnit.e_UnitType.user)
									{
										CUIManager clUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
										// A tap count of exactly 1 on Joystick_move makes the roll
										// follow the joystick's current position at full move
										// speed.
										var bFlickAir = clUIManager.m_clUIInfo.GetUIJoystickTabCount("Joystick_move") == 1;

										CDefine.JOYSTICK_VALUE = clUIManager.m_clUIInfo.GetUIJoystickPosition("Joystick_move");
										if (bFlickAir)
										{
											m_Unit.move.m_fCurrentMoveSpeed = 1;
											m_Unit.move.keyDir = m_Unit.move.axis = CDefine.JOYSTICK_VALUE;
										}
									}

									// Except under plain deerHunter, the roll's sideways input is
									// the key direction's x, or 1 when that is 0.
									if (CSingleton<CInput>.Instance.JoypadType != CInput.e_JoypadType.deerHunter)
									{
										if (m_Unit.move.keyDir.x == 0)
										{
											m_fRollMoveX = 1.0f;
										}
										else
										{
											m_fRollMoveX = m_Unit.move.keyDir.x;
										}
									}

									CVisualManager clStartManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
									// The visual turns to face the movement axis; a zero axis
									// keeps the current facing.
									if (m_Unit.move.axis != Vector2.zero)
									{
										CDefine.m_fTempDegree = 360 - CDefine.CalDegree(0, 0, -m_Unit.move.axis.y, m_Unit.move.axis.x);
										clStartManager.ResetRotation(m_Unit.Visual.nVisualIndex);
										clStartManager.SetRotation(m_Unit.Visual.nVisualIndex, new Vector3(0, CDefine.m_fTempDegree, 0));
									}

									PlayRaise();

									m_Unit.PlayerUnit.m_bMagicBarrierAbsorbed = false;
									// When the roll begins, a held skill in any slot other than
									// 255 is told its shot failed.
									if (m_Unit.PlayerUnit.m_bUseSkillSlot != 255)
									{
										CPlayerSkill clSkill = m_Unit.PlayerUnit.GetHavePlayerSkill(m_Unit.PlayerUnit.m_bUseSkillSlot);
										if (clSkill != null)
										{
											clSkill.ShootFailProcess();
										}
									}
								}
								break;

							case e_State.Attack:
							case e_State.Attack2:
							case e_State.Attack3:
							case e_State.Attack4:
							case e_State.Attack5:
								{
									// Melee attacks play at attack speed with both trails on.
									SetSpeed(m_Unit.UnitInfo.fAps);

									if (m_WeaponTrail != null)
										m_WeaponTrail.Emit = true;
									if (m_WeaponTrail2 != null)
										m_WeaponTrail2.Emit = true;

									CSoundManager clSoundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
									// The sound key appends a number computed from the state's
									// enum value, using offset 10 for Attack and 14 for the
									// others. Attack4 and Attack5 pass 0.1 as the last argument
									// instead of 0.
									if (eState == e_State.Attack)
									{
										clSoundManager.PlayMotionSound(m_Unit.characterInfo.Index, "공격" + (((int)eState - 10) + 1), false, 0);
									}
									else if (eState == e_State.Attack4 || eState == e_State.Attack5)
									{
										clSoundManager.PlayMotionSound(m_Unit.characterInfo.Index, "공격" + (((int)eState - 14) + 1), false, 0.1f);
									}
									else
									{
										clSoundManager.PlayMotionSound(m_Unit.characterInfo.Index, "공격" + (((int)eState - 14) + 1), false, 0);
									}

									SetAnimState(120, false);

									CTriggerManager clTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);

									CUnitManager clUnitManger = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
									// An enemy closer than 3 units turns the unit toward it. The
									// move axis is cleared so input does not turn it back.
									CUnit pbClosestUnit = clUnitManger.SearchToNearestEnemy(m_Unit, false, true);
									if (pbClosestUnit != null)
									{
										if (Vector3.Distance(m_Unit.move.curPos, pbClosestUnit.move.curPos) < 3.0f)
										{
											m_Unit.SetTargetRotation(m_Unit.Visual.m_dicSocket["Pelvis"].position, pbClosestUnit.move.curPos);
											m_Unit.move.axis = Vector2.zero;
										}
									}

									// The weapon collider closes now and a trigger reopens it
									// after talentStart seconds, or 20 % of the clip when
									// talentStart is 0, divided by GetSpeed when nonzero. A 1 s
									// clip with talentStart 0 and speed 2 opens after 0.1 s.
									m_Unit.EnableCollision(CCollisionProcess.e_CollisionPart.WEAPON, false, 0);
									float fDelay = m_Unit.characterInfo.talentStart;
									if (fDelay == 0)
									{
										fDelay = m_Unit.m_fAttackTimeMax * 0.2f;
									}
									if (GetSpeed() != 0)
									{
										fDelay /= GetSpeed();
									}

									// Older collision triggers for this unit are removed first so
									// an earlier swing cannot toggle the weapon during this one.
									clTriggerManager.RemoveTrigger(m_Unit.UnitIndex, typeof(CTriggerEnableCollision));
									clTriggerManager.CreateTrigger(new CTriggerEnableCollision(Time.time + fDelay, 0, m_Unit.UnitIndex, CCollisionProcess.e_CollisionPart.WEAPON, true, (int)eState));

									// The close time is talentEnd, or the full clip length when
									// that is 0, also divided by the speed; a 1 s clip at speed 2
									// closes after 0.5 s. The hit list is cleared so this swing
									// can hit units struck before.
									fDelay = m_Unit.characterInfo.talentEnd;
									if (fDelay == 0)
									{
										fDelay = m_Unit.m_fAttackTimeMax;
									}
									if (GetSpeed() != 0)
									{
										fDelay /= GetSpeed();
									}

									m_Unit.PlayerUnit.m_listHitUnitNum.Clear();
									clTriggerManager.CreateTrigger(new CTriggerEnableCollision(Time.time + fDelay, 0, m_Unit.UnitIndex, CCollisionProcess.e_CollisionPart.WEAPON, false, 0));
								}
								break;

							case e_State.Skill1:
							case e_State.Skill2:
							case e_State.Skill3:
							case e_State.Upgrade1:
							case e_State.Upgrade2:
							case e_State.Upgrade3:
								{
									SetSpeed(m_Unit.UnitInfo.fAps);

									SetAnimState(120, false);

									if (m_WeaponTrail != null)
										m_WeaponTrail.Emit = true;
									if (m_WeaponTrail2 != null)
										m_WeaponTrail2.Emit = true;

									// Skills and upgrades run at attack speed with trails on, and
									// character index 2 shows its arrow.
									if (m_Unit.characterInfo.Index == 2)
									{
										CVisualManager clStartManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
										clStartManager.RendererEnable(m_Unit.Visual.nVisualIndex, "arrow", true);
									}
								}
								break;

							case e_State.DashStart:
								{
									SetAnimState(120, false);

									CUnitManager clUnitManger = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
									CUnit pbTarget = clUnitManger.GetUnit(m_Unit.PlayerUnit.dashMonsterUID);
									// If no unit matches dashMonsterUID, nothing moves and no
									// follow-up state is scheduled.
									if (pbTarget != null)
									{
										m_Unit.SetTargetRotation(m_Unit.Visual.m_dicSocket["Pelvis"].position, pbTarget.move.curPos);
										m_Unit.move.axis = Vector2.zero;

										// The dash covers the distance to the target minus 1 unit,
										// plus 0.5 for character index 4, at 20 units per second.
										// A target 11 units away gives 10 units in 0.5 s.
										float fDistance = Vector3.Distance(m_Unit.move.curPos, pbTarget.move.curPos) - 1.0f;
										if (m_Unit.characterInfo.Index == 4)
											fDistance += 0.5f;
										float fActionTime = fDistance / 20;
										// The end point lies fDistance from the unit along the
										// angle CalDegree returns toward the target, kept in the
										// shared CDefine temporaries.
										CDefine.m_fTempDegree = 360 - CDefine.CalDegree(m_Unit.move.curPos.x, m_Unit.move.curPos.z, pbTarget.move.curPos.x, pbTarget.move.curPos.z);
										CDefine.m_vecTempPos = Vector3.zero;
										CDefine.m_vecTempPos.x = (-fDistance * Mathf.Cos(CDefine.m_fTempDegree * Mathf.Deg2Rad)) + m_Unit.move.curPos.x;
										CDefine.m_vecTempPos.z = (fDistance * Mathf.Sin(CDefine.m_fTempDegree * Mathf.Deg2Rad)) + m_Unit.move.curPos.z;
										CTriggerManager clTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
										clTriggerManager.CreateTrigger(new CTriggerMove(Time.time, fActionTime, m_Unit.UnitIndex, m_Unit.move.curPos, CDefine.m_vecTempPos, true));

										// When the move finishes, a trigger requests anim state
										// 53.
										clTriggerManager.CreateTrigger(new CTriggerAnimStateChange(Time.time + fActionTime, 0, m_Unit.UnitIndex, 53, false));

										PlayRaise();
									}
								}
								break;

							case e_State.DashEnd:
								{
									SetSpeed(m_Unit.UnitInfo.fAps);
									SetAnimState(120, false);

									if (m_WeaponTrail != null)
										m_WeaponTrail.Emit = true;
									if (m_WeaponTrail2 != null)
										m_WeaponTrail2.Emit = true;

									CSoundManager clSoundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
									clSoundManager.PlayMotionSound(m_Unit.characterInfo.Index, "공격" + 1, false, 0);

									m_Unit.EnableCollision(CCollisionProcess.e_CollisionPart.WEAPON, false, 0);
									// Unlike Attack, a zero talentStart is not replaced, so the
									// weapon opens as soon as the trigger fires. The close time
									// falls back to the clip length as in Attack.
									float fDelay = m_Unit.characterInfo.talentStart;
									if (GetSpeed() != 0)
									{
										fDelay /= GetSpeed();
									}

									CTriggerManager clTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
									clTriggerManager.RemoveTrigger(m_Unit.UnitIndex, typeof(CTriggerEnableCollision));
									clTriggerManager.CreateTrigger(new CTriggerEnableCollision(Time.time + fDelay, 0, m_Unit.UnitIndex, CCollisionProcess.e_CollisionPart.WEAPON, true, 10));

									fDelay = m_Unit.characterInfo.talentEnd;
									if (fDelay == 0)
									{
										fDelay = m_Unit.m_fAttackTimeMax;
									}
									if (GetSpeed() != 0)
									{
										fDelay /= GetSpeed();
									}
									clTriggerManager.CreateTrigger(new CTriggerEnableCollision(Time.time + fDelay, 0, m_Unit.UnitIndex, CCollisionProcess.e_CollisionPart.WEAPON, false, 0));
								}
								break;

							case e_State.Hit:
							case e_State.HitByAttack:
								{
									CSoundManager clSoundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
									// Both hit states play the same hit sound for the character.
									clSoundManager.PlayMotionSound(m_Unit.characterInfo.Index, "피격", false, 0);

									SetAnimState(120, false);
								}
								break;

							case e_State.Die:
							case e_State.Win:
							case e_State.Lose:
								{
									SetAnimState(120, false);
								}
								break;
						}

						// None is left out so m_ePreviousState always holds the last real state.
						if (eState != e_State.None)
						{
							m_ePreviousState = eState;
						}
					}

					// Exit block: compares the previously played motion with the new state once
					// per change, then records the new one.
					if (m_iPreviousPlayedMotion != (int)eState)
					{
						// Leaving melee attacks for a non-melee state resets the sub-state,
						// cancels pending collision triggers and closes the weapon collider.
						if (AttackMeleeMotion((e_State)m_iPreviousPlayedMotion) && !AttackMeleeMotion(eState))
						{
							m_Unit.SetAnimSubState(0);
							CTriggerManager clTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
							clTriggerManager.RemoveTrigger(m_Unit.UnitIndex, typeof(CTriggerEnableCollision));

							m_Unit.EnableCollision(CCollisionProcess.e_CollisionPart.WEAPON, false, 0);
						}

						// Character index 2 hides its arrow once no attack motion is playing.
						if (m_Unit.characterInfo.Index == 2 && AttackTotalMotion((e_State)m_iPreviousPlayedMotion) && !AttackTotalMotion(eState))
						{
							CVisualManager clStartManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
							clStartManager.RendererEnable(m_Unit.Visual.nVisualIndex, "arrow", false);
						}

						// The checks against 6, 9 and 8 compare the previous motion's integer
						// value directly.
						if (m_iPreviousPlayedMotion == 6 && eState != e_State.AttackShoot)
						{
							if (m_Unit.characterInfo.Index == 1)
							{
								m_Unit.SetAnimSubState(0);
							}
						}

						if (m_iPreviousPlayedMotion == 9 && eState != e_State.Hit)
						{
							m_Unit.PlayerUnit.m_bRollMoveX = false;
						}

						// Leaving motion 8 for anything but Roll restores Run or attack speed and
						// clears roll sideways movement. It also re-enables body collision for one
						// hit and pushes hit invincibility to at least 0.03 s from now, without
						// shortening a longer one.
						if (m_iPreviousPlayedMotion == 8 && eState != e_State.Roll)
						{
							if (eState == e_State.Run)
							{
								SetSpeed(m_Unit.PlayerUnit.m_fSpeed);
							}
							else if (AttackTotalMotion(eState))
							{
								SetSpeed(m_Unit.UnitInfo.fAps);
							}

							m_Unit.PlayerUnit.m_bRollMoveX = false;
							m_Unit.EnableOnOneHitCollision(CCollisionProcess.e_CollisionPart.BODY);
							if (m_Unit.PlayerUnit.m_fHitInvincibilityEndTime < Time.time)
							{
								m_Unit.PlayerUnit.m_fHitInvincibilityEndTime = Time.time + 0.03f;
							}
						}

						m_iPreviousPlayedMotion = (int)eState;
					}

					// Per-frame block: runs on every frame for the current state.
					switch (eState)
					{
						case e_State.AttackReady:
						case e_State.AttackIdle:
						case e_State.AttackShoot:
							{
								// Unless the unit is stopped, aiming states keep it facing the UI
								// auto target; Vector3.zero means there is none.
								if (!m_Unit.PlayerUnit.m_bStop)
								{
									CUIManager clUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
									if (clUIManager.m_clUIInfo.GetAutoTarget() != Vector3.zero)
									{
										m_Unit.SetTargetRotation(m_Unit.Visual.m_dicSocket["Pelvis"].position, clUIManager.m_clUIInfo.GetAutoTarget());
										m_Unit.move.axis = Vector2.zero;
									}
								}
							}
							break;

						case e_State.Idle:
						case e_State.Run:
							{
								// Character index 3 holding skill 116 skips the movement handling
								// in Idle and Run.
								if (m_Unit.characterInfo.Index == 3 && m_Unit.PlayerUnit.GetHavePlayerSkill(116) != null)
								{
									break;
								}

								if (!m_Unit.PlayerUnit.m_bStop)
								{
									if (m_Unit.move.axis != Vector2.zero)
									{
										CDefine.m_fTempDegree = 360 - CDefine.CalDegree(0, 0, -m_Unit.move.axis.y, m_Unit.move.axis.x);
										CVisualManager clStartManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
										clStartManager.ResetRotation(m_Unit.Visual.nVisualIndex);
										clStartManager.SetRotation(m_Unit.Visual.nVisualIndex, new Vector3(0, CDefine.m_fTempDegree, 0));
									}

									// Move speed and key direction feed the animator's blend
									// parameters every frame.
									SetMoveSpeed(m_Unit.move.m_fCurrentMoveSpeed);
									SetMoveX(m_Unit.move.keyDir.x);
									SetMoveZ(m_Unit.move.keyDir.y);
									// While moving, the looping run sound plays and a raise effect
									// spawns each time m_fRollTime passes 0.3 s, about every 19
									// frames at 60 fps. When still, both the run and walk sounds
									// are stopped.
									if (m_Unit.move.m_fCurrentMoveSpeed != 0)
									{
										CSoundManager clSoundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
										clSoundManager.PlayMotionSound(m_Unit.characterInfo.Index, "달리기", true, 0);

										m_fRollTime += Time.deltaTime;
										if (m_fRollTime > 0.3f)
										{
											m_fRollTime = 0;
											PlayRaise();
										}
									}
									else
									{
										CSoundManager clSoundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
										clSoundManager.StopMotionSound(m_Unit.characterInfo.Index, "달리기");
										clSoundManager.StopMotionSound(m_Unit.characterInfo.Index, "걷기");
									}
								}
							}
							break;

						case e_State.Roll:
							{
								// Roll always moves at speed 1, sideways by m_fRollMoveX.
								SetMoveSpeed(1);
								SetMoveX(m_fRollMoveX);
							}
							break;
					}

					// Invincibility blinking runs every frame for user units in gameplay.
					UnBeatableTimeColor();
				}
				break;
		}
	}

	void FixedUpdate()
	{
		if (m_Animator == null)
			return;

		if (m_Unit == null)
			return;

		CVisualControl clVisualControl = (CVisualControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_VISUAL_CONTROL);
		if (CSingletonMono<CGamePlay>.Instance == null)
			return;

		// Regeneration runs in fixed steps and only during gameplay.
		RecoverHP();
		RecoverSkillGage();
		// The roll counter grows by the fixed time step and is capped at rollMaxCount.
		m_Unit.PlayerUnit.elapsedRollCount = Mathf.Min(m_Unit.PlayerUnit.elapsedRollCount + Time.deltaTime, m_Unit.PlayerUnit.rollMaxCount);
	}

	/// <summary>
	/// Heals m_fRecoverHP once per 10 s of game time, capped at max HP. At full HP the timer
	/// restarts every step, so the first heal comes 10 s after HP first drops below maximum. Dead
	/// units and zero regeneration skip it.
	/// </summary>
	private void RecoverHP()
	{
		if (m_Unit.die)
			return;

		if (m_Unit.PlayerUnit.m_fRecoverHP == 0)
			return;

		if (m_Unit.UnitInfo.fMaxHP == m_Unit.UnitInfo.fHp)
		{
			m_fActionTime = Time.time;
			return;
		}

		if (m_fActionTime + 10 < Time.time)
		{
			m_fActionTime = Time.time;
			m_Unit.UnitInfo.fHp += m_Unit.PlayerUnit.m_fRecoverHP;
			if (m_Unit.UnitInfo.fMaxHP < m_Unit.UnitInfo.fHp)
			{
				m_Unit.UnitInfo.fHp = m_Unit.UnitInfo.fMaxHP;
			}

			CUIManager clUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
			clUIManager.UpdateHPBarLabel(m_Unit, 0);

			if (m_Unit.UnitType == CUnit.e_UnitType.user
				&& ((m_Unit.UnitInfo.fHp  - m_Unit.PlayerUnit.m_fRecoverHP) / m_Unit.UnitInfo.fHp)  * 100 <= 30
				&& (m_Unit.UnitInfo.fHp / m_Unit.UnitInfo.fHp) * 100 > 30)
			{
				clUIManager.UpdateFXBlood(m_Unit);
			}
		}
	}

	/// <summary>
	/// Charges the gauge by the elapsed step, then refreshes its UI. It does so only while playing,
	/// not while the previous event is boss-appear, and not when the unit is dead.
	/// </summary>
	private void RecoverSkillGage()
	{
		if (CSingleton<CState>.Instance.debug_current_state != CState.E_EVENT_STATES.ESTATE_PLAYING)
		{
			return;
		}

		if (CSingleton<CState>.Instance.m_ePreviousEvent == CState.E_EVENT_STATES.ESTATE_BOSS_APPEAR)
		{
			return;
		}
		
		if (m_Unit.die)
			return;

		m_Unit.PlayerUnit.ChargeSkillGage(Time.deltaTime);

		CUIManager clUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
		clUIManager.UpdateSkillGageUI(m_Unit);
	}

	/// <summary>
	/// Resets auto-fire when the defender is a user unit, a touch has been recorded and the last
	/// hit type was not a unit. The collision and ray arguments are not read.
	/// </summary>
	void NormalAttack(CUnit _clDefender, CCollisionProcess _cCollisionProcess, Ray _clRay)
	{
		CUnitManager clUnitManger = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		if (_clDefender.UnitType == CUnit.e_UnitType.user
			&& CSingleton<CInput>.Instance.GetLastTouchTime() != 0
			&& clUnitManger.GetHitType() != CCollisionProcess.cHitInfo.e_Type.unit)
		{
			CUIManager clUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
			clUIManager.m_clUIInfo.ResetAutoFire();
		}
	}

	/// <summary>
	/// While invincible, alpha flips between 0.55 and 1 whenever more than 0.04 s has built up,
	/// every third frame at 60 fps. After invincibility ends, alpha 1 is written once.
	/// </summary>
	public void UnBeatableTimeColor()
	{
		CVisualControl clVisualControl = (CVisualControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_VISUAL_CONTROL);
		if (CSingletonMono<CGamePlay>.Instance == null)
			return;

		if (Time.time < m_Unit.PlayerUnit.m_fDamageInvincibilityEndTime)
		{
			m_fNextPlayTime += Time.deltaTime;
			if (m_fNextPlayTime > 0.04f)
			{
				m_fNextPlayTime = 0;
				if (!m_bEnableBlink)
				{
					CVisualManager clVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
					clVisualManager.SetSkinnedMeshTextureAlpha(m_Unit.Visual.nVisualIndex, "_Color", 0.55f);
				}
				else
				{
					CVisualManager clVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
					clVisualManager.SetSkinnedMeshTextureAlpha(m_Unit.Visual.nVisualIndex, "_Color", 1);
				}
				m_bEnableBlink = !m_bEnableBlink;
			}
			m_blinkTimeColorCompleted = false;
		}
		else if (!m_blinkTimeColorCompleted)
		{
			CVisualManager clVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
			clVisualManager.SetSkinnedMeshTextureAlpha(m_Unit.Visual.nVisualIndex, "_Color", 1);
			m_blinkTimeColorCompleted = true;
		}
	}

	/// <summary>
	/// Returns true only when the active slot holds a skill and its Shoot accepts the ray. It then
	/// runs the after-shot step, calls RemoveSkillLeaveMaxSkillSlot and refreshes the gauge UI;
	/// callers skip the normal missile on true.
	/// </summary>
	bool SkillShoot(Ray _clRay)
	{
		CPlayerSkill clCurrentSkill = m_Unit.PlayerUnit.GetHavePlayerSkill(m_Unit.PlayerUnit.m_bUseSkillSlot);
		if (clCurrentSkill == null)
			return false;

		if (clCurrentSkill.Shoot(_clRay))
		{
			clCurrentSkill.ShootAfterProcess();
			m_Unit.PlayerUnit.RemoveSkillLeaveMaxSkillSlot();

			CUIManager clUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
			clUIManager.UpdateSkillGageUI(m_Unit);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Restores the shader and turns off weak points on each stored monster, skipping null entries,
	/// then empties the dictionary and reverts the aim_round colour.
	/// </summary>
	private void ResetOutLineMonster()
	{
		CVisualManager clStartManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
		foreach (int iKey in m_dicOutLineMonster.Keys)
		{
			CUnit clUnit = m_dicOutLineMonster[iKey];
			if (clUnit != null)
			{
				clStartManager.RestoreShader(clUnit.Visual.nVisualIndex);
				clUnit.EnableWeekPoint(false);
			}
		}
		m_dicOutLineMonster.Clear();

		CUIManager clUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
		clUIManager.m_clUIInfo.RevertOriginalColor("aim_round", true);
	}

	/// <summary>
	/// Spawns the raise FX at the pelvis socket and turns it to match this unit's current rotation.
	/// Run and Roll entry call it, and so does the moving timer.
	/// </summary>
	public void PlayRaise()
	{
		CUIManager clUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
		CVisual clVisual = clUIManager.AddDamageFX("Prefabs/FX/FX_Raise", m_Unit.Visual.m_dicSocket["Pelvis"].position, 0, 0, false, true);
		CVisualManager clStartManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
		clStartManager.ResetRotation(clVisual.nVisualIndex);
		clStartManager.SetRotation(clVisual.nVisualIndex, this.transform.rotation);
	}

	/// <summary>
	/// Reapplies the animation speed for the given state, or for the current one when None is
	/// passed. Attack states use fAps, Run uses the same rule as Run entry, and any other state
	/// gets 1. Roll changes speed only when running speed is nonzero.
	/// </summary>
	public void SetUserCurrentMotionSpeed(e_State _eMotion = e_State.None)
	{
		e_State eMotion = GetAnimState();
		if (_eMotion != e_State.None)
		{
			eMotion = _eMotion;
		}

		switch (eMotion)
		{
			case e_State.AttackReady:
			case e_State.AttackIdle:
			case e_State.AttackShoot:
			case e_State.Attack:
			case e_State.Attack2:
			case e_State.Attack3:
			case e_State.Attack4:
			case e_State.Attack5:
			case e_State.Skill1:
			case e_State.Skill2:
			case e_State.Skill3:
			case e_State.Upgrade1:
			case e_State.Upgrade2:
			case e_State.Upgrade3:
			case e_State.DashEnd:
				{
					SetSpeed(m_Unit.UnitInfo.fAps);
				}
				break;

			case e_State.Roll:
				{
					if (m_Unit.PlayerUnit.m_fUserUnitRunningSpeed != 0)
					{
						SetSpeed(m_Unit.PlayerUnit.m_fUserUnitRunningSpeed * m_Unit.PlayerUnit.m_fUserUnitRollSpeed);
					}
				}
				break;

			case e_State.Run:
				{
					SetSpeed(m_Unit.PlayerUnit.m_fSpeed);
					if (m_Unit.PlayerUnit.m_fUserUnitRunningSpeed != 0)
					{
						SetSpeed(m_Unit.PlayerUnit.m_fUserUnitRunningSpeed);
					}
				}
				break;

			default:
				{
					SetSpeed(1);
				}
				break;
		}
	}

	/// <summary>
	/// Writes both the key direction's x and m_fRollMoveX, so the next Roll frame and movement
	/// input agree.
	/// </summary>
	public void SetRollMoveX(float _fX)
	{
		m_Unit.move.keyDir.x = _fX;
		m_fRollMoveX = _fX;
	}
}
