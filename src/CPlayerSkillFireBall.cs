using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Fireball skill: after Skill1 starts, waits 0.5s (scaled by anim speed), then fires BombCount
/// missiles at enemies within range2, each later by m_Skill.delay.
/// </summary>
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

        // fireCount is fixed at skill start; a later BombCount change does not apply to this cast.
        fireCount = m_UserInfo.BombCount;
    }
    public override void Update()
    {
        CAnimatorController.e_State animState = m_Player.GetAnimState();
        CAnimatorController.e_State nextAnimState = m_Player.GetNextAnimState();
        if (startAnimation == false)
        {
            if (nextAnimState == CAnimatorController.e_State.Skill1)
            {
                startAnimation = true;
                fireTime = Time.time;
            }
            else
            {
                m_Player.SetAnimState(41, false);
                return;
            }
        }
        else
        {
            if(shootFinish == false && fireTime + (0.5f/ m_Player.GetAnimSpeed()) < Time.time)
            {
                shootFinish = true;

                CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

                CUnit unit = null;
                List<CUnit> monsters = new List<CUnit>();
                for (int i = 0; i < unitManager.unitList.Count; i++)
                {
                    unit = unitManager.unitList[i];
                    if (unitManager.AttackAble(m_Player, unit, true, true))
                    {
                        float distance = CDefine.GetDistance2D(m_Player.m_Motion.m_Position, unit.m_Motion.m_Position);
                        // The list keeps unit list order, not distance order, so monsters[0] is
                        // the first listed enemy in range, not the nearest.
                        if (distance < m_Skill.range2)
                        {
                            monsters.Add(unit);
                        }
                    }
                }

                if (animState != CAnimatorController.e_State.Roll &&
                    nextAnimState != CAnimatorController.e_State.Roll)
                {
                    Vector3 shootTargetPos = m_Player.m_YPivot.m_Transform.position + (m_Player.m_YPivot.m_Transform.forward * 50f);

                    if(monsters.Count > 0)
                    {
                        shootTargetPos = monsters[0].m_Motion.m_Position;
                    }

                    m_Player.SetTargetRotation(m_Player.m_Motion.m_Position, shootTargetPos);
                    m_Player.m_Motion.m_MoveVector = Vector2.zero;
                }

                CMissileManager missileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
                stMissileInfo stMissile = missileManager.GetMissileInfo(m_Skill.missileIndex);
                if (stMissile.index != 0)
                {
                    int index = 0;
                    int objID = 0;
                    Vector3 shootPos = Vector3.zero;
                    float delay = 0f;

                    // A byte counter wraps past 255, so fireCount must stay at most 255 or the
                    // loop never ends.
                    for (byte i = 0; i < fireCount; i++)
                    {
                        if (monsters.Count > 0)
                        {
                            // The first missiles go to distinct enemies; extras beyond the enemy
                            // count pick one at random, possibly repeating.
                            if (monsters.Count <= i)
                            {
                                index = UnityEngine.Random.Range(0, monsters.Count);
                            }
                            else
                            {
                                index = i;
                            }

                            unit = monsters[index];
                            shootPos = unit.m_Motion.m_Position;
                            objID = unit.idNumber;
                        }
                        else
                        {
                            shootPos = m_Player.m_YPivot.m_Transform.position + (m_Player.m_YPivot.m_Transform.forward * 50f);
                            objID = 0;
                        }


                        Vector3 from = m_Player.m_YPivot.m_Sockets["ArrowSocket"].position;
                        Vector3 _Dir = (shootPos - from).normalized;

                        Ray shootRay = new Ray(from, _Dir);

                        // The missile spawns 10 units along the ray from the ArrowSocket, not at
                        // the socket.
                        missileManager.CreateMissile(m_Player, shootRay.origin + (shootRay.direction * 10f), stMissile.index, stMissile.speed, m_Info.index, Time.time + delay,
                            "ArrowSocket", Vector3.zero, Vector3.zero, CUnit.e_UnitType.monster, Vector3.zero, false, objID);

                        delay += m_Skill.delay;
                    }
                }

                CUIManager uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
                // The cast effect plays at the player even when no missile could be created.
                uiManager.AddDamageFX(m_Skill.damageFXindex, m_Player.m_Motion.m_Position, 0, 2f, false, false);
            }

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
        if (m_Unit == null)
            return;

        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unit = null;
        List<CUnit> monsters = new List<CUnit>();
        for (int i = 0; i < unitManager.unitList.Count; i++)
        {
            unit = unitManager.unitList[i];
            if (m_Unit.idNumber != unit.idNumber && unitManager.AttackAble(m_Player, unit, true, true))
            {
                float distance = CDefine.GetDistance2D(m_Unit.m_Motion.m_Position, unit.m_Motion.m_Position);
                if (distance < m_Info.range)
                {
                    monsters.Add(unit);
                }
            }
        }
        CUIManager uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
        CSoundManager soundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
        for (int i = 0; i < monsters.Count; i++)
        {
            // Unlike the ice splash this passes 0.5 where ice passes 0, and uses range rather than
            // range2.
            unitManager.DamageProcess(m_Player, monsters[i], monsters[i].m_Motion.m_Position, 0f, false,
                                                CCollisionProcess.e_CollisionPart.BODY, 0.5f, 0f,
                                                m_Info.NormalMissileIndex, m_UserInfo.attackPower, 1f, CSingleton<CInput>.Instance.AttackPowerPercent, stMissileInfo.e_damageType.NONE);

            CMissileManager missileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
            stMissileInfo stMissile = missileManager.GetMissileInfo(m_Info.NormalMissileIndex);

            if (stMissile.index != 0)
            {
                uiManager.AddDamageFX(stMissile.damageFXPos, monsters[i].m_Motion.m_Position, stMissile.damageFXDelay, 0f, false, false);
                soundManager.AddPlay(stMissile.impactSound);
            }
        }
    }
    public override void HitAfterProcess(Vector3 _Pos, float _Offset = 0f)
    {
        if (m_Unit == null)
            return;

        CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
        triggerManager.CreateTrigger(new CTriggerSkillAfterProcess(Time.time, 0f, m_Player.idNumber, m_Unit.idNumber, _Pos,
                                                                        m_Info, m_Skill, 0f));
    }
}
