using UnityEngine;

/// <summary>
/// Punch rush. Each iDelay period (anim-scaled) pulls units in and deals an angle hit, up to
/// iShootCount times. The next-to-last count adds a finisher.
/// </summary>
public class CPlayerSkillPunchRush : CPlayerSkill
{
    private float mTimer;
    private byte m_delayCount;
    private bool m_bCreateCopy = false;
    private bool m_bStartSkill = false;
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
        // The effect lasts 2 s divided by anim speed. Its index is kept so the effect can be
        // hidden when the skill ends early.
        CVisual damageFX = uiManager.AddDamageFX(mBaseSkill.iEffectIndex3, mUser.mTransport.vTransportPos, 0f, 2f / mUser.GetAnimSpeed(), false, false);
        m_effectIndex = damageFX.m_iIndexCode;

        // The pull reaches 1 unit beyond the damage radius, so pulled units end up inside the hit
        // arc.
        m_distanceImpact = (mBaseSkill.fRadius + 1);
    }

    public override void Update()
    {
        mTimer += Time.deltaTime;
        // The timer is compared in anim-scaled time and reset after each hit. No hits are counted
        // until the Skill2 start has been confirmed.
        if (mActiveBaseSkill.iDelay <= mTimer * mUser.GetAnimSpeed())
        {
            if (m_delayCount < mBaseSkill.iShootCount && m_bCreateCopy)
            {
                m_delayCount++;
                mTimer = 0;
                CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);

                triggerManager.CreateTrigger(new CTriggerPullUnit(Time.time, 0, m_distanceImpact, 0.2f));

                triggerManager.CreateTrigger(new CTriggerDamageAreaAngle(Time.time, 0.1f,
                                  mUser.iIndex,
                                  mUser.mTransport.vTransportPos,
                                  mAttackPower.fPower, mBaseSkill.fRadius, mBaseSkill.fSkillAngle, 0, 0f, true, 0f));

                // The finisher triggers at count iShootCount - 1, not at the last count. With
                // iShootCount 1 it never triggers.
                if (m_delayCount == mBaseSkill.iShootCount - 1)
                {
                    CMissileManager missileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
                    stMissileInfo missileInfo = missileManager.GetMissileInfo(mBaseSkill.iMissileID);

                    if(mBaseSkill.bPreShoot > 0)
                    {
                        mUser.SetAnimState(CAnimatorController.e_State.Upgrade2, false);

                        // The upgraded finisher lands three delay periods later. For example,
                        // iDelay 0.1 at speed 1 gives +0.3 s.
                        float time = (mActiveBaseSkill.iDelay * 3) / mUser.GetAnimSpeed();

                        triggerManager.CreateTrigger(new CTriggerShakeCamera(Time.time + time,
                          0, 0.3f, 20f, 0.2f,
                          CTriggerShakeCamera.e_ShakeDirection.leftRight));

                        triggerManager.CreateTrigger(new CTriggerVibrate(Time.time + time, 0, 50));

                        triggerManager.CreateTrigger(new CTriggerDamageAreaAngle(Time.time + time, 0.1f,
                             mUser.iIndex,
                             mUser.mTransport.vTransportPos,
                             mAttackPower.fPower, mBaseSkill.fRadius, mBaseSkill.fSkillAngle, 0, 0f, true, 0f));
                    }
                    else
                    {
                        // The missile finisher needs a projectile. Its return also skips the
                        // Skill2 start and end checks for this frame.
                        if (missileInfo.iProjectile == 0)
                            return;

                        triggerManager.CreateTrigger(new CTriggerShakeCamera(Time.time,
                               0, 0.3f, 20, 0.2f,
                               CTriggerShakeCamera.e_ShakeDirection.leftRight));

                        triggerManager.CreateTrigger(new CTriggerVibrate(Time.time, 0, 50));

                        triggerManager.CreateTrigger(new CTriggerCreateMissile(Time.time,
                                                                               0,
                                                                               mUser.iIndex,
                                                                               mUser.mTransport.vTransportPos,
                                                                               missileInfo.iProjectile,
                                                                               missileInfo.iID,
                                                                               mSkillInfo.iBaseSkillID,
                                                                               0
                                                                             ));
                    }


                }
            }
        }


        if (!m_bCreateCopy)
        {
            CAnimatorController.e_State state = mUser.GetAnimState();
            if (state == CAnimatorController.e_State.Skill2)
                m_bCreateCopy = true;
            else
            {
                mUser.SetAnimState(CAnimatorController.e_State.Skill2, false);
                mUser.SetCollisionSkillIndex(CCollisionProcess.e_CollisionPart.WEAPON, mHitSkillInfo.iBaseSkillID);
            }
        }
        else
        {
            if (!m_bStartSkill)
            {
                m_bStartSkill = true;

                CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
                CUnit enemyUnit = unitManager.SearchToNearestEnemy(mUser, false, true);
                if (enemyUnit != null)
                {
                    if (Vector3.Distance(mUser.mTransport.vTransportPos, enemyUnit.mTransport.vTransportPos) < 3)
                    {
                        mUser.SetTargetRotation(mUser.mTransport.vTransportPos, enemyUnit.mTransport.vTransportPos);
                        mUser.mTransport.vMoveDirection = Vector2.zero;
                    }
                }
            }

            CAnimatorController.e_State state = mUser.GetAnimState();
            // Any state other than Skill2 or Upgrade2 ends the rush. It stops the loop sound,
            // removes the move and hides the effect. Queued damage triggers are left in place.
            if (state != CAnimatorController.e_State.Skill2 && state != CAnimatorController.e_State.Upgrade2)
            {
                CSoundManager soundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
                soundManager.Stop(mSkillInfo.iSound3);

                CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
                triggerManager.RemoveTrigger(mUser.iIndex, typeof(CTriggerMove));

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
        if (mFirstTarget == null)
            return;
    }

    public override void HitAfterProcess(Vector3 vPos, float shootAngle = 0)
    {

    }
}
