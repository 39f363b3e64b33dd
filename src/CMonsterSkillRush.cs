using UnityEngine;

/// <summary>
/// Rush skill: waits for the ready pose, charges past the nearest enemy with the weapon collider
/// on, then on hit or arrival attacks, shakes the camera and hands the unit back to normal pathing.
/// </summary>
public class CMonsterSkillRush : CMonsterSkill {
    // 돌진창
    bool bPlayAnim = false;
    bool bAttacked = false;
    bool bNormalAttack = false;
    bool bTemporarySpeedFixed = false;
    float fSpeedFixedTime = 0f;
    UnityEngine.Vector3 vSkillDestination;
    UnityEngine.Vector3 vTemp;
    UnityEngine.Vector3 vHeading;

    public override void Start() {
        // 스킬시작
        CUnitManager mUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit mEnemy = mUnitManager.SearchToNearestEnemy(m_mySelf, false, false);
        if (mEnemy == null) return;
        if (mEnemy.UnitData == null) return;
        if (mEnemy.UnitData.bIsDead) return;
        m_mySelf.EnemyData.EnemyTarget = mEnemy.UnitID;
        // 도착지점을 정해준다.
        CDefine.m_fRot = 360 - CDefine.CalDegree(
            m_mySelf.State.Destination.x, m_mySelf.State.Destination.z
            , mEnemy.State.Destination.x, mEnemy.State.Destination.z);
        CDefine.m_vTemp = Vector3.zero;
        // The point lies m_fMoveLength beyond the enemy along the line from the monster, so the
        // charge overshoots its target. 0.017453292 converts degrees to radians (pi / 180).
        CDefine.m_vTemp.x = -mRushSkillInfo.m_fMoveLength * Mathf.Cos(CDefine.m_fRot * 0.017453292f) + mEnemy.State.Destination.x;
        CDefine.m_vTemp.z = mRushSkillInfo.m_fMoveLength * Mathf.Sin(CDefine.m_fRot * 0.017453292f) + mEnemy.State.Destination.z;
        vHeading = CDefine.m_vTemp;
        // If no navmesh point is found within 100 units, vSkillDestination keeps its previous
        // value, which is zero on the first call.
        if (UnityEngine.NavMesh.SamplePosition(CDefine.m_vTemp, out CDefine.m_mNavigationHit, 100, -1)) {
            vSkillDestination = CDefine.m_mNavigationHit.position;
        }
        // Charge origin is frozen here so later recomputations aim along the same starting line.
        vTemp = m_mySelf.State.Destination;
    }

