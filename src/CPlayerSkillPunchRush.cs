/*
 * Runs a rushing punch skill that plays Skill2 and then lands a series of cone hits from the
 * owner, each after nHitDelay of animation-scaled time, with a pull on every hit. Start spawns a
 * damage effect, whose index is kept so the effect can be hidden at the end, and sets the pull
 * distance. On one hit near the end it adds a finisher. Above motion level zero this is Upgrade2
 * with a delayed cone hit, shake and vibration; otherwise it is an immediate missile with shake
 * and vibration. The skill ends when the animation is neither Skill2 nor Upgrade2. It then stops
 * the start sound, removes move triggers and hides the effect.
 */
using UnityEngine;

public class CPlayerSkillPunchRush : CPlayerSkill
{
    /// <summary>
    /// Seconds since the last hit, or since Start before the first hit.
    /// </summary>
    private float mTimer;
    /// <summary>
    /// Number of cone hits issued so far; capped at nAttackCount.
    /// </summary>
    private byte m_delayCount;
    /// <summary>
    /// Set once the animator reports Skill2; no hits are issued before then.
    /// </summary>
    private bool m_bCreateCopy = false;
    /// <summary>
    /// Guards the one-time turn toward a nearby enemy.
    /// </summary>
    private bool m_bStartSkill = false;
    /// <summary>
    /// Index of the effect spawned in Start; it is hidden when the skill ends.
    /// </summary>
    private short m_effectIndex;
    private float m_distanceImpact;
    public CPlayerSkillPunchRush()
    {
    }

    public override void Start()
    {
        mTimer = 0;
        m_delayCount = 0;
        m_bCreateCopy = false;
        m_bStartSkill = false;

        CUIManager uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
        // The effect lives 2 s divided by animation speed.
        CVisual damageFX = uiManager.AddDamageFX(m_stSL.strEffect2, m_cOwnerUnit.move.curPos, 0f, 2f / m_cOwnerUnit.GetAnimSpeed(), false, false);
        m_effectIndex = damageFX.nVisualIndex;

        // The pull reaches one unit beyond the attack distance.
        m_distanceImpact = (m_stSL.nAttackDist + 1);
    }

    public override void Update()
    {
        mTimer += Time.deltaTime;
        // nHitDelay is compared with time scaled by animation speed, so nHitDelay 0.3 at speed 1.5
        // gives a hit every 0.2 s. mTimer is reset only when a hit is issued, so it keeps running
        // until Skill2 starts, and the first hit follows right after.
        if (m_stSL.nHitDelay <= mTimer * m_cOwnerUnit.GetAnimSpeed())
        {
            if (m_delayCount < m_stSL.nAttackCount && m_bCreateCopy)
            {
                m_delayCount++;
                mTimer = 0;
                CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);

                triggerManager.CreateTrigger(new CTriggerPullUnit(Time.time, 0, m_distanceImpact, 0.2f));

                triggerManager.CreateTrigger(new CTriggerDamageAreaAngle(Time.time, 0.1f,
                                  m_cOwnerUnit.UnitIndex,
                                  m_cOwnerUnit.move.curPos,
                                  m_stSI.skill_index, m_stSL.nAttackDist, m_stSL.nAngle, 0, 0f, true, 0f));

                // The counter is incremented before this check, so the finisher rides on hit
                // nAttackCount - 1; with 5 attacks that is the 4th hit. With nAttackCount 1 it
                // never fires.
                if (m_delayCount == m_stSL.nAttackCount - 1)
                {
                    CMissileManager missileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
                    stMissileInfo missileInfo = missileManager.GetMissileInfo(m_stSL.nMissileIndex);

                    if(m_stSL.byMotionLevel > 0)
                    {
                        m_cOwnerUnit.SetAnimState((int)CAnimatorController.e_State.Upgrade2, false);

                        // The finisher lands three hit delays later, scaled by animation speed:
                        // nHitDelay 0.3 at speed 1 gives 0.9 s.
                        float time = (m_stSL.nHitDelay * 3) / m_cOwnerUnit.GetAnimSpeed();

                        triggerManager.CreateTrigger(new CTriggerShakeCamera(Time.time + time,
                          0, 0.3f, 20f, 0.2f,
                          CTriggerShakeCamera.e_ShakeDirection.leftRight));

                        triggerManager.CreateTrigger(new CTriggerVibrate(Time.time + time, 0, 50));

                        triggerManager.CreateTrigger(new CTriggerDamageAreaAngle(Time.time + time, 0.1f,
                             m_cOwnerUnit.UnitIndex,
                             m_cOwnerUnit.move.curPos,
                             m_stSI.skill_index, m_stSL.nAttackDist, m_stSL.nAngle, 0, 0f, true, 0f));
                    }
                    else
                    {
                        // With no missile key, Update returns, skipping the state checks below for
                        // this frame only.
                        if (missileInfo.m_nKey == 0)
                            return;

                        triggerManager.CreateTrigger(new CTriggerShakeCamera(Time.time,
                               0, 0.3f, 20, 0.2f,
                               CTriggerShakeCamera.e_ShakeDirection.leftRight));

                        triggerManager.CreateTrigger(new CTriggerVibrate(Time.time, 0, 50));

                        triggerManager.CreateTrigger(new CTriggerCreateMissile(Time.time,
                                                                               0,
                                                                               m_cOwnerUnit.UnitIndex,
                                                                               m_cOwnerUnit.move.curPos,
                                                                               missileInfo.m_nKey,
                                                                               missileInfo.m_SoundStart,
                                                                               m_stSI.skill_index,
                                                                               0
                                                                             ));
                    }


                }
            }
        }


        if (!m_bCreateCopy)
        {
            CAnimatorController.e_State state = m_cOwnerUnit.GetAnimState();
            // Skill2 and weapon collision are requested every frame until the animator reports
            // Skill2.
            if (state == CAnimatorController.e_State.Skill2)
                m_bCreateCopy = true;
            else
            {
                m_cOwnerUnit.SetAnimState((int)CAnimatorController.e_State.Skill2, false);
                m_cOwnerUnit.SetCollisionSkillIndex(CCollisionProcess.e_CollisionPart.WEAPON, m_stSL.baseId);
            }
        }
        else
        {
            if (!m_bStartSkill)
            {
                m_bStartSkill = true;

                CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
                CUnit enemyUnit = unitManager.SearchToNearestEnemy(m_cOwnerUnit, false, true);
                if (enemyUnit != null)
                {
                    // Only an enemy closer than 3 units turns the owner; the cone hits are aimed
                    // wherever the owner faces.
                    if (Vector3.Distance(m_cOwnerUnit.move.curPos, enemyUnit.move.curPos) < 3)
                    {
                        m_cOwnerUnit.SetTargetRotation(m_cOwnerUnit.move.curPos, enemyUnit.move.curPos);
                        m_cOwnerUnit.move.m_vec3moveDirection = Vector2.zero;
                    }
                }
            }

            CAnimatorController.e_State state = m_cOwnerUnit.GetAnimState();
            // Upgrade2 also counts as still running, so the finisher animation does not end the
            // skill.
            if (state != CAnimatorController.e_State.Skill2 && state != CAnimatorController.e_State.Upgrade2)
            {
                CSoundManager soundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
                soundManager.Stop(m_stSI.strStartSound);

                CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
                triggerManager.RemoveTrigger(m_cOwnerUnit.UnitIndex, typeof(CTriggerMove));

                CVisualManager visualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
                visualManager.SetUseVisual(m_effectIndex, false);

                OnDestroy();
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

    }
}
