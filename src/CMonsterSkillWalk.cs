/*
 * Switches the monster to the walk state on Start and ends itself on its first Update.
 */
using UnityEngine;

public class CMonsterSkillWalk : CMonsterSkill {
    public override void Start() {
        monster.MonsterUnit.walkState = CMonsterInfo.e_WalkState.walk;
    }

    public override void Update() {
        OnDestroy();
    }
}
