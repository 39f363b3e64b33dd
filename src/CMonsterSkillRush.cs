/*
 * Charge skill. Start targets the nearest living enemy and computes a point range_power from it,
 * snapped to the NavMesh. Update then works in phases: it forces Attack2 until mon_attackready
 * appears, then runs to the destination and arms the weapon collider once Run plays. When the
 * monster arrives, or for charge_type 0 on a hit, the charge stops. A timed window then ends by
 * disabling the NavMesh agent. Once the animation is back to Idle, Walk or Run, the agent is
 * restored and the skill ends.
 */
using UnityEngine;

public class CMonsterSkillRush : CMonsterSkill {
    // 돌진창
    bool bPlayAnim = false;
    /// <summary>
    /// Latched when the ready motion state is reached; until then Update only forces Attack2 and
    /// returns.
    /// </summary>
    bool bAttacked = false;
    /// <summary>
    /// Set when the charge ends by arrival or hit; after that the charge block is skipped and only
    /// the timing and cleanup code runs.
    /// </summary>
    bool bNormalAttack = false;
    /// <summary>
    /// While set, cleanup waits; the first frame whose time passes fSpeedFixedTime clears it and
    /// disables the NavMesh agent.
    /// </summary>
    bool bTemporarySpeedFixed = false;
    float fSpeedFixedTime = 0f;
    /// <summary>
    /// vSkillDestination is the NavMesh-snapped target, vHeading the unsnapped computed point, and
    /// vTemp the monster's position at Start, used as a fixed origin.
    /// </summary>
    UnityEngine.Vector3 vSkillDestination;
    UnityEngine.Vector3 vTemp;
    UnityEngine.Vector3 vHeading;

    public override void Start() {
        // 스킬시작
        CUnitManager mUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        // If any check fails, Start returns before the destination is set, so vSkillDestination
        // and vTemp keep their default zero vectors.
        CUnit mEnemy = mUnitManager.SearchToNearestEnemy(monster, false, false);
        if (mEnemy == null) return;
        if (mEnemy.UnitInfo == null) return;
        if (mEnemy.die) return;
        monster.MonsterUnit.EnemyTarget = mEnemy.UnitIndex;
        // 도착지점을 정해준다.
        CDefine.fTempValue = 360 - CDefine.CalDegree(
            monster.move.curPos.x, monster.move.curPos.z
            , mEnemy.move.curPos.x, mEnemy.move.curPos.z);
        CDefine.vValue = Vector3.zero;
        // 0.017453292 is pi/180, turning the degree angle into radians; the point lies range_power
        // from the enemy, with x negated as in the other rush skill.
        CDefine.vValue.x = -skillInfo.range_power * Mathf.Cos(CDefine.fTempValue * 0.017453292f) + mEnemy.move.curPos.x;
        CDefine.vValue.z = skillInfo.range_power * Mathf.Sin(CDefine.fTempValue * 0.017453292f) + mEnemy.move.curPos.z;
        vHeading = CDefine.vValue;
        // Searches within 100 units on all NavMesh areas (mask -1); if nothing is found,
        // vSkillDestination keeps its previous value.
        if (UnityEngine.NavMesh.SamplePosition(CDefine.vValue, out CDefine.navhitValue, 100, -1)) {
            vSkillDestination = CDefine.navhitValue.position;
        }
        vTemp = monster.move.curPos;
    }

