using UnityEngine;

/// <summary>
/// Dash punch. The unit moves toward the target or 4.5 units ahead, then queues the angle damage
/// and the missile once the dash time is up.
/// </summary>
public class CPlayerSkillStraightPunch : CPlayerSkill
{
    private bool m_bOne = false;
    private float m_skillTime;
    private float m_targetTimeDelay;
    private float m_startTime;
    private float m_missileShootTime;
    private int m_targetUnitIndex;
    private bool m_bCreateCopy;
    private bool m_bMoveSkill;
    private bool m_bDamageSkill;
    private Vector3 m_vAtkTargetPos = Vector3.zero;
    public CPlayerSkillStraightPunch()
    {
    }

    public override void Start()
    {
        m_bOne = false;
        m_skillTime = 0;

        // Below anim speed 1, move speed scales the base delay. For example, move speed 2 gives
        // 0.2 / 2 = 0.1 s.
        float speed = mUser.GetAnimSpeed();
        if (speed < 1f)
            speed = mUser.mBaseUnit.fMoveSpeed;

        m_targetTimeDelay = 0.2f / speed;

        m_missileShootTime = 0;
        m_bCreateCopy = false;
        m_bMoveSkill = false;
        m_vAtkTargetPos = Vector3.zero;

        m_startTime = Time.time;
        m_targetUnitIndex = 0;

        // This grants at least 0.4 s (anim-scaled) of invulnerability. It never shortens an
        // existing window.
        SetUnBeatableTime(0.4f);

    }

