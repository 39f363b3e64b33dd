/*
 * Applies a skill's damage to every attackable unit inside a circle, once on Start and then after
 * each 0.5 s of accumulated Update time. Damage reads the skill and missile data and tests each
 * unit in the unit manager's list, first by its path position and then by its non-weapon
 * colliders. For each hit it calls DamageProcess, spawns the missile's impact effect and plays its
 * sound. The firstHit flag is kept across ticks, so only the first body hit in the trigger's whole
 * lifetime is passed as first.
 */
using UnityEngine;

public class CTriggerDamageAreaCircle : CTrigger
{
    Vector3 center;

    // Skill index
    int skillIndex;

    // Damage timer
    float damageTimer;

    // Damage range
    float range;
    /// <summary>
    /// Stays true until a unit is actually damaged, then stays false for every later hit and tick.
    /// </summary>
    bool firstHit = true;

    public CTriggerDamageAreaCircle(float startTime, float duration, int unitID, Vector3 center, int skillIndex, float range) : base(startTime, duration, unitID)
    {
        this.center = center;
        this.skillIndex = skillIndex;
        this.range = range;
    }

    /// <summary>
    /// The first damage pass happens at once. damageTimer starts at 0, so the next pass comes after
    /// 0.5 s of Update time.
    /// </summary>
    public override void Start()
    {
        Damage();
    }
    public override void OnDestroy()
    {
    }
    public override void Update()
    {
        damageTimer += Time.deltaTime;
        // Example: with 0.2 s frames the timer reads 0.2, 0.4, 0.6, so the third Update deals
        // damage and resets to 0. The 0.1 s past the threshold is discarded.
        if (damageTimer < 0.5f)
        {
            return;
        }
        damageTimer = 0f;
        Damage();
    }

    void Damage()
    {
        CUIManager uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
        CSoundManager soundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);

        CSkillControl skillControl = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);
        stSkillInfo skillInfo = skillControl.GetSkillInfo(skillIndex);
        // A skill record with enumType 0 ends the pass with no damage.
        if (skillInfo.enumType == 0)
        {
            return;
        }

        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit attacker = unitManager.GetUnit(m_iID); 
        if (attacker == null)
        {
            return;
        }

        CUnit target = null;
        // Every listed unit is tested, including the attacker itself. AttackAble decides which
        // units may actually be hit.
        for (int i = 0; i < unitManager.UnitList.Count; i++)
        {
            target = unitManager.UnitList[i];
            if (target == null)
            {
                continue;
            }

            bool inRange = false;
            Vector3 hitPosition =  target.move.curPos;

            // Always calculate distance by path position not collider position
            if (CDefine.GetDistance2D(center, target.move.curPos) <= range)
            {
                inRange = true;
            }

            // A unit whose path position lies outside the circle still counts if any non-weapon
            // collider is within range. The hit point then moves to that collider, so effects
            // appear where the unit overlaps the circle.
            if (!inRange)
            {
                // If unit distance is out of range, check each collider of unit 
                for (int j = 0; j < target.collisionList.Count; j++)
                {
                    CCollisionProcess collider = target.collisionList[j];
                    if (collider != null && collider.m_eCollisionPart != CCollisionProcess.e_CollisionPart.WEAPON && CDefine.GetDistance2D(center, collider.transform.position) <= range)
                    {
                        inRange = true;
                        hitPosition = collider.transform.position;
                        break;
                    }
                }
            }

            if (inRange && unitManager.AttackAble(attacker, target, true, true))
            {
                // Units whose BODY collision is disabled are skipped even when they are in range.
                if (target.IsEnableCollision(CCollisionProcess.e_CollisionPart.BODY))
                {
                    // For missile fx align
                    Vector3 offset = Vector3.zero;
                    // For start effects whose name contains either marker string, the hit point is
                    // raised and pulled back along z in proportion to the target's height.
                    // Example: height 2 gives an offset of (0, 0.5, -0.67) for the first string
                    // and (0, 0.4, -0.67) for the second.
                    if (skillInfo.strStartEffect.Contains("폭격"))
                    {
                        offset.y = target.GetHeight() / 4f;
                        offset.z = -target.GetHeight() / 3f;
                    }
                    else if (skillInfo.strStartEffect.Contains("산성"))
                    {
                        offset.y = target.GetHeight() / 5f;
                        offset.z = -target.GetHeight() / 3f;
                    }
                    unitManager.DamageProcess(attacker, target, hitPosition + offset, 0f, firstHit, CCollisionProcess.e_CollisionPart.BODY, 0f, 0f, skillInfo.nMissileIndex, skillIndex, 1f, CInput.e_AutoFire.none, stMissileInfo.e_damageType.NONE);

                    CMissileManager missileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
                    stMissileInfo missileInfo = missileManager.GetMissileInfo(skillInfo.nMissileIndex); 
                    // The impact effect and sound are spawned only when the missile record has a
                    // nonzero key.
                    if (missileInfo.m_nKey != 0)
                    {
                        uiManager.AddDamageFX(missileInfo.m_ModelNo, hitPosition + offset, missileInfo.m_Speed, 0f, false, false);
                        soundManager.AddPlay(missileInfo.m_SoundStart);
                    }

                    firstHit = false;
                }
            }
        }
    }
}
