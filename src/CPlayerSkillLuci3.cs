/*
 * Runs a rising strike skill, with an intro that depends on m_stSL.byMotionLevel. Above zero, the
 * first frame plays Upgrade3 and attaches two effect visuals to the owner. After nHitDelay it
 * schedules a burst of area hits at the owner, switches to Skill3 and releases the visuals. At
 * zero it only waits for Skill3. In the attack phase a single setup turns the owner toward a
 * nearby enemy or a point ahead. It then schedules a delayed move, a missile, area damage, shake
 * and vibration timed by m_intervalRotate and m_intervalRaise. The skill ends shortly after the
 * animation leaves Skill3; a roll cancels it along with its triggers.
 */
using UnityEngine;

public class CPlayerSkillLuci3 : CPlayerSkill
{
    /// <summary>
    /// Time when the rotate and raise intervals finish; HitAfterProcess ignores hits before this
    /// time.
    /// </summary>
    private float RiseFinTime;
    /// <summary>
    /// Seconds since Start; only compared against the hit delay in the intro.
    /// </summary>
    private float CTime;
    /// <summary>
    /// Set once the intro is done; from then on Update runs the attack phase.
    /// </summary>
    private bool m_bCreateCopy = false;
    /// <summary>
    /// Turning time before the move starts; recomputed in the attack setup from animation or
    /// movement speed.
    /// </summary>
    private float m_intervalRotate = 0.40f;
    /// <summary>
    /// Duration of the move; also recomputed in the attack setup.
    /// </summary>
    private float m_intervalRaise = 0.40f;
    /// <summary>
    /// Guards the one-time attack setup (sound, aiming and trigger scheduling).
    /// </summary>
    private bool m_bSoundOut;
    /// <summary>
    /// Set once Upgrade3 has been requested and the two visuals exist; used to know whether they
    /// still need releasing.
    /// </summary>
    private bool m_bCopySkillIn;
    private CVisual m_luciMoveParticle;
    private CVisual m_maskParticleM;
    /// <summary>
    /// Adds up time spent outside Skill3 during the attack phase; Start does not reset it.
    /// </summary>
    private float m_loopSkillTime;
    public CPlayerSkillLuci3()
    {
    }

    public override void Start()
    {
        CTime = 0;
        m_bCreateCopy = false;
        m_bSoundOut = false;
        m_bCopySkillIn = false;
    }

