/*
 * Casts a volley of missiles at nearby enemies. Update requests animation state 41 each frame
 * until the animator reports Skill1 as next, then waits 0.5 s divided by animation speed before
 * firing once. At that moment it gathers attackable units within range, turns the owner toward the
 * first of them unless rolling, and launches m_bBulletCount missiles from the ArrowSocket, spaced
 * by nHitDelay. When a missile lands, DamageAfterProcess spreads damage to other attackable units
 * near the struck target, and HitAfterProcess queues a CTriggerSkillAfterProcess. The skill ends
 * through OnDestroy once Skill1 is neither the current nor the next state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CPlayerSkillFireBall : CPlayerSkill
{
    private bool startAnimation;
    private bool shootFinish;
    private float fireTime;
    private Ray ray;

    public override void Start()
    {
        startAnimation = false;
        shootFinish = false;
        fireTime = 0f;

        // m_bBulletCount is fixed at skill start; a later BombCount change does not apply to this cast.
        m_bBulletCount = m_stSL.nMissileCount;
    }
    public override void Update()
    {
        CAnimatorController.e_State animState = m_cOwnerUnit.GetAnimState();
        CAnimatorController.e_State nextAnimState = m_cOwnerUnit.GetNextAnimState();
        if (startAnimation == false)
        {
            if (nextAnimState == CAnimatorController.e_State.Skill1)
            {
                startAnimation = true;
                // fireTime marks when Skill1 was confirmed; the fire delay counts from here.
                fireTime = Time.time;
            }
            else
            {
                m_cOwnerUnit.SetAnimState(41, false);
                return;
            }
        }
        else
        {
            // Worked example: at animation speed 2 the volley fires 0.25 s after fireTime.
            // shootFinish limits the cast to a single volley.
            if(shootFinish == false && fireTime + (0.5f/ m_cOwnerUnit.GetAnimSpeed()) < Time.time)
            {
                shootFinish = true;

                CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

                CUnit unit = null;
                List<CUnit> monsters = new List<CUnit>();
                // Candidates are kept in UnitList order. m_stSL.nAngle is compared against a 2D
                // distance here, so it acts as the pick-up radius.
                for (int i = 0; i < unitManager.UnitList.Count; i++)
                {
                    unit = unitManager.UnitList[i];
                    if (unitManager.AttackAble(m_cOwnerUnit, unit, true, true))
                    {
                        float distance = CDefine.GetDistance2D(m_cOwnerUnit.move.curPos, unit.move.curPos);
                        if (distance < m_stSL.nAngle)
                        {
                            monsters.Add(unit);
                        }
                    }
                }

                // Turning and stopping the owner are skipped while a roll is current or queued,
                // but the missiles still fire.
                if (animState != CAnimatorController.e_State.Roll &&
                    nextAnimState != CAnimatorController.e_State.Roll)
                {
                    // With no candidate, the owner faces a point 50 units ahead of the effect
                    // transform.
                    Vector3 shootTargetPos = m_cOwnerUnit.Visual.m_fxTransform.position + (m_cOwnerUnit.Visual.m_fxTransform.forward * 50f);

                    if(monsters.Count > 0)
                    {
                        shootTargetPos = monsters[0].move.curPos;
                    }

                    m_cOwnerUnit.SetTargetRotation(m_cOwnerUnit.move.curPos, shootTargetPos);
                    m_cOwnerUnit.move.m_vec3moveDirection = Vector2.zero;
                }

                CMissileManager missileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
                stMissileInfo stMissile = missileManager.GetMissileInfo(m_stSL.nMissileIndex);
                // A zero key marks missing missile data. In that case no missile is made, though
                // the cast effect below still plays.
                if (stMissile.m_nKey != 0)
                {
                    int index = 0;
                    int objID = 0;
                    Vector3 shootPos = Vector3.zero;
                    float delay = 0f;

                    // A byte counter wraps past 255, so m_bBulletCount must stay at most 255 or the
                    // loop never ends.
                    for (byte i = 0; i < m_bBulletCount; i++)
                    {
                        // Targets are dealt out in list order first, then at random. With 3
                        // bullets and 2 candidates, bullet 0 goes to monsters[0], bullet 1 to
                        // monsters[1], and bullet 2 to a random one of the two.
                        if (monsters.Count > 0)
                        {
                            if (monsters.Count <= i)
                            {
                                index = UnityEngine.Random.Range(0, monsters.Count);
                            }
                            else
                            {
                                index = i;
                            }

                            unit = monsters[index];
                            shootPos = unit.move.curPos;
                            objID = unit.UnitIndex;
                        }
                        else
                        {
                            shootPos = m_cOwnerUnit.Visual.m_fxTransform.position + (m_cOwnerUnit.Visual.m_fxTransform.forward * 50f);
                            // objID 0 is passed when there is no target.
                            objID = 0;
                        }


                        Vector3 from = m_cOwnerUnit.Visual.m_dicSocket["ArrowSocket"].position;
                        Vector3 _Dir = (shootPos - from).normalized;

                        Ray shootRay = new Ray(from, _Dir);

                        // The missile starts 10 units along the socket-to-target ray. Its launch
                        // time is Time.time plus the running delay.
                        missileManager.CreateMissile(m_cOwnerUnit, shootRay.origin + (shootRay.direction * 10f), stMissile.m_nKey, stMissile.m_SoundStart, m_stSI.skill_index, Time.time + delay,
                            "ArrowSocket", Vector3.zero, Vector3.zero, CUnit.e_UnitType.monster, Vector3.zero, false, objID);

                        // Launch times step by nHitDelay: with nHitDelay 0.1 the bullets go at +0,
                        // +0.1 and +0.2 s.
                        delay += m_stSL.nHitDelay;
                    }
                }

                CUIManager uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
                uiManager.AddDamageFX(m_stSL.strEffect1, m_cOwnerUnit.move.curPos, 0, 2f, false, false);
            }

            // This check runs every frame after start, including frames before the volley fires.
            if (animState != CAnimatorController.e_State.Skill1 &&
                nextAnimState != CAnimatorController.e_State.Skill1)
            {
                OnDestroy();
            }
        }
    }
    public override bool Shoot(Ray _Ray)
    {

        return true;
    }
    public override void DamageAfterProcess()
    {
        if (m_cTargetUnit == null)
            return;

        // Splash: every attackable unit other than the struck target, within fArgument1 of it in
        // 2D, gets its own DamageProcess call, hit effect and end sound.
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unit = null;
        List<CUnit> monsters = new List<CUnit>();
        for (int i = 0; i < unitManager.UnitList.Count; i++)
        {
            unit = unitManager.UnitList[i];
            if (m_cTargetUnit.UnitIndex != unit.UnitIndex && unitManager.AttackAble(m_cOwnerUnit, unit, true, true))
            {
                float distance = CDefine.GetDistance2D(m_cTargetUnit.move.curPos, unit.move.curPos);
                if (distance < m_stSI.fArgument1)
                {
                    monsters.Add(unit);
                }
            }
        }
        CUIManager uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
        CSoundManager soundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
        for (int i = 0; i < monsters.Count; i++)
        {
            unitManager.DamageProcess(m_cOwnerUnit, monsters[i], monsters[i].move.curPos, 0f, false,
                                                CCollisionProcess.e_CollisionPart.BODY, 0.5f, 0f,
                                                m_stSI.nMissileIndex, m_stSI.skill_index, 1f, CSingleton<CInput>.Instance.AutoFire, stMissileInfo.e_damageType.NONE);

            CMissileManager missileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
            // Missile data is looked up again for each splashed unit. A zero key skips only the
            // effect and sound, not the damage.
            stMissileInfo stMissile = missileManager.GetMissileInfo(m_stSI.nMissileIndex);

            if (stMissile.m_nKey != 0)
            {
                uiManager.AddDamageFX(stMissile.m_FirePosition, monsters[i].move.curPos, stMissile.m_ExplosionTime, 0f, false, false);
                soundManager.AddPlay(stMissile.m_SoundEnd);
            }
        }
    }
    public override void HitAfterProcess(Vector3 _Pos, float _Offset = 0f)
    {
        if (m_cTargetUnit == null)
            return;

        CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
        // Scheduled for the current time with the struck target's index, the hit position and this
        // skill's data.
        triggerManager.CreateTrigger(new CTriggerSkillAfterProcess(Time.time, 0f, m_cOwnerUnit.UnitIndex, m_cTargetUnit.UnitIndex, _Pos,
                                                                        m_stSI, m_stSL, 0f));
    }
}
