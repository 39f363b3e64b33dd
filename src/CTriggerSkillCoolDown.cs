using UnityEngine;
using System.Collections.Generic;

// 스킬 쿨타임 변경
public class CTriggerSkillCoolDown : CTrigger {
    // 변경 할 스킬 쿨타임 배율
    float baseSkillCoolDown;
    // 기존 스킬 쿨타임
    Dictionary<byte, float> baseSkillCoolDownList = new Dictionary<byte, float>();

    /// <summary>
    /// _change_gauge scales each skill's maximum gauge. For example, 0.8 turns 10 into 8.
    /// </summary>
    public CTriggerSkillCoolDown(float _start_time, float _end_time, float _change_gauge) : base(_start_time, _end_time) {
        baseSkillCoolDown = _change_gauge;
    }

    public override void Start() {
        // 유닛 매니저 가져오기
        CUnitManager unitManager = ((CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER));

        // 유저 유닛 가져오기
        CUnit userUnit = unitManager.GetUserUnit();

        if (userUnit == null) {
            return;
        }

        // 장착한 스킬 개수 만큼 돌리기
        for (byte i = 0; i < userUnit.PlayerUnit.m_listEquipSkill.Count; ++i) {
            CPlayerInfo.cEquipSkill playerSkill = userUnit.PlayerUnit.m_listEquipSkill[i];

            if (playerSkill != null) {
                // Each slot is backed up only once, so the original value survives if Start runs
                // again, and the scale is never applied twice.
                if (!baseSkillCoolDownList.ContainsKey(i)) {
                    // 기존 스킬 쿨타임 백업
                    baseSkillCoolDownList.Add(i, playerSkill.m_fGauge_Max);

                    // 스킬 최대 게이지 변경 시켜주기
                    userUnit.PlayerUnit.ChangeSkillMaxGauge(i, playerSkill.m_fGauge_Max * baseSkillCoolDown);
                }
            }
        }
    }

    /// <summary>
    /// Restores only the backed-up slots, then clears the backup so a later Start takes fresh
    /// values.
    /// </summary>
    public override void OnDestroy() {
        // 유닛 매니저 가져오기
        CUnitManager unitManager = ((CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER));

        // 유저 유닛 가져오기
        CUnit userUnit = unitManager.GetUserUnit();

        if (userUnit == null) {
            return;
        }

        // 장착한 스킬 개수 만큼 돌리기
        for (byte i = 0; i < userUnit.PlayerUnit.m_listEquipSkill.Count; ++i) {
            CPlayerInfo.cEquipSkill playerSkill = userUnit.PlayerUnit.m_listEquipSkill[i];

            if (playerSkill != null) {
                if (baseSkillCoolDownList.ContainsKey(i)) {
                    // 스킬 최대 게이지 변경 시켜주기
                    userUnit.PlayerUnit.ChangeSkillMaxGauge(i, baseSkillCoolDownList[i]);
                }
            }
        }

        // 백업 지우기
        baseSkillCoolDownList.Clear();
    }

    public override void Update() {
    }
}
