using UnityEngine;
using System.Collections.Generic;

// 스킬 맨 마지막에 히트당하기
public class CTriggerEndSkillHit : CTrigger {
    // skillInfoIndex
    int skillInfoIndex = 0;
    // vStandPos
    Vector3 vStandPos = Vector3.zero;
    // assailantUID
    int assailantUID = 0;

    public CTriggerEndSkillHit(float _start_time, float _end_time, int _assailant_uid, Vector3 _stand_pos, int _skill_info_Index) : base(_start_time, _end_time) {
        skillInfoIndex = _skill_info_Index;
        vStandPos = _stand_pos;
        assailantUID = _assailant_uid;
    }

    /// <summary>
    /// Gathers attackable units, other than the attacker, within the skill range of the stand
    /// position.
    /// </summary>
    public override void Start() {
        // 유닛 매니저 가져오기
        CUnitManager unitManager = ((CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER));

        // 유저 유닛 가져오기
        CUnit userUnit = unitManager.GetUserUnit();

        if (userUnit == null) {
            return;
        }

        // 스킬 정보를 가져오기 위해서 스킬 컨트롤러 가져오기
        CSkillControl skillController = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);

        // 스킬 인포 가져오기
        stSkillInfo skillInfo = skillController.GetSkillInfo(skillInfoIndex);
        CUnit unit = null;

        // 나중에 히트 체크할 리스트
        List<CUnit> listHitCheck = new List<CUnit>();

        // 리스트에 추가하기
        for (int i = 0; i < unitManager.UnitList.Count; ++i) {
            // Units are not null-checked here, unlike in the pull trigger, so a null entry would
            // throw.
            unit = unitManager.UnitList[i];

            // 가해자가 아니면
            if (assailantUID != unit.UnitIndex) {
                // 공격 할수 있는지 여부
                if (!unitManager.AttackAble(userUnit, unit, true, true)) {
                    continue;
                }

                // 거리 체크
                float fDiff = CDefine.GetDistance2D(vStandPos, unit.move.curPos);

                // 거리 보다 작으면
                if (fDiff < skillInfo.fArgument1) {
                    // 히트 체크 리스트에 추가
                    listHitCheck.Add(unit);
                }
            }
        }
    }

    public override void OnDestroy() {
    }

    public override void Update() {
    }
}
