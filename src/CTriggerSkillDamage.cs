/*
 * After each 0.5 s of accumulated Update time, deals a skill's damage from the trigger's unit to
 * one target unit. It reads the skill info, computes the damage with CalcDamage, applies it
 * through DamageProcess above the target's path position, and spawns the missile's effect and
 * sound. A tick is dropped when the skill type is 0, when either unit is missing, or when
 * AttackAble refuses. Start does nothing, so the first hit comes only after 0.5 s.
 */
using UnityEngine;

public class CTriggerSkillDamage : CTrigger
{
    // Target unit id
    int targetUnitID;

    // Skill index
    int skillIndex;
    float damageTimer;

    public CTriggerSkillDamage(float startTime, float duration, int unitID, int targetUnitID, int skillIndex) : base(startTime, duration, unitID)
    {
        this.targetUnitID = targetUnitID;
        this.skillIndex = skillIndex;
    }

    public override void Start()
    {
    }
    public override void OnDestroy()
    {
    }
    public override void Update()
    {
        damageTimer += Time.deltaTime;
        if (damageTimer < 0.5f)
        {
            return;
        }
        damageTimer = 0f;

        CUIManager uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
        CSoundManager soundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);

        CSkillControl skillControl = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);
        stSkillInfo skillInfo = skillControl.GetSkillInfo(skillIndex);
        if (skillInfo.SkillType == 0)
        {
            return;
        }

        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit attacker = unitManager.GetUnit(UnitID);
        if (attacker == null)
        {
            return;
        }

        CUnit target = unitManager.GetUnit(targetUnitID);
        if (target == null)
        {
            return;
        }

        if (unitManager.AttackAble(attacker, target, true, true))
        {
            float damage = unitManager.CalcDamage(attacker, target, 0f, CUnitManager.e_CriticalType.none, 0f, skillInfo.MissileIndex, skillIndex, 1f);
            // The hit point is raised by the target's height: a height of 1.8 places it 1.8 above
            // the path position. The effect below is spawned at the path position itself.
            unitManager.DamageProcess(attacker, target, target.Path.Position + new Vector3(0f, target.GetHeight(), 0f), damage, false, CCollisionProcess.e_CollisionPart.BODY, 0f, 0f, 0, 0, 1f, CInput.e_AutoFire.none, stMissileInfo.e_damageType.NONE);

            CMissileManager missileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
            stMissileInfo missileInfo = missileManager.GetMissileInfo(skillInfo.MissileIndex); 
            // The effect and sound are spawned only when the missile record's IdentifierIndex is
            // nonzero.
            if (missileInfo.IdentifierIndex != 0)
            {
                uiManager.AddDamageFX(missileInfo.Fx, target.Path.Position, missileInfo.Lifetime, 0f, false, false);
                soundManager.AddPlay(missileInfo.SoundPath);
            }
        }
    }
}
