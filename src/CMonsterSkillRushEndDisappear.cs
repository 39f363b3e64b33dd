/*
 * Charge-and-vanish skill. Start targets the nearest living enemy and aims at a point range_power
 * from it, without NavMesh snapping. Update forces Attack2 until mon_attackready appears. After
 * that, every frame it runs at the point with the weapon collider armed. When the AI manager
 * reports arrival, it queues an immediate unit-removal trigger and ends the skill. Nothing here
 * disables the collider or reacts to hits.
 */
using UnityEngine;

public class CMonsterSkillRushEndDisappear : CMonsterSkill {
    // 돌진창2
    bool bAttacked = false;
    /// <summary>
    /// Here it only ensures the weapon collider is armed once.
    /// </summary>
    bool bNormalAttack = false;
    /// <summary>
    /// Raw computed target; unlike CMonsterSkillRush it is never snapped to the NavMesh.
    /// </summary>
    UnityEngine.Vector3 vSkillDestination;
    /// <summary>
    /// Holds the monster's position at Start and serves as the fixed origin when the destination is
    /// re-aimed.
    /// </summary>
    UnityEngine.Vector3 vHeading;

    public override void Start() {
        // 스킬시작
        CUnitManager mUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit mEnemy = mUnitManager.SearchToNearestEnemy(monster, false, false);
        // Failing any check leaves both vectors at zero, and Update still moves toward
        // vSkillDestination.
        if (mEnemy == null) return;
        if (mEnemy.UnitInfo == null) return;
        if (mEnemy.die) return;
        monster.MonsterUnit.EnemyTarget = mEnemy.UnitIndex;
        // 도착지점을 정해준다.
        CDefine.fTempValue = 360 - CDefine.CalDegree(
            monster.move.curPos.x, monster.move.curPos.z
            , mEnemy.move.curPos.x, mEnemy.move.curPos.z);
        CDefine.vValue = Vector3.zero;
        // 인게임상 실제로 바라보는 방향과 값이 달라서 - 를 붙여서 해결하였음.
        CDefine.vValue.x = -skillInfo.range_power * Mathf.Cos(CDefine.fTempValue * 0.017453292f) + mEnemy.move.curPos.x;
        CDefine.vValue.z = skillInfo.range_power * Mathf.Sin(CDefine.fTempValue * 0.017453292f) + mEnemy.move.curPos.z;
        vSkillDestination = CDefine.vValue;
        vHeading = monster.move.curPos;
    }

    public override void Update() {
        if(monster.die) {
            return;
        }

        if(!bAttacked) {
            // 준비모션이 끝나면
            CAnimatorController.e_State eState = monster.GetAnimState();
            if(eState == CAnimatorController.e_State.mon_attackready) {
                bAttacked = true;
            } else {
                // Requested every frame until the ready state is reported; the return holds back
                // all movement.
                monster.SetAnimState((int)CAnimatorController.e_State.Attack2, true);
            }
            return;
        }


        CUnitManager mUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit mEnemy = mUnitManager.SearchToNearestEnemy(monster, false, false);
        // A null enemy or missing UnitInfo skips the frame, but a dead enemy is not filtered here,
        // unlike in Start.
        if (mEnemy == null) return;
        if (mEnemy.UnitInfo == null) return;
        // 사정거리에 적을 해두어야 한다
        monster.MonsterUnit.EnemyTarget = mEnemy.UnitIndex;
        // 몬스터가 보고있는 각도를 확인하여 몬스터의 위치를 최대 스킬위치 범위만큼 확인한다.
        if (skillInfo.charge_time != 0) {
            // With a nonzero charge_time, the target is recomputed every frame from the Start
            // position toward the enemy's current position.
            CDefine.fTempValue = 360 - CDefine.CalDegree(
             vHeading.x, vHeading.z
             , mEnemy.move.curPos.x, mEnemy.move.curPos.z);
            CDefine.vValue = Vector3.zero;
            CDefine.vValue.x = -skillInfo.range_power * Mathf.Cos(CDefine.fTempValue * 0.017453292f) + mEnemy.move.curPos.x;
            CDefine.vValue.z = skillInfo.range_power * Mathf.Sin(CDefine.fTempValue * 0.017453292f) + mEnemy.move.curPos.z;
            vSkillDestination = CDefine.vValue;
        }
        // 이동시 달리기로 설정
        monster.MonsterUnit.walkState = CMonsterInfo.e_WalkState.run;
        monster.SetDestination(vSkillDestination);
        monster.Walk(true);

        // 도착했는지 검토하여 도달한후에는 다음의 동작으로 바꾼다
        if (!bNormalAttack) {
            // Armed on the first frame after the ready state, without waiting for the Run
            // animation.
            monster.EnableCollision(CCollisionProcess.e_CollisionPart.WEAPON, true);
            monster.SetCollisionSkillIndex(CCollisionProcess.e_CollisionPart.WEAPON, skillIndex);
            bNormalAttack = true;
        }

        CAIManager mAIMgr = (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);
        // Removal is queued with zero delay at the current time, and the skill ends itself.
        if (mAIMgr.ArrivalDestination(monster, Vector3.zero)) {
            // 돌진을 STOP으로하면 덜덜덜 떨면서 전진해서 돌진하였다가 갑자기 사라지는 문제를 발견.
            // 현재 유닛 삭제 및 추가 카운트를 깎는 방식으로 이 경우 처리.
            CTriggerManager mTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
            CTrigger pTrigger = new CTriggerRemoveUnitAddRemoveCount(Time.time, 0f, monster.UnitIndex);
            mTriggerManager.CreateTrigger(pTrigger);
            OnDestroy();
        }
    }
}
