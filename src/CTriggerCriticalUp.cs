/*
 * Scales the user unit's critical damage by a ratio while the trigger lives. Start keeps the old
 * value in inBeforeDamage and OnDestroy puts it back, which relies on Start having run first.
 */
using UnityEngine;

// 치명타 데미지 상승
public class CTriggerCriticalUp : CTrigger {
    float changeCriticalDamage;
    float inBeforeDamage;

    public CTriggerCriticalUp(float _start_time, float _end_time, float _change_critical_damage) : base(_start_time, _end_time) {
        changeCriticalDamage = _change_critical_damage;
    }

    public override void Start() {
        // 유닛 매니저 가져오기
        CUnitManager unitManager = ((CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER));

        // 유저 유닛 가져오기
        CUnit userUnit = unitManager.GetUserUnit();

        if (userUnit == null) {
            return;
        }

        inBeforeDamage = userUnit.PlayerUnit.CriticalDamage;
        // With critical damage 1.5 and changeCriticalDamage 0.2 the result is 1.5 + 0.3 = 1.8; a
        // negative ratio lowers it instead.
        userUnit.PlayerUnit.CriticalDamage = userUnit.PlayerUnit.CriticalDamage + (userUnit.PlayerUnit.CriticalDamage * changeCriticalDamage);
    }

    public override void OnDestroy() {
        // 유닛 매니저 가져오기
        CUnitManager unitManager = ((CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER));

        // 유저 유닛 가져오기
        CUnit userUnit = unitManager.GetUserUnit();

        if (userUnit == null) {
            return;
        }

        // Sets the stored value directly, so any change made to CriticalDamage while the trigger
        // was active is lost.
        userUnit.PlayerUnit.CriticalDamage = inBeforeDamage;
    }

    public override void Update() {
    }
}
