/*
 * Runs a two-step counter skill. In the first step the owner's visual slides backward while the
 * owner has no collision and cannot be damaged. In the second step the owner moves back toward the
 * point where the slide began and strikes it. Start saves that point in m_backPos, clears pending
 * move triggers and starts the Skill3 animation at sub-state 0. Update then moves through
 * mSkillStep 1 and 2 and schedules the return move, missile, shake, vibration and area damage
 * through the trigger manager. The skill ends when the animation leaves Skill3 or attack input is
 * held; those triggers are then removed and collision is restored.
 */
using UnityEngine;

public class CPlayerSkillBackStepCounter : CPlayerSkill
{
    /// <summary>
    /// Seconds spent in step 1. It sets how fast the slide fades and when the slide stops.
    /// </summary>
    private float m_keyTime;
    /// <summary>
    /// 1 while sliding back and 2 while countering; Start sets it to 1.
    /// </summary>
    private byte mSkillStep;
    /// <summary>
    /// Has two meanings: in step 1 it marks the slide as finished, and in step 2 it marks that the
    /// animator has reached sub-state 1. It is cleared when step 2 begins.
    /// </summary>
    private bool m_bBackStepEnd;
    /// <summary>
    /// Makes sure the step 2 triggers are scheduled once, even though the scheduling branch is
    /// entered on many frames.
    /// </summary>
    private bool m_bJumpSkill;
    /// <summary>
    /// Read again at the start of every Update, so it reflects input for the current frame only.
    /// </summary>
    private bool m_bInputAttack;
    /// <summary>
    /// Starting slide speed in units per second, before it is scaled by animation speed and reduced
    /// over time.
    /// </summary>
    private float m_backDistance = 12;
    /// <summary>
    /// Where the slide began. Step 2 uses it as the move destination and the centre of the damage
    /// circle, and may replace it with a nearby unit's position.
    /// </summary>
    private Vector3 m_backPos = Vector3.zero;
    public CPlayerSkillBackStepCounter()
    {
    }

    public override void Start()
    {
        m_keyTime = 0;
        m_bBackStepEnd = false;
        m_bJumpSkill = false;

        mSkillStep = 1;

        // Saved before any movement so that step 2 can aim back at this exact spot.
        m_backPos = m_cOwnerUnit.Visual.m_fxTransform.position;

        CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
        // Pending move triggers for this unit are removed so an earlier scheduled move cannot pull
        // the visual while it slides.
        triggerManager.RemoveTrigger(m_cOwnerUnit.UnitIndex, typeof(CTriggerMove));

        // Collision stays off for the whole slide; step 2 turns it back on.
        m_cOwnerUnit.collisionEnable = false;
        SetUnBeatableTime(0.6f);

        m_cOwnerUnit.SetAnimState((int)CAnimatorController.e_State.Skill3, false);
        m_cOwnerUnit.SetAnimSubState(0);
        
    }

