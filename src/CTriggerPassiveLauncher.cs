/*
 * Applies one passive skill to the user unit, all at once in Start, using the entry that the skill
 * control returns for passiveID. Depending on that entry, Start plays an invoke effect, grants
 * invincibility or sets the damage modifier dxr, adds gauge to the active skill, shows a comment,
 * plays a sound and attaches a special effect chosen by invoke type. Each visual it attaches is
 * passed to a new CTriggerSetUseVisual trigger, which is timed to run later. OnDestroy resets only
 * dxr; every other change stays.
 */
using UnityEngine;

// 패시브 발동
public class CTriggerPassiveLauncher : CTrigger {
    int passiveID;

    /// <summary>
    /// The passive id also goes to the base constructor as a third argument.
    /// </summary>
    public CTriggerPassiveLauncher(float _start_time, float _end_time, int _passive_id) : base(_start_time, _end_time, _passive_id) {
        passiveID = _passive_id;
    }

    public override void Start() {
        // Start applies the passive only while the game is in the playing state.
        if (CSingleton<CState>.Instance.debug_current_state != CState.E_EVENT_STATES.ESTATE_PLAYING) {
            return;
        }

        CSkillControl skillController = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);

        // 패시브 정보 가져오기
        stSkillPassive skillPassive = skillController.GetSkillPassive(passiveID);
        // An entry with a zero skill_index stops Start before anything is applied.
        if (skillPassive.skill_index == 0) {
            return;
        }

        CUnitManager unitManager = ((CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER));

        // 유저 유닛 가져오기
        CUnit userUnit = unitManager.GetUserUnit();

        if (userUnit == null) {
            return;
        }

        CUIManager uiManager = ((CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER));

        // The visual manager is fetched under the MI_START_INIT id.
        CVisualManager visualManager = ((CVisualManager)Manager(CManager.EManagerID.MI_START_INIT));
        CTriggerManager triggerManager = ((CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER));

        // 패시브 이펙트 ID
        if (skillPassive.strInvokeEffect != string.Empty) {
            // The effect is created with a zero position and rotation and then attached by index
            // to the user unit's visual, under the name of its fx root.
            CVisual visual = visualManager.AddNotUseVisual(skillPassive.strInvokeEffect, false, Vector3.zero, default(Quaternion), false);
            if (visual != null) {
                visualManager.Attach(userUnit.Visual.nVisualIndex, visual.nVisualIndex, userUnit.Visual.m_fxRoot.name);

                // 파티클 재생 지속 시간
                float playTime = 0f;

                // 지속 시간이 0 이면
                if (playTime == 0f) {
                    // 재생 시간 가져오기
                    playTime = visualManager.GetParticleDurationTime(visual.nVisualIndex);

                    // 그래도 0 이면
                    if (playTime == 0) {
                        // 테스트 값
                        playTime = 2f;
                    }
                }

                // Schedules a CTriggerSetUseVisual for the effect's visual index to start once the
                // effect has played: its particle duration, or 2 seconds if that reports 0.
                triggerManager.CreateTrigger(new CTriggerSetUseVisual(Time.time + playTime, 0f, visual.nVisualIndex, false));
            }
        }

        // 버프 시간 설정
        if (skillPassive.nDamageIncrease > 0f) {
            // 버프 무적이면
            if (skillPassive.nDamageIncrease == 1f) {
                // 버프 무적 시간 가져오기
                float buffInvincibleEndPassTime = Time.time + skillPassive.fProc;

                // 버프 무적 시간이 크면
                if (userUnit.PlayerUnit.InvincibleTime < buffInvincibleEndPassTime) {
                    // Invincibility is only extended, never shortened: with Time.time 10 and fProc
                    // 3 the end becomes 13, but an existing InvincibleTime of 15 is kept.
                    userUnit.PlayerUnit.InvincibleTime = buffInvincibleEndPassTime;
                }
            }
                // 버프 무적이 아니면
            else {
                // 데미지 증감치 설정
                userUnit.PlayerUnit.dxr = skillPassive.nDamageIncrease;
            }
        }

