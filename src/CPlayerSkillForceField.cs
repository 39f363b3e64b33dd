/*
 * Casts a force field at a point near the owner. Update requests animation state 42 until Skill2
 * is reported as next, then picks the target point, faces it and waits 0.8 s divided by animation
 * speed. At that time it places a first missile at the point. It adds an optional follow-up
 * missile with camera shake and vibration, an effect and a CTriggerPullDuration, all timed from
 * the first missile's m_Speed. The skill ends once Skill2 is neither the current nor the next
 * animator state.
 */
using UnityEngine;

public class CPlayerSkillForceField : CPlayerSkill
{
    private Vector3 targetPos = Vector3.zero;
    private bool startAnimation;
    private bool shootFinish;

    private float timer;
    public override void Start()
    {
        startAnimation = false;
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
                // timer stores the confirmation time; the fire check adds the scaled 0.8 s delay
                // to it.
                timer = Time.time;

                CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
                CUnit targetUnit = unitManager.SearchToNearestEnemy(m_cOwnerUnit, false, true);
                targetPos = Vector3.zero;
                // An enemy counts only within 7 units of the owner. Its point gets y = 1, which
                // also keeps it from matching the Vector3.zero used below to mean no target.
                if(targetUnit != null && Vector3.Distance(m_cOwnerUnit.move.curPos, targetUnit.move.curPos) < 7f)
                {
                    targetPos = targetUnit.move.curPos;
                    targetPos.y = 1f;
                }

                Vector3 from = m_cOwnerUnit.move.curPos;
                from.y += 0.5f;

                if (targetPos == Vector3.zero)
                {
                    // Without a target, the point is 2.5 units along the effect transform's
                    // forward.
                    targetPos = m_cOwnerUnit.move.curPos + m_cOwnerUnit.Visual.m_fxTransform.forward * 2.5f;
                }

                if (animState != CAnimatorController.e_State.Roll &&
                    nextAnimState != CAnimatorController.e_State.Roll)
                {
                    m_cOwnerUnit.SetTargetRotation(m_cOwnerUnit.move.curPos, targetPos);
                    m_cOwnerUnit.move.m_vec3moveDirection = Vector2.zero;
                }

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
            // Worked example: at animation speed 2 the field fires 0.4 s after the confirmation
            // frame.
            if(shootFinish == false && timer + (0.8f / m_cOwnerUnit.GetAnimSpeed()) < Time.time)
            {
                shootFinish = true;

                CMissileManager missileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
                stMissileInfo stMissile1 = missileManager.GetMissileInfo(m_stSL.nMissileIndex);

                // shootFinish is already set, so missing first-missile data cancels the cast
                // instead of retrying next frame. The same holds for the second missile below,
                // whose early return also skips the effect and the pull.
                if (stMissile1.m_nKey == 0) return;

                missileManager.CreateMissile(m_cOwnerUnit, targetPos, stMissile1.m_nKey, stMissile1.m_SoundStart,
                    m_stSI.skill_index, Time.time, string.Empty, Vector3.zero, Vector3.zero, CUnit.e_UnitType.user, Vector3.zero, false, 0);

                CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);

                if (m_stSL.nAfterMissileIndex > 0)
                {
                    stMissileInfo stMissile2 = missileManager.GetMissileInfo(m_stSL.nAfterMissileIndex);
                    if (stMissile2.m_nKey == 0) return;

                    // The follow-up launches m_Speed - 0.5 s later. With m_Speed 1.5 that is 1.0
                    // s, with the shake scheduled for the same moment and the vibration 0.15 s
                    // after it.
                    missileManager.CreateMissile(m_cOwnerUnit, targetPos, stMissile2.m_nKey, stMissile2.m_SoundStart,
                        m_stSI.skill_index, Time.time + (stMissile1.m_Speed - 0.5f), string.Empty, Vector3.zero, Vector3.zero, CUnit.e_UnitType.user, Vector3.zero, false, 0);

                    triggerManager.CreateTrigger(new CTriggerShakeCamera(Time.time + (stMissile1.m_Speed - 0.5f), 0.2f, 0.4f, 20f, 0.2f, CTriggerShakeCamera.e_ShakeDirection.leftRight));
                    triggerManager.CreateTrigger(new CTriggerVibrate(Time.time + (stMissile1.m_Speed - 0.35f), 0f, 100));
                }

                CUIManager uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
                // Raises the stored point another 0.5, to 1.5 for an enemy target, before the
                // effect and the pull use it.
                targetPos.y += 0.5f;
                uiManager.AddDamageFX(m_stSL.strEffect1, targetPos, 1f, stMissile1.m_Speed, false, false);

                // The pull lasts stMissile1.m_Speed seconds and takes m_stSL.nAngle as an
                // argument.
                triggerManager.CreateTrigger(new CTriggerPullDuration(Time.time, stMissile1.m_Speed, m_stSL.nAngle, 0.2f, targetPos, 0.1f, 0.5f));
            }

            if (animState != CAnimatorController.e_State.Skill2 &&
                nextAnimState != CAnimatorController.e_State.Skill2)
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
        // Here the after-process trigger is scheduled 0.2 s after the hit rather than at once.
        triggerManager.CreateTrigger(new CTriggerSkillAfterProcess(Time.time + 0.2f, 0f, m_cOwnerUnit.UnitIndex, m_cTargetUnit.UnitIndex, _Pos,
                                                                        m_stSI, m_stSL, 0f));
    }
}
