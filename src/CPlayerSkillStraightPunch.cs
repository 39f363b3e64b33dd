/*
 * Runs a dashing straight punch. Start sets a short invulnerability window and a base hit delay of
 * 0.2 divided by speed. Update waits for Skill1, then once aims at a close enemy or 4.5 units
 * ahead and schedules a move stopping 1 unit short. The travel time is added to the hit delay.
 * When that delay has nearly passed, it creates the missile and cone hits; above motion level zero
 * it adds an immediate hit and shake and delays the rest by 0.2 s scaled. The skill ends after the
 * damage or on a roll, once the animation is neither Skill1 nor Upgrade1. HitAfterProcess ignores
 * hits before the missile time and vibrates on the first accepted hit.
 */
using UnityEngine;

public class CPlayerSkillStraightPunch : CPlayerSkill
{
    /// <summary>
    /// Makes the hit vibration play only on the first accepted hit.
    /// </summary>
    private bool m_bOne = false;
    private float m_skillTime;
    /// <summary>
    /// Delay from Start until damage: the base 0.2 / speed plus the travel time added when the move
    /// is scheduled.
    /// </summary>
    private float m_targetTimeDelay;
    private float m_startTime;
    /// <summary>
    /// Time the missile is fired; hits reported before it are ignored.
    /// </summary>
    private float m_missileShootTime;
    /// <summary>
    /// The chosen enemy's index, or 0 when no enemy was chosen; it is passed to both cone damage
    /// triggers.
    /// </summary>
    private int m_targetUnitIndex;
    private bool m_bCreateCopy;
    private bool m_bMoveSkill;
    private bool m_bDamageSkill;
    /// <summary>
    /// Aim point saved for the missile.
    /// </summary>
    private Vector3 m_vAtkTargetPos = Vector3.zero;
    public CPlayerSkillStraightPunch()
    {
    }

    public override void Start()
    {
        m_bOne = false;
        m_skillTime = 0;

        float speed = m_cOwnerUnit.GetAnimSpeed();
        // Below animation speed 1 the base delay uses the monster's movement speed instead. At
        // animation speed 2 the delay is 0.1 s.
        if (speed < 1f)
            speed = m_cOwnerUnit.MonsterUnit.MovementSpeed;

        m_targetTimeDelay = 0.2f / speed;

        m_missileShootTime = 0;
        m_bCreateCopy = false;
        m_bMoveSkill = false;
        m_bDamageSkill = false;
        m_vAtkTargetPos = Vector3.zero;

        m_startTime = Time.time;
        m_targetUnitIndex = 0;

        SetUnBeatableTime(0.4f);

    }

