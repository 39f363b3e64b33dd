/*
 * Switches the monster to the run walk state on Start and ends itself on its first Update.
 */
using UnityEngine;

public class CMonsterSkillRun : CMonsterSkill {
    public override void Start() {
        monster.MonsterUnit.walkState = CMonsterInfo.e_WalkState.run;
    }

    public override void Update() {
        OnDestroy();
    }
}
