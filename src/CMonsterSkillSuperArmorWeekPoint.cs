/*
 * Skill with empty Start and Update, so it adds no per-frame behaviour.
 */
using UnityEngine;

public class CMonsterSkillSuperArmorWeekPoint : CMonsterSkill {
    public override void Start() {
    }

    public override void Update() {
    }
}