        // 버프 트랜스 포인트 증가 값이 있으면
        if (skillPassive.byCharge > 0) {
            // Adds byCharge to the gauge of the equipped skill whose index matches the active
            // skill, and stops at the first match.
            CPlayerSkill playerSkill = userUnit.PlayerUnit.GetActivePlayerSkill();

            // 캐릭터 스킬 개수 만큼 돌린다
            for (byte i = 0; i < userUnit.PlayerUnit.m_listEquipSkill.Count; ++i) {
                // 같은 스킬 이면
                if (playerSkill.stSI.skill_index == userUnit.PlayerUnit.m_listEquipSkill[(int)i].m_iSkillIndex) {
                    userUnit.PlayerUnit.m_listEquipSkill[(int)i].m_fGauge_Current += skillPassive.byCharge;
                    break;
                }
            }
        }

        // For activeSkill passives the comment's arguments come from the active skill, and no
        // comment is shown when no skill is active.
        if (skillPassive.n_commentCode != 0) {
            // 이벤트 컨트롤 가져오기(UI 정보 얻기위해)
            CEventControl eventController = (CEventControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_EVENT_CONTROL);

            // 액티브 스킬 발동이 아니면
            if (skillPassive.invokeType != e_InvokeType.activeSkill) {
                eventController.SetSelectComment(skillPassive.n_commentCode, 0, false);
            }
            else {
                // 플레이어가 사용하고 있는 스킬 정보
                CPlayerSkill playerSkill = userUnit.PlayerUnit.GetActivePlayerSkill();
                if (playerSkill != null) {
                    // 버프 스킬 트랜스 게이지를 채우는 패시브 스킬이면
                    if (skillPassive.byCharge > 0) {
                        // 트랜스 관련 UI 보여주기
                        eventController.SetSelectComment(skillPassive.n_commentCode, 0, true);
                    }
                    else {
                        // 스킬 타입 알려줌
                        eventController.SetSelectComment(skillPassive.n_commentCode, (int)playerSkill.stSI.enumType, false);
                    }
                }
            }
        }

        // 사운드 매니저 가져오기
        if (skillPassive.strSound != string.Empty) {
            CSoundManager soundManager = ((CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER));

            // 사운드 재생
            soundManager.Play(skillPassive.strSound, false);
        }

        // Only the assailant and rangeAttack invoke types attach a special effect; for any other
        // type the switch does nothing.
        switch (skillPassive.invokeType) {
            // 어택커에게 붙이기
            case e_InvokeType.assailant:
                if (skillPassive.strSpecialEffect != string.Empty) {
                    // HP 바에 이펙트 붙이기
                    short visual = uiManager.AddHeadFx(userUnit, skillPassive.strSpecialEffect, "Bip01", 1.5f, false);

                    // The head effect is released after fProc seconds through its short visual id.
                    triggerManager.CreateTrigger(new CTriggerSetUseVisual(Time.time + skillPassive.fProc, 0f, visual, false));
                }
            break;
            // 유닛에 이펙트 붙이기
            case e_InvokeType.rangeAttack:
                if (skillPassive.strSpecialEffect != string.Empty) {
                    CVisual visual = visualManager.AddNotUseVisual(skillPassive.strSpecialEffect, false, userUnit.move.curPos, default(Quaternion), false);

                    if (visual != null) {
                        visualManager.Attach(userUnit.Visual.nVisualIndex, visual.nVisualIndex, userUnit.Visual.m_fxRoot.name);
                        // This effect plays its "Resurrection" animation and is scheduled for
                        // release 2 seconds later, whatever fProc is.
                        visualManager.AnimationPlay(visual.nVisualIndex, "Resurrection");

                        triggerManager.CreateTrigger(new CTriggerSetUseVisual(Time.time + 2f, 0f, visual.nVisualIndex, false));
                    }
                }
            break;
        } // switch
    }

    /// <summary>
    /// Resets dxr to 0 whatever Start set it to; invincibility time, gauge and visuals are left as
    /// they are.
    /// </summary>
    public override void OnDestroy() {
        CUnitManager unitManager = ((CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER));

        // 유저 유닛 가져오기
        CUnit userUnit = unitManager.GetUserUnit();

        if (userUnit == null) {
            return;
        }

        // 데미지 증감치 초기화
        userUnit.PlayerUnit.dxr = 0f;
    }

    public override void Update() {
    }
}
