using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A skill driven by Update rather than by Shoot. It first makes the owner enter the skill's
/// animation state. Once, it aims a ray at the auto target and schedules the first shot. It then
/// fires shots on a timer, and it ends the skill as soon as the animation leaves that state. A hit
/// schedules a follow-up trigger, and damage splashes to units within the level's nAttackDist of
/// the target.
/// </summary>
public class CPlayerSkillIceArrow : CPlayerSkill
{
    /// <summary>
    /// These flags mark progress through Update's steps; Start sets them back to false so that each
    /// use begins from the first step.
    /// </summary>
    bool m_bExecutedPlayAnim;
    bool m_bExecutedActiveShoot;
    bool m_bFinishShootCondition;
    /// <summary>
    /// Shots fired beyond the first; the level's nAddDamage sets the total number of shots.
    /// </summary>
    byte m_bRunShootCount;
    float m_fShootDelay;
    CAnimatorController.e_State m_eSkillAnimState;
    Ray m_rayWhenShootCondition;
    /// <summary>
    /// The Time.time after which the next shot may fire.
    /// </summary>
    float m_fReservationWhenShootCondition;
    public CPlayerSkillIceArrow()
        : base()
    {
    }

    /// <summary>
    /// Resets the state machine and picks the animation for this use: Upgrade1 when the level's
    /// nLevel is above 0, otherwise Skill1.
    /// </summary>
    public override void Start()
    {
        m_bExecutedPlayAnim     = false;
        m_bExecutedActiveShoot  = false;
        m_bFinishShootCondition = false;
        m_bRunShootCount        = 0;
        m_fReservationWhenShootCondition = 0.0f;

        // A value from CRandomTable; it is only passed on to the after-hit trigger in
        // HitAfterProcess.
        m_fShootDelay = CSingleton<CRandomTable>.Instance.GetRandom(48, 0, 100);

        m_eSkillAnimState = CAnimatorController.e_State.Skill1;

        if (m_stSL.nLevel > 0)
        {
            m_eSkillAnimState = CAnimatorController.e_State.Upgrade1;
        }
    }

    public override void Update()
    {
        CAnimatorController.e_State nowState = m_cOwnerUnit.GetAnimState();

        // STEP 01 : 애니메이션 동작 시작.
        if (m_bExecutedPlayAnim == false)
        {
            if (nowState == m_eSkillAnimState)
            {
                m_bExecutedPlayAnim = true;
            }
            else
            {
                // The state is requested and this frame returns; the next step starts only in a
                // later frame where the owner is in the skill state.
                m_cOwnerUnit.SetAnimState((int)m_eSkillAnimState, false);
                return;
            }
        }
        // STEP 02 : 애니메이션 동작 종료 후, 관련 미리값 설정.
        else if (m_bExecutedActiveShoot == false)
        {
            // This step runs once. The flag is set first, so an early return below does not repeat
            // the step.
            m_bExecutedActiveShoot = true;
            CMissileManager cMM = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);

            stMissileInfo stMI = cMM.GetMissileInfo(stSL.nMissileIndex);
            if (stMI.m_nKey == 0)
            {
                return;
            }

            Vector3 ransorminPosition = m_cOwnerUnit.move.curPos;
            // The shot starts half a unit above the owner's position.
            ransorminPosition.y += 0.5f;

            CUIManager   cUI = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
            cUI.m_clUIInfo.UpdateAutoFire();
            Vector3 targetPosition = cUI.m_clUIInfo.GetAutoTarget();
            if (targetPosition == Vector3.zero)
            {
                // With no auto target (a zero vector), the shot aims at a point 50 units ahead of
                // the owner's effect transform.
                targetPosition = m_cOwnerUnit.move.curPos + (m_cOwnerUnit.Visual.m_fxTransform.forward * 50.0f);
            }

            Vector3 dir = (targetPosition - ransorminPosition).normalized;
            m_rayWhenShootCondition = new Ray(ransorminPosition, dir);

            CAnimatorController.e_State nextState = m_cOwnerUnit.GetNextAnimState();
            // The owner is turned toward the target, and its move input is cleared, only when it
            // is neither rolling nor about to roll.
            if (nowState != CAnimatorController.e_State.Roll
                && nextState != CAnimatorController.e_State.Roll)
            {
                m_cOwnerUnit.SetTargetRotation(m_cOwnerUnit.move.curPos, targetPosition);
                m_cOwnerUnit.move.axis = Vector2.zero;
            }

            if (stSL.m_fMissileDelay > 0.0f)
            {
                // The first delay is divided by the animation speed, so faster animation shoots
                // sooner. Example: a delay of 0.6 at speed 1.5 gives a shot at Time.time + 0.4.
                m_fReservationWhenShootCondition = Time.time + (stSL.m_fMissileDelay / m_cOwnerUnit.GetAnimSpeed());
            }
            else
            {
                m_fReservationWhenShootCondition = Time.time;
            }
        }