    public override void Update() {
        bool bTrue = true;
        if(m_mySelf.UnitData.bIsDead) {
            return;
        }

        // Keeps requesting Attack2 every frame until the animator reports mon_attackready; nothing
        // moves before that.
        if(!bAttacked) {
            // 준비모션이 끝나면
            CAnimatorController.e_State eState = m_mySelf.GetAnimState();
            if(eState == CAnimatorController.e_State.mon_attackready) {
                bAttacked = true;
            }
            else {
                m_mySelf.SetAnimState(CAnimatorController.e_State.Attack2, true);
            }
            return;
        }
        if (!bNormalAttack) {
            CUnitManager mUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
            CUnit mEnemy = mUnitManager.SearchToNearestEnemy(m_mySelf, false, false);
            if (mEnemy == null) return;
            if (mEnemy.UnitData == null) return;
            if (mEnemy.UnitData.bIsDead) return;
            // 적이 사망한 것이 아니라면
            // 사정거리에 적을 해두어야 한다
            m_mySelf.EnemyData.EnemyTarget = mEnemy.UnitID;
            // 몬스터가 보고있는 각도를 확인하여 몬스터의 위치를 최대 스킬위치 범위만큼 확인한다.
            if (mRushSkillInfo.m_nDirectionFixed == 0) {
                // With m_nDirectionFixed == 0 the target point follows the enemy each frame, still
                // measured from the frozen origin.
                CDefine.m_fRot = 360 - CDefine.CalDegree(
                 vTemp.x, vTemp.z
                 , mEnemy.State.Destination.x, mEnemy.State.Destination.z);
                CDefine.m_vTemp = Vector3.zero;
                CDefine.m_vTemp.x = -mRushSkillInfo.m_fMoveLength * Mathf.Cos(CDefine.m_fRot * 0.017453292f) + mEnemy.State.Destination.x;
                CDefine.m_vTemp.z = mRushSkillInfo.m_fMoveLength * Mathf.Sin(CDefine.m_fRot * 0.017453292f) + mEnemy.State.Destination.z;
                vHeading = CDefine.m_vTemp;
                if (UnityEngine.NavMesh.SamplePosition(CDefine.m_vTemp, out CDefine.m_mNavigationHit, 100, -1))
                {
                    vSkillDestination = CDefine.m_mNavigationHit.position;
                }
            }
            // 이동시 달리기로 설정
            m_mySelf.EnemyData.WalkState = CMonsterInfo.e_WalkState.run;
            m_mySelf.SetDestination(vSkillDestination);
            m_mySelf.Walk(true);

            // 도착했는지 검토하여 도달한후에는 다음의 동작으로 바꾼다
            if (!bPlayAnim) {
                CAnimatorController.e_State eState = m_mySelf.GetAnimState();
                if (eState == CAnimatorController.e_State.Run) {
                    m_mySelf.EnableCollision(CCollisionProcess.e_CollisionPart.WEAPON, true);
                    m_mySelf.SetCollisionSkillIndex(CCollisionProcess.e_CollisionPart.WEAPON, skill_index);
                    bPlayAnim = true;
                }
            }

            CAIManager mAIMgr = (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);
            // Arrival ends the charge and drops back to walk; the speed lock expires on the next
            // frame because fSpeedFixedTime is now.
            if (mAIMgr.ArrivalDestination(m_mySelf, Vector3.zero)) {
                // 다돌진했음
                bNormalAttack = true;
                m_mySelf.EnableCollision(CCollisionProcess.e_CollisionPart.WEAPON, false);
                m_mySelf.EnemyData.WalkState = CMonsterInfo.e_WalkState.walk;
                m_mySelf.Walk(true);
                bTemporarySpeedFixed = true;
                fSpeedFixedTime = Time.time;
            }
            CCollisionProcess failCollisionProcess = m_mySelf.GetCCollisionProcess(CCollisionProcess.e_CollisionPart.WEAPON);
            bool isHit = failCollisionProcess != null ? failCollisionProcess.IsHit(CCollisionProcess.cHitInfo.e_Type.unit, mEnemy.UnitID, string.Empty) == bTrue : false;
            // True only after arrival when the navmesh snapped the destination away from the
            // computed point, so an end against an edge also counts as a hit.
            bool isTrue = !CDefine.IsSame2D(vSkillDestination, vHeading) && bNormalAttack == bTrue;
            // 충돌체크
            if (mRushSkillInfo.m_nHitCheckType == 0 && ((isHit == true) || isTrue)) {
                bNormalAttack = true;
                m_mySelf.EnableCollision(CCollisionProcess.e_CollisionPart.WEAPON, false);
                m_mySelf.SetAnimState(CAnimatorController.e_State.Attack3, true);

                bTemporarySpeedFixed = true;
                fSpeedFixedTime = Time.time + 0.8f;

                CCameraManager mCameraManager = (CCameraManager)Manager(CManager.EManagerID.MI_CAMERA_MANAGER);
                mCameraManager.SetShakeOption(0.3f, 20f);
                mCameraManager.StartLeftRightShake(0.3f);

                CTriggerManager mTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
                mTriggerManager.CreateTrigger(new CTriggerAnimStateChange(Time.time + 1f, 0f, m_mySelf.UnitID, (int)CAnimatorController.e_State.Attack5, true));
                LaunchMissile(mEnemy.State.Destination);
            }
        }
        if(bTemporarySpeedFixed && fSpeedFixedTime < Time.time) {
            bTemporarySpeedFixed = false;
            // The nav agent stays off until an idle or moving state is reached, so the attack
            // animations are not dragged along by pathing.
            m_mySelf.NavMeshAgentEnable(false);
        }
        if(!bTemporarySpeedFixed && bNormalAttack) {
            CAnimatorController.e_State eState = m_mySelf.GetAnimState();
            // Targeting its own current position stops the unit in place before the skill ends and
            // AI pathing resumes.
            if(eState == CAnimatorController.e_State.Idle || eState == CAnimatorController.e_State.Walk || eState == CAnimatorController.e_State.Run) {
                m_mySelf.NavMeshAgentEnable(true);
                m_mySelf.EnemyData.WalkState = CMonsterInfo.e_WalkState.walk;
                m_mySelf.SetDestination(m_mySelf.State.Destination);
                CAIManager pAIManager = (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);
                pAIManager.UpdatePath(m_mySelf);
                m_mySelf.Walk(true);
                OnDestroy();
            }
        }
    }
}
