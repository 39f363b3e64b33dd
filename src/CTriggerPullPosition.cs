using UnityEngine;

// 끌어당기는 위치 파악
public class CTriggerPullPosition : CTrigger {
    // 당기는 범위
    float fPullRange = 0f;
    // 당기는 힘
    float fPullForce = 0f;
    // 무시하는 범위
    float fPullIgnoreRange = 0f;
    // 끌어 당기는 위치
    Vector3 vNowPos = Vector3.zero;

    /// <summary>
    /// The ignore range keeps units closer than it (default 1) from being pulled, so they don't
    /// collapse onto the point.
    /// </summary>
    public CTriggerPullPosition(float _start_time, float _end_time, float _pull_range, float _pull_force, Vector3 _pos, float _ignore_range = 1f) : base(_start_time, _end_time) {
        fPullRange = _pull_range;
        fPullForce = _pull_force;
        vNowPos = _pos;
        fPullIgnoreRange = _ignore_range;
    }

    /// <summary>
    /// Pulls every eligible unit inside the range toward vNowPos once, each through a short move
    /// trigger.
    /// </summary>
    public override void Start() {
        // 유닛 매니저 가져오기
        CUnitManager unitManager = ((CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER));

        CUnit unit = null;

        for (int i = 0; i < unitManager.UnitList.Count; ++i) {
            unit = unitManager.UnitList[i];

            if (unit == null) {
                continue;
            }
            else if (unit.UnitType == 0) {
                continue;
            }
            else if (unit.die) {
                continue;
            }

            // 끌어당기기 면역 스킬 갖고 있으면
            if (unit.MonsterUnit.GetHaveMonsterSkill(stMonsterSkill.e_Type.pullImmune) != null) {
                continue;
            }
            else if (unit.GetNavMeshAgentSpeed() == 0f) {
                continue;
            }
            else if (unit.MonsterUnit.m_eMoveAI == stMapRegen.e_MoveAI.path && unit.MonsterUnit.m_bPathContinue) {
                continue;
            }

            // 무적 점프린 몬스터가 있는지 찾는다
            CMonsterSkillJump skillJump = (CMonsterSkillJump)unit.MonsterUnit.GetHaveMonsterSkill(stMonsterSkill.e_Type.jump);
            // Stops the whole pass, not just this unit, so units later in the list are not pulled
            // either.
            if (skillJump != null) {
                // 무시한다
                return;
            }

            // 거리 구하기
            float fDistance = CDefine.GetDistance2D(vNowPos, unit.move.curPos);

            // 범위 안에 있으면
            if (fPullRange > fDistance && fDistance > fPullIgnoreRange) {
                // 방향 벡터
                Vector3 vViewVector = unit.move.curPos - vNowPos;
                // Safe to divide here: the range check guarantees the distance exceeds the ignore
                // range, so the magnitude is not zero.
                Vector3 vNormalize = vViewVector / vViewVector.magnitude;

                // 이동 위치 구하기
                Vector3 vMovePos = unit.move.curPos + (vNormalize * -fDistance * Time.deltaTime);

                // 각도 구하기
                CDefine.fTempValue = 360f - CDefine.CalDegree(unit.move.curPos.x, unit.move.curPos.z, vMovePos.x, vMovePos.z);

                // 위치 구하기
                CDefine.vValue = Vector3.zero;
                // The target is distance × force away along the computed angle. For example,
                // distance 4 and force 0.5 moves the unit 2 units.
                CDefine.vValue.x = -fDistance * fPullForce * Mathf.Cos(CDefine.fTempValue * Mathf.Deg2Rad) + unit.move.curPos.x;
                CDefine.vValue.z = fDistance * fPullForce * Mathf.Sin(CDefine.fTempValue * Mathf.Deg2Rad) + unit.move.curPos.z;
                ((CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER)).CreateTrigger(new CTriggerMove(Time.time, 0.1f, unit.UnitIndex, unit.move.curPos, CDefine.vValue, true, 0f));
            }
        }
    }

    public override void OnDestroy() {
    }

    public override void Update() {
    }
}