    public override void Update()
    {
        CTime += Time.deltaTime;
        CAnimatorController.e_State animState = m_cOwnerUnit.GetAnimState();

        if (!m_bCreateCopy)
        {
            if (m_stSL.byMotionLevel > 0)
            {
                if (m_bCopySkillIn)
                {
                    // The wait is nHitDelay divided by animation speed.
                    if (CTime > m_stSL.nHitDelay / m_cOwnerUnit.GetAnimSpeed())
                    {
                        m_bCreateCopy = true;

                        CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
                        for (byte j = 0; j < m_stSL.nAttackCount; j++)
                        {
                            // The hits are at Time.time + nHitDelay + j * 0.1, where nHitDelay is
                            // not scaled by animation speed. With nAttackCount 3 and nHitDelay 0.5
                            // they land at +0.5, +0.6 and +0.7 s. Each is centred on the owner's
                            // position at this moment.
                            triggerManager.CreateTrigger(new CTriggerDamageAreaCircle(Time.time + m_stSL.nHitDelay + (j * 0.1f),
                                                       0,
                                                       m_cOwnerUnit.UnitIndex,
                                                       m_cOwnerUnit.move.curPos,
                                                       m_stSI.skill_index, m_stSL.nAttackDist));
                        }
                        m_cOwnerUnit.SetAnimState((int)CAnimatorController.e_State.Skill3, false);
                        m_cOwnerUnit.SetCollisionSkillIndex(CCollisionProcess.e_CollisionPart.WEAPON, m_stSL.baseId);

                        CVisualManager visualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
                        // The two pre-shoot particles are released here, or in the roll cancel below
                        // when a roll comes first, so they are cleared whether or not the delay path is
                        // reached.
                        visualManager.SetUseVisual(m_luciMoveParticle.nVisualIndex, false);
                        visualManager.SetUseVisual(m_maskParticleM.nVisualIndex, false);
                    }
                }
                else
                {
                    // This branch runs on one frame only, because m_bCopySkillIn is set right
                    // after, so the visuals are created once.
                    m_cOwnerUnit.SetAnimState((int)CAnimatorController.e_State.Upgrade3, false);
                    m_bCopySkillIn = true;

                    CVisualManager visualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
                    // Both visuals are placed at the owner and scaled by fEffectScale.
                    m_luciMoveParticle = visualManager.AddNotUseVisual(m_stSL.strEffect2, false, m_cOwnerUnit.move.curPos);
                    visualManager.SetParticleScale(m_luciMoveParticle.nVisualIndex, m_stSL.fEffectScale);
                    // The shadow component is added and the visual parented to the owner only when
                    // the component is missing; otherwise the parent is left unchanged.
                    if (m_luciMoveParticle.m_fxRoot.GetComponent(typeof(CShadowPosition)) == null)
                    {
                        m_luciMoveParticle.m_fxRoot.AddComponent(typeof(CShadowPosition));
                        m_luciMoveParticle.m_fxTransform.parent = m_cOwnerUnit.Visual.m_fxTransform;
                    }

                    m_maskParticleM = visualManager.AddNotUseVisual(m_stSL.strEffect3, false, m_cOwnerUnit.move.curPos);
                    visualManager.SetParticleScale(m_maskParticleM.nVisualIndex, m_stSL.fEffectScale);
                    if (m_maskParticleM.m_fxRoot.GetComponent(typeof(CShadowPosition)) == null)
                    {
                        m_maskParticleM.m_fxRoot.AddComponent(typeof(CShadowPosition));
                        m_maskParticleM.m_fxTransform.parent = m_cOwnerUnit.Visual.m_fxTransform;
                    }
                }
            }
            else if (animState == CAnimatorController.e_State.Skill3)
            {
                m_bCreateCopy = true;
            }
            else
            {
                m_cOwnerUnit.SetAnimState((int)CAnimatorController.e_State.Skill3, false);
                m_cOwnerUnit.SetCollisionSkillIndex(CCollisionProcess.e_CollisionPart.WEAPON, m_stSL.baseId);
            }
        }
        else
        {
            // While Upgrade3 is still playing, Skill3 is requested and the frame ends early. That
            // also skips the roll check at the bottom.
            if (animState == CAnimatorController.e_State.Upgrade3)
            {
                m_cOwnerUnit.SetAnimState((int)CAnimatorController.e_State.Skill3, false);
                return;
            }

            if (!m_bSoundOut)
            {
                m_bSoundOut = true;

                CSoundManager soundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
                soundManager.PlayMotionSound(m_cOwnerUnit.characterInfo.Index, "공격1", false, 0);

                CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
                CUnit enemyUnit = unitManager.SearchToNearestEnemy(m_cOwnerUnit, false, true);
                if (enemyUnit != null)
                {
                    // An enemy within 3 units turns the owner toward it and clears its move
                    // direction before the aim point is chosen.
                    if (Vector3.Distance(m_cOwnerUnit.move.curPos, enemyUnit.move.curPos) < 3)
                    {
                        m_cOwnerUnit.SetTargetRotation(m_cOwnerUnit.move.curPos, enemyUnit.move.curPos);
                        m_cOwnerUnit.move.m_vec3moveDirection = Vector2.zero;
                    }
                }

                CMissileManager missileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
                stMissileInfo missileInfo = missileManager.GetMissileInfo(m_stSL.nMissileIndex);
                // With no missile key the setup returns here with m_bSoundOut already set, so none
                // of the triggers below are ever scheduled.
                if (missileInfo.m_nKey == 0)
                    return;

                // The default aim point is fArgument2 units ahead. It becomes the enemy's position
                // when the enemy is within fArgument3 of the user unit; the distance is measured
                // from the user unit, not the owner.
                Vector3 targetpos = m_cOwnerUnit.move.curPos + m_cOwnerUnit.Visual.m_fxTransform.forward * m_stSI.fArgument2;
                if (enemyUnit != null)
                {
                    float distance = Vector3.Distance(unitManager.GetUserUnit().move.curPos, enemyUnit.move.curPos);
                    if (distance < m_stSI.fArgument3)
                        targetpos = enemyUnit.move.curPos;
                }

                m_cOwnerUnit.SetTargetRotation(m_cOwnerUnit.move.curPos, targetpos);
                m_cOwnerUnit.move.m_vec3moveDirection = Vector2.zero;
                // At animation speed 1.25 both intervals become 0.32. Below speed 1 the rotate
                // interval uses the monster's movement speed. At motion level zero the raise
                // interval is 0.4 / animSpeed * 0.7; for example, speed 0.5 gives 0.56.
                if (m_cOwnerUnit.GetAnimSpeed() < 1.0f)
                {
                    if (m_stSL.byMotionLevel > 0)
                    {
                        m_intervalRotate = 0.4f / m_cOwnerUnit.MonsterUnit.MovementSpeed;
                        m_intervalRaise = 0.4f / m_cOwnerUnit.MonsterUnit.MovementSpeed;
                    }
                    else
                    {
                        m_intervalRotate = 0.4f / m_cOwnerUnit.MonsterUnit.MovementSpeed;
                        m_intervalRaise = 0.4f / m_cOwnerUnit.GetAnimSpeed() * 0.7f;
                    }
                }
                else
                {
                    m_intervalRotate = 0.4f / m_cOwnerUnit.GetAnimSpeed();
                    m_intervalRaise = 0.4f / m_cOwnerUnit.GetAnimSpeed();
                }
                // With both intervals at 0.32, hits are ignored for 0.64 s from now.
                RiseFinTime = Time.time + (float)(m_intervalRotate + m_intervalRaise);

                // The end point stops 0.5 short of the aim point, along the angle from CalDegree.
                float distance2 = Vector3.Distance(m_cOwnerUnit.move.curPos, targetpos) - 0.5f;
                CDefine.fTempValue = 360 - CDefine.CalDegree(m_cOwnerUnit.move.curPos.x, m_cOwnerUnit.move.curPos.z, targetpos.x, targetpos.z);
                Vector3 tVecPos = Vector3.zero;
                tVecPos.x = (-distance2 * Mathf.Cos(CDefine.fTempValue * Mathf.Deg2Rad)) + m_cOwnerUnit.move.curPos.x;
                tVecPos.z = ((distance2 * Mathf.Sin(CDefine.fTempValue * Mathf.Deg2Rad)) + m_cOwnerUnit.move.curPos.z);
                tVecPos.y = m_cOwnerUnit.move.curPos.y;
                CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);

                // Immediate area hit at the owner's start position, separate from the later hit at
                // the landing point.
                triggerManager.CreateTrigger(new CTriggerDamageAreaCircle(Time.time + 0,
                                                          0,
                                                          m_cOwnerUnit.UnitIndex,
                                                          m_cOwnerUnit.move.curPos,
                                                          m_stSI.skill_index, m_stSL.nAttackDist));

                // Shake fires at the end of the rise and vibration 0.15 s later.
                triggerManager.CreateTrigger(new CTriggerShakeCamera(Time.time + m_intervalRotate + m_intervalRaise,
                                              0, 0.3f, 20f, 0.3f,
                                              CTriggerShakeCamera.e_ShakeDirection.upDown));
                triggerManager.CreateTrigger(new CTriggerVibrate(Time.time + m_intervalRotate + m_intervalRaise + 0.15f, 0, 100));

                m_cOwnerUnit.GetAnimatorUser().PlayRaise();
                // The move begins once the rotate interval has passed and takes the raise
                // interval, ending at the same time as the shake.
                triggerManager.CreateTrigger(new CTriggerMove(Time.time + m_intervalRotate,
                                                           m_intervalRaise,
                                                           m_cOwnerUnit.UnitIndex,
                                                           m_cOwnerUnit.move.curPos,
                                                           tVecPos,
                                                           true, 0));

                // The missile is created at the landing point when the rise completes.
                triggerManager.CreateTrigger(new CTriggerCreateMissile(Time.time + m_intervalRotate + m_intervalRaise,
                                                                       0,
                                                                       m_cOwnerUnit.UnitIndex,
                                                                       tVecPos,
                                                                       missileInfo.m_nKey,
                                                                       missileInfo.m_SoundStart,
                                                                       m_stSI.skill_index,
                                                                       0
                                                                     ));

                // A WarningTime above 1 enlarges the landing radius: nAttackDist 3 with
                // WarningTime 1.5 gives 4.5.
                float size = m_stSL.nAttackDist;
                if (missileInfo.m_WarningTime > 1f)
                    size = m_stSL.nAttackDist * missileInfo.m_WarningTime;

                triggerManager.CreateTrigger(new CTriggerDamageAreaCircle(Time.time + m_intervalRotate + m_intervalRaise,
                                                     0,
                                                     m_cOwnerUnit.UnitIndex,
                                                     tVecPos,
                                                     m_stSI.skill_index, size));
            }

            // The skill ends once more than 0.1 s has been spent outside Skill3 in total.
            if (animState != CAnimatorController.e_State.Skill3)
            {
                m_loopSkillTime += Time.deltaTime;
                if (m_loopSkillTime > 0.1f)
                    OnDestroy();
            }
        }