    public override void Update() {
        // Used only as the comparison value when forming isHit and isTrue.
        bool bTrue = true;
        if(monster.die) {
            return;
        }

        if(!bAttacked) {
            // 준비모션이 끝나면
            CAnimatorController.e_State eState = monster.GetAnimState();
            if(eState == CAnimatorController.e_State.mon_attackready) {
                bAttacked = true;
            }
            else {
                // Requests Attack2 every frame until the controller reports mon_attackready; the
                // return holds back every later phase.
                monster.SetAnimState((int)CAnimatorController.e_State.Attack2, true);
            }
            return;
        }
        if (!bNormalAttack) {
            CUnitManager mUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
            CUnit mEnemy = mUnitManager.SearchToNearestEnemy(monster, false, false);
            // A missing, incomplete or dead enemy skips the rest of the frame, including the
            // timing and cleanup code below.
            if (mEnemy == null) return;
            if (mEnemy.UnitInfo == null) return;
            if (mEnemy.die) return;
            // 적이 사망한 것이 아니라면
            // 사정거리에 적을 해두어야 한다
            monster.MonsterUnit.EnemyTarget = mEnemy.UnitIndex;
            // 몬스터가 보고있는 각도를 확인하여 몬스터의 위치를 최대 스킬위치 범위만큼 확인한다.
            if (skillInfo.charge_time != 0) {
                // With a nonzero charge_time, the destination is re-aimed every frame at the
                // enemy's current position, using the Start position vTemp as the origin instead
                // of the monster's current one.
                CDefine.fTempValue = 360 - CDefine.CalDegree(
                 vTemp.x, vTemp.z
                 , mEnemy.move.curPos.x, mEnemy.move.curPos.z);
                CDefine.vValue = Vector3.zero;
                CDefine.vValue.x = -skillInfo.range_power * Mathf.Cos(CDefine.fTempValue * 0.017453292f) + mEnemy.move.curPos.x;
                CDefine.vValue.z = skillInfo.range_power * Mathf.Sin(CDefine.fTempValue * 0.017453292f) + mEnemy.move.curPos.z;
                vHeading = CDefine.vValue;
                if (UnityEngine.NavMesh.SamplePosition(CDefine.vValue, out CDefine.navhitValue, 100, -1))
                {
                    vSkillDestination = CDefine.navhitValue.position;
                }
            }
            // 이동시 달리기로 설정
            monster.MonsterUnit.walkState = CMonsterInfo.e_WalkState.run;
            monster.SetDestination(vSkillDestination);
            monster.Walk(true);

            // 도착했는지 검토하여 도달한후에는 다음의 동작으로 바꾼다
            if (!bPlayAnim) {
                CAnimatorController.e_State eState = monster.GetAnimState();
                // The weapon collider is armed once only, on the first frame the Run animation is
                // actually playing.
                if (eState == CAnimatorController.e_State.Run) {
                    monster.EnableCollision(CCollisionProcess.e_CollisionPart.WEAPON, true);
                    monster.SetCollisionSkillIndex(CCollisionProcess.e_CollisionPart.WEAPON, skillIndex);
                    bPlayAnim = true;
                }
            }

            CAIManager mAIMgr = (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);
            // On arrival the monster goes back to walking and the fixed window starts at the
            // current time, so the agent is disabled on the next frame with a later time.
            if (mAIMgr.ArrivalDestination(monster, Vector3.zero)) {
                // 다돌진했음
                bNormalAttack = true;
                monster.EnableCollision(CCollisionProcess.e_CollisionPart.WEAPON, false);
                monster.MonsterUnit.walkState = CMonsterInfo.e_WalkState.walk;
                monster.Walk(true);
                bTemporarySpeedFixed = true;
                fSpeedFixedTime = Time.time;
            }
            CCollisionProcess failCollisionProcess = monster.GetCCollisionProcess(CCollisionProcess.e_CollisionPart.WEAPON);
            // isHit is false when the monster has no weapon collision process.
            bool isHit = failCollisionProcess != null ? failCollisionProcess.IsHit(CCollisionProcess.cHitInfo.e_Type.unit, mEnemy.UnitIndex, string.Empty) == bTrue : false;
            // isTrue requires the charge to have ended by arrival and the snapped destination to
            // differ in 2D from the raw computed point.
            bool isTrue = !CDefine.IsSame2D(vSkillDestination, vHeading) && bNormalAttack == bTrue;
            // 충돌체크
            if (skillInfo.charge_type == 0 && ((isHit == true) || isTrue)) {
                bNormalAttack = true;
                monster.EnableCollision(CCollisionProcess.e_CollisionPart.WEAPON, false);
                monster.SetAnimState((int)CAnimatorController.e_State.Attack3, true);

                bTemporarySpeedFixed = true;
                fSpeedFixedTime = Time.time + 0.8f;

                CCameraManager mCameraManager = (CCameraManager)Manager(CManager.EManagerID.MI_CAMERA_MANAGER);
                mCameraManager.SetShakeOption(0.3f, 20f);
                mCameraManager.StartLeftRightShake(0.3f);

                CTriggerManager mTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
                mTriggerManager.CreateTrigger(new CTriggerAnimStateChange(Time.time + 1f, 0f, monster.UnitIndex, (int)CAnimatorController.e_State.Attack5, true));
                LaunchMissile(mEnemy.move.curPos);
            }
        }
        // The first frame after fSpeedFixedTime turns the NavMesh agent off while the post-charge
        // animation plays.
        if(bTemporarySpeedFixed && fSpeedFixedTime < Time.time) {
            bTemporarySpeedFixed = false;
            monster.NavMeshAgentEnable(false);
        }
        if(!bTemporarySpeedFixed && bNormalAttack) {
            CAnimatorController.e_State eState = monster.GetAnimState();
            // Cleanup waits until the animation settles into Idle, Walk or Run. It then restores
            // the agent, pins the destination to the current position, refreshes the path and ends
            // the skill.
            if(eState == CAnimatorController.e_State.Idle || eState == CAnimatorController.e_State.Walk || eState == CAnimatorController.e_State.Run) {
                monster.NavMeshAgentEnable(true);
                monster.MonsterUnit.walkState = CMonsterInfo.e_WalkState.walk;
                monster.SetDestination(monster.move.curPos);
                CAIManager pAIManager = (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);
                pAIManager.UpdatePath(monster);
                monster.Walk(true);
                OnDestroy();
            }
        }
    }
}
