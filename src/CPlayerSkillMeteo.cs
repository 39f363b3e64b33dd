/*
 * Drops a meteor in front of the owner. Update requests animation state 43 until Skill3 is
 * reported as next, aims 0.3 s later (scaled by animation speed), and fires after a further
 * nHitDelay-based wait. The aim is always straight ahead. The ray stored at aiming gives the
 * impact point 5 units along it, where the missile, effect, camera shake and vibration are placed.
 * The skill ends once Skill3 is neither the current nor the next animator state.
 */
using UnityEngine;

public class CPlayerSkillMeteo : CPlayerSkill
{
    private bool startAnimation;
    private bool shootFinish;
    private bool shootCondition;
    private Ray ray;
    private float timer;
    private float timer2;
    public override void Start()
    {
        startAnimation = false;
        shootFinish = false;
        shootCondition = false;
        timer2 = 0f;
        timer = 0f;
    }
    public override void Update()
    {
        CAnimatorController.e_State animState = m_cOwnerUnit.GetAnimState();
        CAnimatorController.e_State nextAnimState = m_cOwnerUnit.GetNextAnimState();
        if (startAnimation == false)
        {
            if (nextAnimState == CAnimatorController.e_State.Skill3)
            {
                startAnimation = true;
                // timer2 anchors the aiming delay; timer later holds the absolute fire time.
                timer2 = Time.time;
            }
            else
            {
                m_cOwnerUnit.SetAnimState(43, false);
                return;
            }
        }
        else
        {
            // Worked example: at animation speed 1.5, aiming happens 0.3 / 1.5 = 0.2 s after
            // Skill3 is confirmed.
            if (shootCondition == false && timer2 + (0.3f / m_cOwnerUnit.GetAnimSpeed()) < Time.time)
            {
                shootCondition = true;

                CMissileManager missileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
                stMissileInfo stMissile = missileManager.GetMissileInfo(m_stSL.nMissileIndex);

                if (stMissile.m_nKey == 0) return;

                // The ray runs from 0.5 above the owner toward a point 50 units along the effect
                // transform's forward.
                Vector3 from = m_cOwnerUnit.move.curPos;
                from.y += 0.5f;
                Vector3 shootTargetPos = m_cOwnerUnit.move.curPos + m_cOwnerUnit.Visual.m_fxTransform.forward * 50f;

                Vector3 _Dir = (shootTargetPos - from).normalized;

                ray = new Ray(from, _Dir);

                if (animState != CAnimatorController.e_State.Roll &&
                    nextAnimState != CAnimatorController.e_State.Roll)
                {
                    m_cOwnerUnit.SetTargetRotation(m_cOwnerUnit.move.curPos, shootTargetPos);
                    m_cOwnerUnit.move.m_vec3moveDirection = Vector2.zero;
                }

                float animSpeed = m_cOwnerUnit.GetAnimSpeed();
                if (animSpeed < 1f)
                {
                    animSpeed = m_cOwnerUnit.UnitInfo.fAps;
                }
                // Speeds below 1 fall back to fAps. For example, nHitDelay 0.6 at speed 2 fires
                // 0.3 s after aiming.
                timer = Time.time + (m_stSL.nHitDelay / animSpeed);
            }

            if(shootCondition == true && shootFinish == false && timer < Time.time)
            {
                shootFinish = true;

                // Impact point 5 units from the ray origin along the stored direction.
                Vector3 pos = ray.GetPoint(5f);

                CMissileManager missileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
                stMissileInfo stMissile = missileManager.GetMissileInfo(m_stSL.nMissileIndex);

                if (stMissile.m_nKey == 0) return;

                ray.GetPoint(5f);

                // The socket name world_position is passed along with this point.
                missileManager.CreateMissile(m_cOwnerUnit, pos , stMissile.m_nKey, stMissile.m_SoundStart, m_stSI.skill_index, Time.time, "world_position", Vector3.zero, Vector3.zero, CUnit.e_UnitType.user, Vector3.zero, false, 0);

                CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
                // Shake and vibration follow the missile's m_StartDelay: with 0.5, the shake
                // starts 1.1 s and the vibration 0.95 s after firing.
                triggerManager.CreateTrigger(new CTriggerShakeCamera(Time.time + stMissile.m_StartDelay + 0.6f, 0.2f, 0.4f, 20f, 0.2f, CTriggerShakeCamera.e_ShakeDirection.leftRight));
                triggerManager.CreateTrigger(new CTriggerVibrate(Time.time + stMissile.m_StartDelay + 0.45f, 0f, 100));

                CUIManager uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
                // The effect uses the missile's explosion time and start delay at the impact
                // point.
                uiManager.AddDamageFX(m_stSL.strEffect1, pos, stMissile.m_ExplosionTime, stMissile.m_StartDelay, false, false);
            }

            if (animState != CAnimatorController.e_State.Skill3 &&
                nextAnimState != CAnimatorController.e_State.Skill3)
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
    }
    public override void HitAfterProcess(Vector3 _Pos, float _Offset = 0f)
    {
        if (m_cTargetUnit == null)
            return;

        CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
        triggerManager.CreateTrigger(new CTriggerSkillAfterProcess(Time.time, 0f, m_cOwnerUnit.UnitIndex, m_cTargetUnit.UnitIndex, _Pos,
                                                                        m_stSI, m_stSL, 0f));
    }
}
