using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Ice skill: requests the Skill2 animation, aims once it starts, fires one normal missile 0.4s
/// (scaled by anim speed) later, then ends when Skill2 is no longer current or next.
/// </summary>
public class CPlayerSkillIceRaiser : CPlayerSkill
{
    private bool startAnimation;
    private bool shootCondition;
    private bool shootFinish;
    private Ray ray;
    private float timer;
    public override void Start()
    {
        startAnimation = false;
        shootCondition = false;
        shootFinish = false;
        timer = 0f;
    }
    public override void Update()
    {
        CAnimatorController.e_State animState = m_Player.GetAnimState();
        CAnimatorController.e_State nextAnimState = m_Player.GetNextAnimState();
        // Until the animator reports Skill2 as the next state, the state request is repeated each
        // frame and nothing else runs.
        if (startAnimation == false)
        {
            if (nextAnimState == CAnimatorController.e_State.Skill2)
            {
                startAnimation = true;
            }
            else
            {
                m_Player.SetAnimState(42, false);
                return;
            }
        }
        else
        {
            if (shootCondition == false)
            {
                shootCondition = true;

                CMissileManager missileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
                stMissileInfo stMissile = missileManager.GetMissileInfo(m_Info.NormalMissileIndex);

                // With no missile info the skill stops here with shootCondition already true and
                // the timer still 0, so the fire check below passes and the unset ray is shot.
                if (stMissile.index == 0) return;

                CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
                CUnit targetUnit = unitManager.SearchToNearestEnemy(m_Player, false, true);
                Vector3 shootTargetPos = Vector3.zero;
                // Only an enemy within 5 units is aimed at; farther or no enemy falls back to
                // straight ahead.
                if (targetUnit != null && Vector3.Distance(m_Player.m_Motion.m_Position, targetUnit.m_Motion.m_Position) < 5f)
                {
                    shootTargetPos = targetUnit.m_Motion.m_Position;
                }

                Vector3 from = m_Player.m_Motion.m_Position;
                from.y += 0.5f;

                // Vector3.zero doubles as "no target", so an enemy standing exactly at the origin
                // is treated as none.
                if (shootTargetPos == Vector3.zero)
                {
                    shootTargetPos = m_Player.m_Motion.m_Position + m_Player.m_YPivot.m_Transform.forward * 50f;
                }

                Vector3 _Dir = (shootTargetPos - from).normalized;

                ray = new Ray(from, _Dir);

                // Turning is skipped while rolling so the roll direction is not overridden.
                if (animState != CAnimatorController.e_State.Roll &&
                    nextAnimState != CAnimatorController.e_State.Roll)
                {
                    m_Player.SetTargetRotation(m_Player.m_Motion.m_Position, shootTargetPos);
                    m_Player.m_Motion.m_MoveVector = Vector2.zero;
                }


                float animSpeed = m_Player.GetAnimSpeed();
                // Speeds below 1 are replaced by attackSpeed, so slow animations do not stretch
                // the delay; for example speed 2 gives 0.4 / 2 = 0.2s.
                if (animSpeed < 1f)
                {
                    animSpeed = m_Player.m_Info.attackSpeed;
                }
                timer = Time.time + (0.4f / animSpeed);
            }
        }

        if (shootCondition == true && shootFinish == false && timer < Time.time)
        {
            shootFinish = true;

            ShootNormalMissile(ray);
        }

        if (animState != CAnimatorController.e_State.Skill2 &&
            nextAnimState != CAnimatorController.e_State.Skill2)
        {
            OnDestroy();
        }
    }
    public override bool Shoot(Ray _Ray)
    {

        return true;
    }
    /// <summary>
    /// Splash damage around the unit hit (m_Unit), excluding that unit, to every attackable unit
    /// within range2 on the ground plane.
    /// </summary>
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
            // The hit unit is skipped because the missile already damaged it.
            if (m_Unit.idNumber != unit.idNumber && unitManager.AttackAble(m_Player, unit, true, true))
            {
                float distance = CDefine.GetDistance2D(m_Unit.m_Motion.m_Position, unit.m_Motion.m_Position);
                if (distance < m_Info.range2)
                {
                    monsters.Add(unit);
                }
            }
        }
        CUIManager uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
        CSoundManager soundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
        for (int i = 0; i < monsters.Count; i++)
        {
            unitManager.DamageProcess(m_Player, monsters[i], monsters[i].m_Motion.m_Position, 0f, false,
                                                CCollisionProcess.e_CollisionPart.BODY, 0f, 0f,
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
    }
}