    public override void Update()
    {
        bool bTemp = true;
        CUIManager uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
        // The R key or the on-screen attack button both count as attack input; bTemp is just true.
        m_bInputAttack = (Input.GetKey(KeyCode.R) || (uiManager.m_clUIInfo.GetUIButtonPressed("btt_attack1_set") == bTemp));
        CAnimatorController.e_State animState = m_cOwnerUnit.GetAnimState();

        if (mSkillStep == 1)
        {
            m_keyTime += Time.deltaTime;
            if (!m_bBackStepEnd)
            {
                // Speed falls by 20 per second from 12, then is scaled by animation speed, with a
                // floor of 1. At speed 1 it ends near (12 - 8) = 4. At speed 0.5 the slide lasts
                // 0.8 s, giving (12 - 16) * 0.5 = -2, which is clamped to 1.
                float distance = (m_backDistance - (m_keyTime * 20)) * m_cOwnerUnit.GetAnimSpeed();
                if (distance < 1)
                    distance = 1;

                // Adds the negated forward vector times speed times deltaTime, so the distance is
                // a per-second rate and the step goes straight backward.
                m_cOwnerUnit.Visual.m_fxTransform.position = m_cOwnerUnit.Visual.m_fxTransform.position + m_cOwnerUnit.Visual.m_fxTransform.forward * -distance * Time.deltaTime;
                // The slide lasts 0.4 s divided by animation speed: 0.4 s at speed 1, 0.8 s at
                // speed 0.5.
                if(0.4f / m_cOwnerUnit.GetAnimSpeed() < m_keyTime )
                {
                    m_bBackStepEnd = true;

                }
            }
            else
            {
                // Step 2 starts only after two things: the slide has ended and the animator has
                // left Skill3.
                if (animState != CAnimatorController.e_State.Skill3)
                {
                    mSkillStep = 2;
                    m_bBackStepEnd = false;
                    // Starts a fresh invulnerability window; SetUnBeatableTime can only extend an
                    // existing window.
                    SetUnBeatableTime(0.5f);

                    CEventControl eventCtrl = (CEventControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_EVENT_CONTROL);
                    eventCtrl.SetSelectComment(34, 0, false);
                }
            }

        }
        else if (mSkillStep == 2)
        {
            if (!m_bBackStepEnd && !m_bInputAttack)
            {
                // Until the animator reports Skill3 at sub-state 1, the else branch asks for that
                // state again on every frame.
                float state = m_cOwnerUnit.GetAnimSubState();
                if (animState == CAnimatorController.e_State.Skill3 && state == 1)
                    m_bBackStepEnd = true;
                else
                {
                    m_cOwnerUnit.collisionEnable = true;
                    
                    m_cOwnerUnit.SetAnimState((int)CAnimatorController.e_State.Skill3, false);
                    m_cOwnerUnit.SetAnimSubState(1);
                    m_cOwnerUnit.SetCollisionSkillIndex(CCollisionProcess.e_CollisionPart.WEAPON, m_stSL.baseId);
                }
            }
            else
            {
                CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
                if (!m_bJumpSkill)
                {
                    m_bJumpSkill = true;

                    CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);

                    

                    // Travel time assumes 20 units per second scaled by animation speed: 6 units
                    // at speed 1 gives 0.3 s.
                    float distance = Vector3.Distance(m_cOwnerUnit.move.curPos, m_backPos);
                    float delayTime = distance / 20 / m_cOwnerUnit.GetAnimSpeed();
                    CUnit target = null;
                    bool isAttack = false;

                    // First pass: if any unit is within the skill's attack distance of m_backPos
                    // (measured in 2D), m_backPos is kept as the target.
                    for (int i = 0; i < unitManager.UnitList.Count; i++)
                    {
                        target = unitManager.UnitList[i];
                        
                        if (target == null)
                            continue;


                        if (CDefine.GetDistance2D(m_backPos, target.move.curPos) <= m_stSL.nAttackDist)
                        {
                            isAttack = true;
                            break;
                        }
                    }

                    if (!isAttack)
                    {
                        // Second pass, used only when nothing was in range. It retargets to the
                        // first unit within 3 units of m_backPos that is farther from the owner
                        // than the travel distance. `distance` is not recomputed, so the move
                        // keeps its length and only its direction changes.
                        for (int i = 0; i < unitManager.UnitList.Count; i++)
                        {
                            target = unitManager.UnitList[i];
                            if (target == null)
                                continue;
                            
                            if (CDefine.GetDistance2D(m_backPos, target.move.curPos) <= 3)
                            {
                                if (distance < CDefine.GetDistance2D(m_cOwnerUnit.move.curPos, target.move.curPos))
                                {
                                    m_backPos = target.move.curPos;
                                    break;
                                }
                            }
                        }
                    }

                    // Builds the move's end point from the owner's position, `distance` and the
                    // angle from CalDegree. It writes into the static CDefine scratch fields,
                    // which other code also uses.
                    CDefine.fTempValue = 360 - CDefine.CalDegree(m_cOwnerUnit.move.curPos.x, m_cOwnerUnit.move.curPos.z, m_backPos.x, m_backPos.z);
                    CDefine.vValue = Vector3.zero;
                    CDefine.vValue.x = (-distance * Mathf.Cos(CDefine.fTempValue * Mathf.Deg2Rad)) + m_cOwnerUnit.move.curPos.x;
                    CDefine.vValue.z = ((distance * Mathf.Sin(CDefine.fTempValue * Mathf.Deg2Rad)) + m_cOwnerUnit.move.curPos.z);
                    // The move starts now and lasts delayTime, so the owner arrives at about
                    // Time.time + delayTime.
                    triggerManager.CreateTrigger(new CTriggerMove(Time.time,
                                                             delayTime,
                                                             m_cOwnerUnit.UnitIndex,
                                                             m_cOwnerUnit.move.curPos,
                                                             CDefine.vValue,
                                                             true, 0));


                    CMissileManager missileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
                    stMissileInfo missileInfo = missileManager.GetMissileInfo(m_stSL.nMissileIndex);
                    // With no missile key, Update returns here. The move is already scheduled, and
                    // because m_bJumpSkill is set, the shake, vibration, missile and damage are
                    // never scheduled. The end check below is also skipped for this frame.
                    if (missileInfo.m_nKey == 0)
                        return;

                    // Shake and vibration fire 0.2 s after arrival and the missile fires 0.1 s
                    // after arrival, both scaled by animation speed. Area damage fires on arrival.
                    triggerManager.CreateTrigger(new CTriggerShakeCamera(Time.time + delayTime + (0.2f / m_cOwnerUnit.GetAnimSpeed()),
                                                  0, 0.3f, 20f, 0.2f,
                                                  CTriggerShakeCamera.e_ShakeDirection.leftRight));


                    triggerManager.CreateTrigger(new CTriggerVibrate(Time.time + delayTime + (0.2f / m_cOwnerUnit.GetAnimSpeed()), 0, 100));

                    triggerManager.CreateTrigger(new CTriggerCreateMissile(Time.time + delayTime + (0.1f / m_cOwnerUnit.GetAnimSpeed()),
                                                       0,
                                                       m_cOwnerUnit.UnitIndex,
                                                       m_cOwnerUnit.move.curPos,
                                                       missileInfo.m_nKey,
                                                       missileInfo.m_SoundStart,
                                                       m_stSI.skill_index,
                                                       0
                                                     ));

                    triggerManager.CreateTrigger(new CTriggerDamageAreaCircle(Time.time + delayTime,
                                                       0,
                                                       m_cOwnerUnit.UnitIndex,
                                                       m_backPos,
                                                       m_stSI.skill_index, m_stSL.nAttackDist));
                }


                // The skill also ends on attack input, so holding attack when step 2 starts
                // schedules the triggers and then removes them on the same frame.
                if (animState != CAnimatorController.e_State.Skill3 || m_bInputAttack)
                {
                    float maxTime = m_stSI.m_fCoolTime * 2;
                    // The subtraction of maxTime * 0 leaves currTime equal to maxTime, so gauge 2
                    // gets twice the skill's cool time.
                    float currTime = maxTime - ( maxTime  * (0f));
                    m_cOwnerUnit.PlayerUnit.ChangeSkillMaxGauge(2, currTime);
                    CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
                    triggerManager.RemoveTrigger(m_cOwnerUnit.UnitIndex, typeof(CTriggerMove));
                    // Shake and vibration triggers are removed by type alone, not by this unit's
                    // index; move, missile and damage triggers are removed only for this unit.
                    triggerManager.RemoveTrigger(typeof(CTriggerShakeCamera));
                    triggerManager.RemoveTrigger(typeof(CTriggerVibrate));
                    
                    triggerManager.RemoveTrigger(m_cOwnerUnit.UnitIndex, typeof(CTriggerCreateMissile));
                    triggerManager.RemoveTrigger(m_cOwnerUnit.UnitIndex, typeof(CTriggerDamageAreaCircle));

                    m_cOwnerUnit.EnableAllCollision(true);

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
        // Without a target unit nothing is scheduled. Otherwise the hit position and this skill's
        // data go to an after-process trigger that fires now.
        if (m_cTargetUnit == null)
            return;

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

    private void SetUnBeatableTime(float fTime)
    {
        // The deadline is now plus fTime divided by animation speed; for example, 0.6 at speed 2
        // gives 0.3 s. It is only written when later than the current InvincibleTime, so it never
        // shortens an existing window.
        float time = Time.time + (fTime / m_cOwnerUnit.GetAnimSpeed());
        if (m_cOwnerUnit.UnitInfo.InvincibleTime < time)
            m_cOwnerUnit.UnitInfo.InvincibleTime = time;
    }
}
