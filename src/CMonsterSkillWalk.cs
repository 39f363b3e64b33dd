using UnityEngine;

/// <summary>
/// Sets walk mode, then ends on the first Update.
/// </summary>
public class CMonsterSkillWalk : CMonsterSkill {
    public override void Start() {
        m_mySelf.EnemyData.WalkState = CMonsterInfo.e_WalkState.walk;
    }

    public override void Update() {
        OnDestroy();
    }
}
