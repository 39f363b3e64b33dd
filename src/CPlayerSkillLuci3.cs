using UnityEngine;

/// <summary>
/// Leaping area slam. Update runs a one-shot setup per phase, gated by flags, and then waits for
/// the animation to leave Skill3 before it ends itself.
/// </summary>
public class CPlayerSkillLuci3 : CPlayerSkill
{
    private float RiseFinTime;
    private float CTime;
    private bool m_bCreateCopy = false;
    private float m_intervalRotate = 0.40f;
    private float m_intervalRaise = 0.40f;
    private bool m_bSoundOut;
    private bool m_bCopySkillIn;
    private CVisual m_luciMoveParticle;
    private CVisual m_maskParticleM;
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
        CAnimatorController.e_State animState = mUser.GetAnimState();

        // Until m_bCreateCopy is set, this branch keeps requesting the start animation each frame.
        // The launch block below runs only once that flag is true.
        if (!m_bCreateCopy)
        {
            // When bPreShoot > 0 the skill first plays Upgrade3 with two attached particles. Once
            // iDelay (scaled by anim speed) has passed, it switches to Skill3.
            if (mBaseSkill.bPreShoot > 0)
            {
                if (m_bCopySkillIn)
                {
                    // iDelay is divided by anim speed, so at speed 2 a delay of 1 fires after 0.5
                    // s of CTime.
                    if (CTime > mBaseSkill.iDelay / mUser.GetAnimSpeed())
                    {
                        m_bCreateCopy = true;

                        CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
                        // Each circle is queued 0.1 s after the previous one. With iShootCount 3
                        // and iDelay 1, they fire at +1.0, +1.1 and +1.2 s. A byte counter assumes
                        // iShootCount stays within the byte range.
                        for (byte j = 0; j < mBaseSkill.iShootCount; j++)
                        {
                            triggerManager.CreateTrigger(new CTriggerDamageAreaCircle(Time.time + mBaseSkill.iDelay + (j * 0.1f),
                                                       0,
                                                       mUser.iIndex,
                                                       mUser.mTransport.vTransportPos,
                                                       mAttackPower.fPower, mBaseSkill.fRadius));
                        }
                        mUser.SetAnimState(CAnimatorController.e_State.Skill3, false);
                        mUser.SetCollisionSkillIndex(CCollisionProcess.e_CollisionPart.WEAPON, mHitSkillInfo.iBaseSkillID);

                        CVisualManager visualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
                        // The two pre-shoot particles are released here. This is the only place
                        // that releases them, so they are only cleared when the delay path is
                        // reached.
                        visualManager.SetUseVisual(m_luciMoveParticle.m_iIndexCode, false);
                        visualManager.SetUseVisual(m_maskParticleM.m_iIndexCode, false);
                    }
                }
                else
                {
                    mUser.SetAnimState(CAnimatorController.e_State.Upgrade3, false);
                    m_bCopySkillIn = true;

                    CVisualManager visualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
                    m_luciMoveParticle = visualManager.AddNotUseVisual(mBaseSkill.iEffectIndex3, false, mUser.mTransport.vTransportPos);
                    visualManager.SetParticleScale(m_luciMoveParticle.m_iIndexCode, mBaseSkill.fSize);
                    // A CShadowPosition is added and the particle is reparented only the first
                    // time. A pooled visual that already has the component keeps whatever parent
                    // it had.
                    if (m_luciMoveParticle.m_goVisual.GetComponent(typeof(CShadowPosition)) == null)
                    {
                        m_luciMoveParticle.m_goVisual.AddComponent(typeof(CShadowPosition));
                        m_luciMoveParticle.m_transformParticle.parent = mUser.mCUserCtrl.m_transformAtkPos;
                    }

                    m_maskParticleM = visualManager.AddNotUseVisual(mBaseSkill.iEffectIndex4, false, mUser.mTransport.vTransportPos);
                    visualManager.SetParticleScale(m_maskParticleM.m_iIndexCode, mBaseSkill.fSize);
                    if (m_maskParticleM.m_goVisual.GetComponent(typeof(CShadowPosition)) == null)
                    {
                        m_maskParticleM.m_goVisual.AddComponent(typeof(CShadowPosition));
                        m_maskParticleM.m_transformParticle.parent = mUser.mCUserCtrl.m_transformAtkPos;
                    }
                }
            }
            else if (animState == CAnimatorController.e_State.Skill3)
            {
                m_bCreateCopy = true;
            }
            else
            {
                mUser.SetAnimState(CAnimatorController.e_State.Skill3, false);
                mUser.SetCollisionSkillIndex(CCollisionProcess.e_CollisionPart.WEAPON, mHitSkillInfo.iBaseSkillID);
            }
        }
        else
        {
            // If the Upgrade3 state is still showing after the switch, Skill3 is forced again and
            // the launch waits for the next frame.
            if (animState == CAnimatorController.e_State.Upgrade3)
            {
                mUser.SetAnimState(CAnimatorController.e_State.Skill3, false);
                return;
            }

            // m_bSoundOut gates the whole launch so it happens once per cast. It is set before the
            // early return on iProjectile 0, so in that case no launch is ever queued.
            if (!m_bSoundOut)
            {
                m_bSoundOut = true;

                CSoundManager soundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
                soundManager.PlayMotionSound(mUser.mCMotionSound.motion1, "공격1", false, 0);

                CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
                CUnit enemyUnit = unitManager.SearchToNearestEnemy(mUser, false, true);
                if (enemyUnit != null)
                {
                    // The unit only turns toward the nearest enemy when it is within 3 units.
                    // Farther enemies are left to the aim logic below.
                    if (Vector3.Distance(mUser.mTransport.vTransportPos, enemyUnit.mTransport.vTransportPos) < 3)
                    {
                        mUser.SetTargetRotation(mUser.mTransport.vTransportPos, enemyUnit.mTransport.vTransportPos);
                        mUser.mTransport.vMoveDirection = Vector2.zero;
                    }
                }

                CMissileManager missileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
                stMissileInfo missileInfo = missileManager.GetMissileInfo(mBaseSkill.iMissileID);
                if (missileInfo.iProjectile == 0)
                    return;

                // The default landing point is fAutoAim units straight ahead. The unit snaps onto
                // the enemy only when the enemy is closer than fCollisionSize.
                Vector3 targetpos = mUser.mTransport.vTransportPos + mUser.mCUserCtrl.m_transformAtkPos.forward * mSkillInfo.fAutoAim;
                if (enemyUnit != null)
                {
                    float distance = Vector3.Distance(unitManager.GetUserUnit().mTransport.vTransportPos, enemyUnit.mTransport.vTransportPos);
                    if (distance < mSkillInfo.fCollisionSize)
                        targetpos = enemyUnit.mTransport.vTransportPos;
                }

                mUser.SetTargetRotation(mUser.mTransport.vTransportPos, targetpos);
                mUser.mTransport.vMoveDirection = Vector2.zero;
                // Slow anim speeds (< 1) take their timing from move speed instead. Without
                // bPreShoot, the rise uses 0.7 of the anim-scaled time.
                if (mUser.GetAnimSpeed() < 1.0f)
                {
                    if (mBaseSkill.bPreShoot > 0)
                    {
                        m_intervalRotate = 0.4f / mUser.mBaseUnit.fMoveSpeed;
                        m_intervalRaise = 0.4f / mUser.mBaseUnit.fMoveSpeed;
                    }
                    else
                    {
                        m_intervalRotate = 0.4f / mUser.mBaseUnit.fMoveSpeed;
                        m_intervalRaise = 0.4f / mUser.GetAnimSpeed() * 0.7f;
                    }
                }
                else
                {
                    m_intervalRotate = 0.4f / mUser.GetAnimSpeed();
                    m_intervalRaise = 0.4f / mUser.GetAnimSpeed();
                }
                // RiseFinTime marks the landing. With anim speed 2 both intervals are 0.2 s, so
                // the landing is Time.time + 0.4. HitAfterProcess ignores hits before it.
                RiseFinTime = Time.time + (float)(m_intervalRotate + m_intervalRaise);

                // The leap stops 0.5 units short of the target. The point is rebuilt from the
                // angle, with negative cos and 360 - degree matching CalDegree's convention.
                float distance2 = Vector3.Distance(mUser.mTransport.vTransportPos, targetpos) - 0.5f;
                CDefine.TempDegree = 360 - CDefine.CalDegree(mUser.mTransport.vTransportPos.x, mUser.mTransport.vTransportPos.z, targetpos.x, targetpos.z);
                Vector3 tVecPos = Vector3.zero;
                tVecPos.x = (-distance2 * Mathf.Cos(CDefine.TempDegree * Mathf.Deg2Rad)) + mUser.mTransport.vTransportPos.x;
                tVecPos.z = ((distance2 * Mathf.Sin(CDefine.TempDegree * Mathf.Deg2Rad)) + mUser.mTransport.vTransportPos.z);
                tVecPos.y = mUser.mTransport.vTransportPos.y;
                CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);

                // An immediate circle hit at the take-off position, before the move starts.
                triggerManager.CreateTrigger(new CTriggerDamageAreaCircle(Time.time + 0,
                                                          0,
                                                          mUser.iIndex,
                                                          mUser.mTransport.vTransportPos,
                                                          mAttackPower.fPower, mBaseSkill.fRadius));

                // Shake, missile and landing damage all share the landing time m_intervalRotate +
                // m_intervalRaise. The vibration comes 0.15 s later.
                triggerManager.CreateTrigger(new CTriggerShakeCamera(Time.time + m_intervalRotate + m_intervalRaise,
                                              0, 0.3f, 20f, 0.3f,
                                              CTriggerShakeCamera.e_ShakeDirection.upDown));
                triggerManager.CreateTrigger(new CTriggerVibrate(Time.time + m_intervalRotate + m_intervalRaise + 0.15f, 0, 100));

                mUser.GetAnimatorUser().PlayRaise();
                // The move starts after the rotate interval and lasts the raise interval, so it
                // ends exactly at the landing time.
                triggerManager.CreateTrigger(new CTriggerMove(Time.time + m_intervalRotate,
                                                           m_intervalRaise,
                                                           mUser.iIndex,
                                                           mUser.mTransport.vTransportPos,
                                                           tVecPos,
                                                           true, 0));

                triggerManager.CreateTrigger(new CTriggerCreateMissile(Time.time + m_intervalRotate + m_intervalRaise,
                                                                       0,
                                                                       mUser.iIndex,
                                                                       tVecPos,
                                                                       missileInfo.iProjectile,
                                                                       missileInfo.iID,
                                                                       mSkillInfo.iBaseSkillID,
                                                                       0
                                                                     ));

                // A missile fTargetTime above 1 widens the landing circle. For example, radius 2
                // with fTargetTime 1.5 gives 3.
                float size = mBaseSkill.fRadius;
                if (missileInfo.fTargetTime > 1f)
                    size = mBaseSkill.fRadius * missileInfo.fTargetTime;

                triggerManager.CreateTrigger(new CTriggerDamageAreaCircle(Time.time + m_intervalRotate + m_intervalRaise,
                                                     0,
                                                     mUser.iIndex,
                                                     tVecPos,
                                                     mAttackPower.fPower, size));
            }

