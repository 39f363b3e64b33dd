/*
 * Raises the user unit's MonsterDef by a ratio while the trigger is active. Start saves the old
 * value in inBeforeDefence and OnDestroy restores it, so the two must run in that order.
 */
using UnityEngine;

// 방어력 상승
public class CTriggerDefenceUp : CTrigger {
    float plusDefence;
    float inBeforeDefence;

    public CTriggerDefenceUp(float _start_time, float _end_time, float _defence) : base(_start_time, _end_time) {
        plusDefence = _defence;
    }

    public override void Start() {
        // 유닛 매니저 가져오기
        CUnitManager unitManager = ((CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER));

        // 유저 유닛 가져오기
        CUnit userUnit = unitManager.GetUserUnit();

        if (userUnit == null) {
            return;
        }

        inBeforeDefence = userUnit.PlayerUnit.MonsterDef;
        // Defence 50 with plusDefence 0.3 becomes 50 + 15 = 65.
        userUnit.PlayerUnit.MonsterDef = userUnit.PlayerUnit.MonsterDef + (userUnit.PlayerUnit.MonsterDef * plusDefence);
    }

    public override void OnDestroy() {
        // 유닛 매니저 가져오기
        CUnitManager unitManager = ((CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER));

        // 유저 유닛 가져오기
        CUnit userUnit = unitManager.GetUserUnit();

        if (userUnit == null) {
            return;
        }

        // Writes back the saved value instead of reversing the ratio.
        userUnit.PlayerUnit.MonsterDef = inBeforeDefence;
    }

    public override void Update() {
    }
}