        // A roll removes every pending trigger this skill creates. Shake and vibration are removed
        // by type for all units; the others only for this unit.
        if (m_cOwnerUnit.GetAnimState() == CAnimatorController.e_State.Roll)
        {
            CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
            triggerManager.RemoveTrigger(m_cOwnerUnit.UnitIndex, typeof(CTriggerDamageAreaCircle));
            triggerManager.RemoveTrigger(typeof(CTriggerShakeCamera));
            triggerManager.RemoveTrigger(typeof(CTriggerVibrate));
            triggerManager.RemoveTrigger(m_cOwnerUnit.UnitIndex, typeof(CTriggerMove));
            triggerManager.RemoveTrigger(m_cOwnerUnit.UnitIndex, typeof(CTriggerCreateMissile));
            // Releases the visuals only when the intro created them and the delay path, which
            // releases them itself, has not run yet.
            if (m_bCopySkillIn && !m_bCreateCopy)
            {
                CVisualManager visualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
                visualManager.SetUseVisual(m_luciMoveParticle.nVisualIndex, false);
                visualManager.SetUseVisual(m_maskParticleM.nVisualIndex, false);
            }
            OnDestroy();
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
        // Hits that arrive before the rise has finished are dropped.
        if (Time.time < RiseFinTime)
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
    }
}