            // OnDestroy is delayed until more than 0.1 s has accumulated outside Skill3, so brief
            // state flickers do not end the skill.
            if (animState != CAnimatorController.e_State.Skill3)
            {
                m_loopSkillTime += Time.deltaTime;
                if (m_loopSkillTime > 0.1f)
                    OnDestroy();
            }
        }

        // Rolling cancels the skill. Every trigger it may have queued is removed first, so no
        // damage or move fires after the cancel. Shake and vibrate are removed for all units.
        if (mUser.GetAnimState() == CAnimatorController.e_State.Roll)
        {
            CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
            triggerManager.RemoveTrigger(mUser.iIndex, typeof(CTriggerDamageAreaCircle));
            triggerManager.RemoveTrigger(typeof(CTriggerShakeCamera));
            triggerManager.RemoveTrigger(typeof(CTriggerVibrate));
            triggerManager.RemoveTrigger(mUser.iIndex, typeof(CTriggerMove));
            triggerManager.RemoveTrigger(mUser.iIndex, typeof(CTriggerCreateMissile));
            OnDestroy();
        }
    }

    public override bool Shoot(Ray ray)
    {
        return true;
    }

    public override void DamageAfterProcess()
    {
        if (mFirstTarget == null)
            return;
    }

    public override void HitAfterProcess(Vector3 vPos, float shootAngle = 0)
    {
        // Hits during the rise are ignored. Only hits at or after the landing start the
        // after-process.
        if (Time.time < RiseFinTime)
        {
            return;
        }

        CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
        triggerManager.CreateTrigger(new CTriggerSkillAfterProcess(Time.time,
                                                                   0,
                                                                   mUser.iIndex,
                                                                   mFirstTarget.iIndex,
                                                                   vPos,
                                                                   mSkillInfo,
                                                                   mBaseSkill,
                                                                   0));
    }
}