    public override void Update()
    {
        m_skillTime += Time.deltaTime;
        CAnimatorController.e_State animState = m_cOwnerUnit.GetAnimState();

        if (!m_bCreateCopy)
        {
            if (animState == CAnimatorController.e_State.Skill1)
                m_bCreateCopy = true;
            else
            {
                m_cOwnerUnit.SetAnimState((int)CAnimatorController.e_State.Skill1, false);
                m_cOwnerUnit.SetCollisionSkillIndex(CCollisionProcess.e_CollisionPart.WEAPON, m_stSL.baseId);
            }
        }
        else
        {
            if (!m_bMoveSkill)
            {
                m_bMoveSkill = true;

                CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
                CUnit enemyUnit = unitManager.SearchToNearestEnemy(m_cOwnerUnit, false, true);
                // The default aim is 4.5 units straight ahead of the owner's visual.
                Vector3 targetPos = m_cOwnerUnit.move.curPos + m_cOwnerUnit.Visual.m_fxTransform.forward * 4.5f;
                if (enemyUnit != null)
                {
                    float distance = Vector3.Distance(unitManager.GetUserUnit().move.curPos, enemyUnit.move.curPos);
                    // The enemy becomes the target only when its distance from the user unit is
                    // less than the user unit's radius.
                    if (distance < (unitManager.GetUserUnit().GetRadius()))
                    {
                        m_targetUnitIndex = enemyUnit.UnitIndex;
                        targetPos = enemyUnit.move.curPos;
                    }
                }

                m_cOwnerUnit.SetTargetRotation(m_cOwnerUnit.move.curPos, targetPos);
                m_cOwnerUnit.move.m_vec3moveDirection = Vector2.zero;
                m_vAtkTargetPos = targetPos;

                // The move stops 1 unit short and travels at 20 units per second scaled. A target
                // 5 units away at speed 1 gives a distance of 4 and a move time of 0.2 s, so
                // damage comes about 0.3 s after Start.
                float fDistance = Vector3.Distance(unitManager.GetUserUnit().move.curPos, targetPos) - 1;
                float delayTime = fDistance / 20 / m_cOwnerUnit.GetAnimSpeed();
                m_targetTimeDelay += delayTime;
                // The destination is built in the static CDefine scratch fields from the angle
                // that CalDegree returns.
                CDefine.fTempValue = 360 - CDefine.CalDegree(m_cOwnerUnit.move.curPos.x, m_cOwnerUnit.move.curPos.z, targetPos.x, targetPos.z);
                CDefine.vValue = Vector3.zero;
                CDefine.vValue.x = (-fDistance * Mathf.Cos(CDefine.fTempValue * Mathf.Deg2Rad)) + m_cOwnerUnit.move.curPos.x;
                CDefine.vValue.z = ((fDistance * Mathf.Sin(CDefine.fTempValue * Mathf.Deg2Rad)) + m_cOwnerUnit.move.curPos.z);
                CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
                triggerManager.CreateTrigger(new CTriggerMove( Time.time,
                                                         delayTime,
                                                         m_cOwnerUnit.UnitIndex,
                                                         m_cOwnerUnit.move.curPos,
                                                         CDefine.vValue,
                                                         true, 0));

                // The upgraded motion switches to Upgrade1 and extends invulnerability by another
                // 0.4 s scaled.
                if (m_stSL.byMotionLevel > 0)
                {
                    m_cOwnerUnit.SetAnimState((int)CAnimatorController.e_State.Upgrade1, false);
                    SetUnBeatableTime(0.4f);
                }
            }

            // Damage fires 0.1 s before the scheduled time, and only once.
            if (!m_bDamageSkill && m_startTime + m_targetTimeDelay <= Time.time + 0.1f)
            {
                m_bDamageSkill = true;

                float time = 0;

                CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
                // Above motion level zero there is an immediate shake and a cone hit carrying
                // nAfterIcePer. The missile and the second cone hit are pushed back by 0.2 s
                // scaled.
                if (m_stSL.byMotionLevel > 0)
                {
                    time = 0.2f / m_cOwnerUnit.GetAnimSpeed();
                    triggerManager.CreateTrigger(new CTriggerShakeCamera(Time.time,
                           0, 0.2f, 20f, 0.2f,
                           CTriggerShakeCamera.e_ShakeDirection.leftRight));

                    triggerManager.CreateTrigger(new CTriggerDamageAreaAngle(Time.time,
                                                              0,
                                                              m_cOwnerUnit.UnitIndex,
                                                              m_cOwnerUnit.move.curPos,
                                                              m_stSI.skill_index, m_stSL.nAttackDist, m_stSI.fArgument3, m_targetUnitIndex, 1f, false, m_stSL.nAfterIcePer));
                }

                m_missileShootTime = Time.time + time;

                CMissileManager missileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
                stMissileInfo missileInfo = missileManager.GetMissileInfo(m_stSL.nMissileIndex);

                // With no missile key it returns after m_bDamageSkill is set, so the missile and
                // second cone hit are never created, and the end check is skipped for this frame.
                if (missileInfo.m_nKey == 0)
                    return;

                missileManager.CreateMissile(this.m_cOwnerUnit,
                                      m_vAtkTargetPos,
                                      missileInfo.m_nKey,
                                       missileInfo.m_SoundStart,
                                       m_stSI.skill_index,
                                       Time.time + time,
                                      string.Empty,
                                      Vector3.zero,
                                      Vector3.zero,
                                      CUnit.e_UnitType.user,
                                      Vector3.zero, false, 0);

                triggerManager.CreateTrigger(new CTriggerShakeCamera(Time.time + time,
                       0, 0.3f, 20, 0.2f,
                       CTriggerShakeCamera.e_ShakeDirection.leftRight));

                triggerManager.CreateTrigger(new CTriggerDamageAreaAngle(Time.time + time,
                                                          0,
                                                          m_cOwnerUnit.UnitIndex,
                                                          m_cOwnerUnit.move.curPos,
                                                          m_stSI.skill_index, m_stSL.nAttackDist, m_stSI.fArgument3, m_targetUnitIndex, 1f, true, 0f));
            }

            // A roll can end the skill before the damage is dealt; the state test below still
            // needs the animation to have left Skill1 and Upgrade1.
            if (m_bDamageSkill || animState == CAnimatorController.e_State.Roll)
            {
                if (animState != CAnimatorController.e_State.Upgrade1 && animState != CAnimatorController.e_State.Skill1)
                {
                    CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
                    triggerManager.RemoveTrigger(m_cOwnerUnit.UnitIndex, typeof(CTriggerMove));
                    // Shake and vibration are removed by type for all units; the move and cone
                    // hits only for this unit.
                    triggerManager.RemoveTrigger(typeof(CTriggerShakeCamera));
                    triggerManager.RemoveTrigger(typeof(CTriggerVibrate));
                    triggerManager.RemoveTrigger(m_cOwnerUnit.UnitIndex, typeof(CTriggerDamageAreaAngle));
                    OnDestroy();
                }
            }
        }
    }

    public override bool Shoot(Ray ray)
    {
        return true;
    }

    public override void DamageAfterProcess()
    {
        if (m_cTargetUnit == null)
            return;
    }

    public override void HitAfterProcess(Vector3 vPos, float shootAngle = 0)
    {
        // Hits reported before the missile time are dropped.
        if(m_missileShootTime > Time.time)
        {
            return;
        }

        CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
        triggerManager.CreateTrigger(new CTriggerSkillAfterProcess(Time.time,
                                                                   0,
                                                                   m_cOwnerUnit.UnitIndex,
                                                                   m_cTargetUnit.UnitIndex,
                                                                   vPos,
                                                                   m_stSI,
                                                                   m_stSL,
                                                                   0));

        if (!m_bOne)
        {
            m_bOne = true;
            triggerManager.CreateTrigger(new CTriggerVibrate(Time.time, 0, 20));
        }
    }

    private void SetUnBeatableTime(float delay)
    {
        // The deadline is now plus delay divided by animation speed, and it only ever raises
        // InvincibleTime; for example, 0.4 at speed 2 gives 0.2 s.
        float time = Time.time + (delay / m_cOwnerUnit.GetAnimSpeed());
        if (m_cOwnerUnit.UnitInfo.InvincibleTime < time)
            m_cOwnerUnit.UnitInfo.InvincibleTime = time;
    }
}
