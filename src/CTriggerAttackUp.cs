/*
 * Raises the user unit's attack by a fraction of its current value for the trigger's lifetime.
 * Start saves the old value in inBeforeAtt before changing it, and OnDestroy writes that saved
 * value back, so Start has to run first.
 */
using UnityEngine;

// 공격력 상승
public class CTriggerAttackUp : CTrigger {
    float plusAtt;
    float inBeforeAtt;

    public CTriggerAttackUp(float _start_time, float _end_time, float _plus_att) : base(_start_time, _end_time) {
        plusAtt = _plus_att;
    }

    public override void Start() {
        // 유닛 매니저 가져오기
        CUnitManager unitManager = ((CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER));

        // 유저 유닛 가져오기
        CUnit userUnit = unitManager.GetUserUnit();

        if (userUnit == null) {
            return;
        }

        inBeforeAtt = userUnit.PlayerUnit.AttackPoint;
        // plusAtt is a ratio, not a flat amount: an attack of 200 with plusAtt 0.1 becomes 200 +
        // 20 = 220.
        userUnit.PlayerUnit.AttackPoint += userUnit.PlayerUnit.AttackPoint * plusAtt;
    }

    public override void OnDestroy() {
        // 유닛 매니저 가져오기
        CUnitManager unitManager = ((CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER));

        // 유저 유닛 가져오기
        CUnit userUnit = unitManager.GetUserUnit();

        if (userUnit == null) {
            return;
        }

        // Writes back the saved number instead of undoing the ratio, so any other change to
        // AttackPoint made in between is replaced.
        userUnit.PlayerUnit.AttackPoint = inBeforeAtt;
    }

    public override void Update() {
    }
}
