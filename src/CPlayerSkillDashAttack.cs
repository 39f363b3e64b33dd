/*
 * Runs a player dash strike as a per-frame state machine. Start picks the animation: Skill1 when
 * the nearest enemy is within the user unit's nMaxDistance, Skill3 otherwise. Update keeps
 * requesting that state until the animator reports it as next. On the following frame it aims,
 * queues a CTriggerMove that carries the owner toward the target, and lengthens animTimer by the
 * travel time. Once that time has passed it queues camera shake, vibration and area damage. When
 * the animator leaves the chosen state, the queued triggers are removed and the skill ends through
 * OnDestroy.
 */
using UnityEngine;

public class CPlayerSkillDashAttack : CPlayerSkill
{
    private float timer;
    private float animTimer;
    private float skillStartTimer;
    private int skillGetObjID;
    private bool startAnimation;
    private bool shootCondition;
    private bool shootFinish;

    private CAnimatorController.e_State skillState;
    CUnit nearUnit;
    public override void Start()
    {
        timer = 0f;
        // Base wait before the hit, scaled by animation speed: at speed 2 it is 0.2 / 2 = 0.1 s.
        // Update later adds the dash travel time to it.
        animTimer = 0.2f / m_cOwnerUnit.GetAnimSpeed();
        startAnimation = false;
        shootCondition = false;
        // Absolute start time that the hit check in Update measures animTimer from.
        skillStartTimer = Time.time;
        skillGetObjID = 0;

        skillState = CAnimatorController.e_State.Skill3;

        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        nearUnit = unitManager.SearchToNearestEnemy(m_cOwnerUnit, false, true);
        if (nearUnit != null)
        {
            // The range is measured from the user unit, not from m_cOwnerUnit, and compared with
            // the user unit's nMaxDistance.
            float distance = Vector3.Distance(unitManager.GetUserUnit().move.curPos, nearUnit.move.curPos);
            if (distance < unitManager.GetUserUnit().UnitInfo.nMaxDistance)
            {
                skillState = CAnimatorController.e_State.Skill1;
            }
        }
    }
    public override void Update()
    {
        timer += Time.deltaTime;
        if(startAnimation == false)
        {
            CAnimatorController.e_State nextAnimState = m_cOwnerUnit.GetNextAnimState();
            if(nextAnimState == skillState)
            {
                startAnimation = true;
            }
            else
            {
                // Re-issued every frame until GetNextAnimState reports skillState. The weapon
                // collision is tagged with this skill's index at the same time.
                m_cOwnerUnit.SetAnimState((int)skillState, false);
                if(skillState == CAnimatorController.e_State.Skill3)
                {
                    // Only the Skill3 variant, chosen when no enemy is in range, sets sub state 1.
                    m_cOwnerUnit.SetAnimSubState(1f);
                }
                m_cOwnerUnit.SetCollisionSkillIndex(CCollisionProcess.e_CollisionPart.WEAPON, m_stSI.skill_index);
            }
        }
        else
        {
            if(shootCondition == false)
            {
                // Set first so that aiming and the move trigger run only on the first frame after
                // the animation is confirmed.
                shootCondition = true;
                CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
                // Fallback landing point 4.5 units along the effect transform's forward. It is
                // replaced by the enemy's position when that enemy is still in range now, and the
                // enemy's index is then recorded for the damage trigger.
                Vector3 position = m_cOwnerUnit.move.curPos + (m_cOwnerUnit.Visual.m_fxTransform.forward * 4.5f);
                if (nearUnit != null)
                {
                    float distance = Vector3.Distance(unitManager.GetUserUnit().move.curPos, nearUnit.move.curPos);
                    if (distance < unitManager.GetUserUnit().UnitInfo.nMaxDistance)
                    {
                        skillGetObjID = nearUnit.UnitIndex;
                        position = nearUnit.move.curPos;
                    }
                }

                m_cOwnerUnit.SetTargetRotation(m_cOwnerUnit.move.curPos, position);
                m_cOwnerUnit.move.m_vec3moveDirection = Vector2.zero;

                // Worked example: an aim point 9 units from the user unit gives distance2 = 8. At
                // animation speed 1, jumpTimer = 8 / 20 = 0.4 s, so animTimer grows from 0.2 to
                // 0.6.
                float distance2 = Vector3.Distance(unitManager.GetUserUnit().move.curPos, position) - 1f;
                float jumpTimer = ((distance2 / 20f) / m_cOwnerUnit.GetAnimSpeed());
                animTimer += jumpTimer;
                // The end point is rebuilt from an angle and distance2 around the owner's
                // position, so the move stops one unit short of the aim point. CDefine.fTempValue
                // and CDefine.vValue are shared static scratch values, read right after being set.
                CDefine.fTempValue = 360 - CDefine.CalDegree(m_cOwnerUnit.move.curPos.x, m_cOwnerUnit.move.curPos.z, position.x, position.z);
                CDefine.vValue = Vector3.zero;
                CDefine.vValue.x = -distance2 * Mathf.Cos(CDefine.fTempValue * Mathf.Deg2Rad)  + m_cOwnerUnit.move.curPos.x;
                CDefine.vValue.z = distance2 * Mathf.Sin(CDefine.fTempValue * Mathf.Deg2Rad) + m_cOwnerUnit.move.curPos.z;

                CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
                triggerManager.CreateTrigger(new CTriggerMove(Time.time, jumpTimer, m_cOwnerUnit.UnitIndex,
                                            m_cOwnerUnit.move.curPos, CDefine.vValue, true, 0f));
            }
            // Fires the hit 0.1 s before skillStartTimer + animTimer. With the 0.6 s example and a
            // start at 10.0, it fires once Time.time reaches 10.5. shootFinish limits it to one
            // hit.
            if(shootFinish == false && skillStartTimer + animTimer <= Time.time + 0.1f)
            {
                shootFinish = true;

                CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
                triggerManager.CreateTrigger(new CTriggerShakeCamera(Time.time, 0f, 0.3f, 20f, 0.2f, CTriggerShakeCamera.e_ShakeDirection.leftRight));
                triggerManager.CreateTrigger(new CTriggerVibrate(Time.time, 0f, 50));
                // 데미지 처리
                triggerManager.CreateTrigger(new CTriggerDamageAreaAngle(Time.time, 0f, m_cOwnerUnit.UnitIndex, m_cOwnerUnit.move.curPos,
                                                        m_stSI.skill_index, m_stSI.fArgument1, m_stSI.fArgument2, skillGetObjID, 0f, true, 0f));
            }

            CAnimatorController.e_State animState = m_cOwnerUnit.GetAnimState();
            CAnimatorController.e_State nextAnimState = m_cOwnerUnit.GetNextAnimState();
            // The skill ends once neither the current nor the next animator state is skillState.
            // The move and damage triggers are removed for this owner only; shake and vibrate
            // triggers are removed by type alone, with no unit index.
            if (animState != skillState &&
                nextAnimState != skillState)
            {
                CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
                triggerManager.RemoveTrigger(m_cOwnerUnit.UnitIndex, typeof(CTriggerMove));
                triggerManager.RemoveTrigger(typeof(CTriggerShakeCamera));
                triggerManager.RemoveTrigger(typeof(CTriggerVibrate));
                triggerManager.RemoveTrigger(m_cOwnerUnit.UnitIndex, typeof(CTriggerDamageAreaAngle));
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
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        // Each hit applies the knockBack option from the owner's current position, passing this
        // skill's index and the caller's offset.
        unitManager.SkillHitAfterOption(m_cTargetUnit, m_cOwnerUnit.UnitIndex, stMonsterSkill.e_Option.knockBack, 0.2f, m_cOwnerUnit.move.curPos, 3f, m_stSI.skill_index, _Offset);
    }
}