        if(m_bExecutedActiveShoot == true && m_bFinishShootCondition == false)
        {
            // Strictly after the reserved time; with no delay the shot fires on a later frame.
            if (m_fReservationWhenShootCondition < Time.time)
            {
                m_bFinishShootCondition = true;

                ShootNormalMissile(m_rayWhenShootCondition);

                // Every shot uses the same ray. Example: nAddDamage 3. Shot one fires (3 > 1,
                // count 1), shot two fires (3 > 2, count 2), shot three fires (3 > 3 is false), so
                // there are three shots in total. Values of 1 or less give one shot.
                if (stSL.nAddDamage > m_bRunShootCount + 1)
                {
                    m_bRunShootCount++;
                    // Later shots wait the plain missile delay, not scaled by animation speed.
                    m_fReservationWhenShootCondition = Time.time + stSL.m_fMissileDelay;
                    m_bFinishShootCondition = false;
                }
            }
        }

        // Leaving the skill animation, whether it finished or was interrupted, ends the skill.
        // Shots not yet fired are dropped.
        if (nowState != m_eSkillAnimState)
        {
            OnDestroy();
            return;
        }
    }

    public override bool Shoot(Ray ray)
    {
        // The shots are fired from Update, so this reports success without firing anything.
        return true;
    }

    /// <summary>
    /// Splash damage like the fire arrow's, except that the radius comes from the level's
    /// nAttackDist.
    /// </summary>
    public override void DamageAfterProcess()
    {
        if (m_cTargetUnit == null)
            return;

        CUnitManager cUM = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit cU = null;
        List<CUnit> list = new List<CUnit>();
        for (int i = 0; i < cUM.UnitList.Count; i++)
        {
            cU = cUM.UnitList[i];

            // The struck unit itself is skipped here.
            if (m_cTargetUnit.UnitIndex == cU.UnitIndex)
                continue;

            if (cUM.AttackAble(m_cOwnerUnit, cU, true, true))
            {
                float distance = CDefine.GetDistance2D(m_cTargetUnit.move.curPos, cU.move.curPos);
                if (distance < m_stSL.nAttackDist)
                {
                    list.Add(cU);
                }
            }
        }

        CUIManager cUI = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
        CSoundManager cSM = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);

        for (int i = 0; i < list.Count; i++)
        {
            cUM.DamageProcess(m_cOwnerUnit, list[i], list[i].move.curPos, 0f, false, CCollisionProcess.e_CollisionPart.BODY, 0.0f, 0.0f, stSI.nMissileIndex, m_EquipSkill.m_iSkillIndex, 1.0f, CSingleton<CInput>.Instance.AutoFire, stMissileInfo.e_damageType.NONE);

            CMissileManager cMM = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
            stMissileInfo stMI = cMM.GetMissileInfo(stSI.nMissileIndex);
            if (stMI.m_nKey != 0)
            {
                cUI.AddDamageFX(stMI.m_EffectName, list[i].move.curPos, stMI.m_EffectSize, 0, false, false);

                cSM.AddPlay(stMI.m_SoundEnd);
            }
        }
    }

    public override void HitAfterProcess(Vector3 hitPosition, float extraValue = 0.0f)
    {
        // With no struck target, no follow-up is scheduled.
        if (m_cTargetUnit == null)
            return;

        CTriggerManager cTM = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
        // Hands the hit to a trigger that fires at once (Time.time), carrying the owner and target
        // indices, the hit position, the skill data, the level and the random shoot-delay value.
        cTM.CreateTrigger(new CTriggerSkillAfterProcess(Time.time, 0.0f, m_cOwnerUnit.UnitIndex, m_cTargetUnit.UnitIndex, hitPosition, stSI, stSL, m_fShootDelay));
    }
}