    public override void Update()
    {
        m_skillTime += Time.deltaTime;
        CAnimatorController.e_State animState = mUser.GetAnimState();

        if (!m_bCreateCopy)
        {
            if (animState == CAnimatorController.e_State.Skill1)
                m_bCreateCopy = true;
            else
            {
                mUser.SetAnimState(CAnimatorController.e_State.Skill1, false);
                mUser.SetCollisionSkillIndex(CCollisionProcess.e_CollisionPart.WEAPON, mHitSkillInfo.iBaseSkillID);
            }
        }
        else
        {
            if (!m_bMoveSkill)
            {
                m_bMoveSkill = true;

                CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
                CUnit enemyUnit = unitManager.SearchToNearestEnemy(mUser, false, true);
                // 4.5 units ahead is the default. An enemy only becomes the target within the
                // user's iHitRadius, and m_targetUnitIndex stays 0 otherwise.
                Vector3 targetPos = mUser.mTransport.vTransportPos + mUser.mCUserCtrl.m_transformAtkPos.forward * 4.5f;
                if (enemyUnit != null)
                {
                    float distance = Vector3.Distance(unitManager.GetUserUnit().mTransport.vTransportPos, enemyUnit.mTransport.vTransportPos);
                    if (distance < (unitManager.GetUserUnit().mBaseUnit.iHitRadius))
                    {
                        m_targetUnitIndex = enemyUnit.iIndex;
                        targetPos = enemyUnit.mTransport.vTransportPos;
                    }
                }

                mUser.SetTargetRotation(mUser.mTransport.vTransportPos, targetPos);
                mUser.mTransport.vMoveDirection = Vector2.zero;
                m_vAtkTargetPos = targetPos;

                // The dash stops 1 unit short and covers 20 units per second at speed 1. A 5-unit
                // gap gives a 4-unit move over 0.2 s, which is added to the damage delay.
                float fDistance = Vector3.Distance(unitManager.GetUserUnit().mTransport.vTransportPos, targetPos) - 1;
                float delayTime = fDistance / 20 / mUser.GetAnimSpeed();
                m_targetTimeDelay += delayTime;
                CDefine.TempDegree = 360 - CDefine.CalDegree(mUser.mTransport.vTransportPos.x, mUser.mTransport.vTransportPos.z, targetPos.x, targetPos.z);
                CDefine.TempVector = Vector3.zero;
                CDefine.TempVector.x = (-fDistance * Mathf.Cos(CDefine.TempDegree * Mathf.Deg2Rad)) + mUser.mTransport.vTransportPos.x;
                CDefine.TempVector.z = ((fDistance * Mathf.Sin(CDefine.TempDegree * Mathf.Deg2Rad)) + mUser.mTransport.vTransportPos.z);
                CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
                triggerManager.CreateTrigger(new CTriggerMove( Time.time,
                                                         delayTime,
                                                         mUser.iIndex,
                                                         mUser.mTransport.vTransportPos,
                                                         CDefine.TempVector,
                                                         true, 0));

                // Only the upgraded variant switches to Upgrade1 and refreshes invulnerability
                // once the dash begins.
                if (mActiveBaseSkill.bPreShoot > 0)
                {
                    mUser.SetAnimState(CAnimatorController.e_State.Upgrade1, false);
                    SetUnBeatableTime(0.4f);
                }
            }

            // The damage block fires once, 0.1 s before the start time plus the delay, so the hit
            // lands slightly ahead of the dash's end.
            if (!m_bDamageSkill && m_startTime + m_targetTimeDelay <= Time.time + 0.1f)
            {
                m_bDamageSkill = true;

                float time = 0;

                CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
                if (mActiveBaseSkill.bPreShoot > 0)
                {
                    // The upgraded variant hits immediately, with slow. The main hit and missile
                    // follow 0.2 s later (anim-scaled). The plain variant uses time = 0.
                    time = 0.2f / mUser.GetAnimSpeed();
                    triggerManager.CreateTrigger(new CTriggerShakeCamera(Time.time,
                           0, 0.2f, 20f, 0.2f,
                           CTriggerShakeCamera.e_ShakeDirection.leftRight));

                    triggerManager.CreateTrigger(new CTriggerDamageAreaAngle(Time.time,
                                                              0,
                                                              mUser.iIndex,
                                                              mUser.mTransport.vTransportPos,
                                                              mAttackPower.fPower, mBaseSkill.fRadius, mSkillInfo.fCollisionSize, m_targetUnitIndex, 1f, false, mBaseSkill.iSlow));
                }

                // Hits arriving before this time are ignored by HitAfterProcess, so the early
                // upgraded hit does not start the after-process.
                m_missileShootTime = Time.time + time;

                CMissileManager missileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
                stMissileInfo missileInfo = missileManager.GetMissileInfo(mBaseSkill.iMissileID);

                // With no projectile configured, the missile, the second shake and the main damage
                // area are all skipped.
                if (missileInfo.iProjectile == 0)
                    return;

                missileManager.CreateMissile(this.mUser,
                                      m_vAtkTargetPos,
                                      missileInfo.iProjectile,
                                       missileInfo.iID,
                                       mSkillInfo.iBaseSkillID,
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
                                                          mUser.iIndex,
                                                          mUser.mTransport.vTransportPos,
                                                          mAttackPower.fPower, mBaseSkill.fRadius, mSkillInfo.fCollisionSize, m_targetUnitIndex, 1f, true, 0f));
            }

            // Cleanup runs only after damage has been queued or when rolling. Even then it waits
            // until neither punch animation is playing.
            if (m_bDamageSkill || animState == CAnimatorController.e_State.Roll)
            {
                if (animState != CAnimatorController.e_State.Upgrade1 && animState != CAnimatorController.e_State.Skill1)
                {
                    CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
                    triggerManager.RemoveTrigger(mUser.iIndex, typeof(CTriggerMove));
                    triggerManager.RemoveTrigger(typeof(CTriggerShakeCamera));
                    triggerManager.RemoveTrigger(typeof(CTriggerVibrate));
                    triggerManager.RemoveTrigger(mUser.iIndex, typeof(CTriggerDamageAreaAngle));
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
        if (mFirstTarget == null)
            return;
    }

    public override void HitAfterProcess(Vector3 vPos, float shootAngle = 0)
    {
        if(m_missileShootTime > Time.time)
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

        // Vibration is triggered only on the first accepted hit of this cast, while the
        // after-process runs for every hit.
        if (!m_bOne)
        {
            m_bOne = true;
            triggerManager.CreateTrigger(new CTriggerVibrate(Time.time, 0, 20));
        }
    }

    /// <summary>
    /// This only extends fUnBeatable. The delay is divided by anim speed, so 0.4 at speed 2 gives
    /// 0.2 s.
    /// </summary>
    private void SetUnBeatableTime(float delay)
    {
        float time = Time.time + (delay / mUser.GetAnimSpeed());
        if (mUser.mBaseUnit.fUnBeatable < time)
            mUser.mBaseUnit.fUnBeatable = time;
    }
}
