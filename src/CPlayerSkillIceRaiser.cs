/*
 * Fires one ice missile along a stored ray. Update requests animation state 42 until Skill2 is
 * reported as next, aims on the following frame, and hands the ray to ShootNormalMissile once a
 * speed-scaled delay has passed. Aim and delay live in the ray and timer fields: the aiming block
 * sets them together and the fire block reads them. When the missile lands, DamageAfterProcess
 * spreads damage to other attackable units within fArgument2 of the struck target.
 */
using UnityEngine;
using System.Collections.Generic;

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
        CAnimatorController.e_State animState = m_cOwnerUnit.GetAnimState();
        CAnimatorController.e_State nextAnimState = m_cOwnerUnit.GetNextAnimState();
        if (startAnimation == false)
        {
            if (nextAnimState == CAnimatorController.e_State.Skill2)
            {
                // Aiming waits for a later frame: the else branch below runs only when
                // startAnimation was already true at the start of Update.
                startAnimation = true;
            }
            else
            {
                m_cOwnerUnit.SetAnimState(42, false);
                return;
            }
        }
        else
        {
            if (shootCondition == false)
            {
                // Set before the missile data check, so this block runs at most once per cast even
                // if that check returns early.
                shootCondition = true;

                CMissileManager missileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
                stMissileInfo stMissile = missileManager.GetMissileInfo(m_stSI.nMissileIndex);

                if (stMissile.m_nKey == 0) return;

                CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
                CUnit targetUnit = unitManager.SearchToNearestEnemy(m_cOwnerUnit, false, true);
                Vector3 shootTargetPos = Vector3.zero;
                // Only an enemy within 5 units is aimed at. Otherwise the point 50 units ahead
                // along the effect transform's forward is used, with Vector3.zero meaning no
                // target.
                if (targetUnit != null && Vector3.Distance(m_cOwnerUnit.move.curPos, targetUnit.move.curPos) < 5f)
                {
                    shootTargetPos = targetUnit.move.curPos;
                }

                // The ray starts 0.5 above the owner's position and points at the chosen target
                // point.
                Vector3 from = m_cOwnerUnit.move.curPos;
                from.y += 0.5f;

                if (shootTargetPos == Vector3.zero)
                {
                    shootTargetPos = m_cOwnerUnit.move.curPos + m_cOwnerUnit.Visual.m_fxTransform.forward * 50f;
                }

                Vector3 _Dir = (shootTargetPos - from).normalized;

                ray = new Ray(from, _Dir);

                if (animState != CAnimatorController.e_State.Roll &&
                    nextAnimState != CAnimatorController.e_State.Roll)
                {
                    m_cOwnerUnit.SetTargetRotation(m_cOwnerUnit.move.curPos, shootTargetPos);
                    m_cOwnerUnit.move.m_vec3moveDirection = Vector2.zero;
                }


                // Speeds below 1 are replaced by the unit's fAps. For example, speed 0.5 with fAps
                // 1.25 gives a 0.4 / 1.25 = 0.32 s delay, while speed 2 gives 0.2 s.
                float animSpeed = m_cOwnerUnit.GetAnimSpeed();
                if (animSpeed < 1f)
                {
                    animSpeed = m_cOwnerUnit.UnitInfo.fAps;
                }
                timer = Time.time + (0.4f / animSpeed);
            }
        }

        // This check and the end check below sit outside the else, so they run every frame after
        // start, including the frame the animation is confirmed.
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
    public override void DamageAfterProcess()
    {
        if (m_cTargetUnit == null)
            return;

        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unit = null;
        List<CUnit> monsters = new List<CUnit>();
        // Splash targets are attackable units other than the struck one, within fArgument2 of it
        // in 2D. Each gets its own DamageProcess call, effect and end sound.
        for (int i = 0; i < unitManager.UnitList.Count; i++)
        {
            unit = unitManager.UnitList[i];
            if (m_cTargetUnit.UnitIndex != unit.UnitIndex && unitManager.AttackAble(m_cOwnerUnit, unit, true, true))
            {
                float distance = CDefine.GetDistance2D(m_cTargetUnit.move.curPos, unit.move.curPos);
                if (distance < m_stSI.fArgument2)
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
                                                CCollisionProcess.e_CollisionPart.BODY, 0f, 0f,
                                                m_stSI.nMissileIndex, m_stSI.skill_index, 1f, CSingleton<CInput>.Instance.AutoFire, stMissileInfo.e_damageType.NONE);

            CMissileManager missileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
            // A zero missile key skips only the effect and sound for that unit.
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
    }
}
