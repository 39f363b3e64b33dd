/*
 * Monster skill that waits for an attack to play and finish, then makes the monster flee at double
 * speed toward its first regen point and removes it on arrival. Update runs every frame in three
 * phases: m_bStartAttack latches once the Attack state is seen, bEscapeStart latches when the
 * state later leaves Attack, and only after that does the escape movement run each frame until the
 * AI manager reports arrival.
 */
using UnityEngine;

public class CMonsterSkillAttackEscapeAndDisappear : CMonsterSkill {
    /// <summary>
    /// Stays true once the Attack state has been seen, so a later frame can detect that the
    /// animation has left Attack.
    /// </summary>
    bool m_bStartAttack = false;
    bool bEscapeStart = false;


    public override void Start() {
    }

    public override void Update() {
        if(monster.die) {
            return;
        }

        if(monster.GetAnimState() == CAnimatorController.e_State.Attack) {
            m_bStartAttack = true;
        }
        if(!bEscapeStart && m_bStartAttack) {
            CAnimatorController.e_State eState = monster.GetAnimState();
            if(eState != CAnimatorController.e_State.Attack) {
                // 달리는 속도 증가
                bEscapeStart = true;
                CSoundManager mSoundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
                mSoundManager.PlayMotionSound(monster.MonsterUnit.monsterCardInfo.Card_index, "도망", false);
            }
        }
        if(bEscapeStart) {
            // Both speeds are recomputed from the card's base values every frame, so the doubling
            // does not compound from frame to frame.
            monster.MonsterUnit.MovementRunSpeed = monster.MonsterUnit.monsterCardInfo.multiple_move_speed * 2;
            monster.MonsterUnit.MovementSpeed = monster.MonsterUnit.monsterCardInfo.movespeed_m_s * 2;
            monster.SetMonsterCurrentMotionSpeed(CAnimatorController.e_State.Run);
            monster.MonsterUnit.walkState = CMonsterInfo.e_WalkState.run;
            // 화면 밖으로 이동
            monster.SetDestination(monster.MonsterUnit.lstRegen[0].position);
            monster.Walk(true);
            // 도착했는지 검토하여 doAction무브후에는 다음의 동작으로 바꾼다
            CAIManager mAIMgr = (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);
            if (mAIMgr.ArrivalDestination(monster, Vector3.zero)) {
                // 돌진을 STOP으로하면 덜덜덜 떨면서 전진해서 돌진하였다가 갑자기 사라지는 문제를 발견.
                // 현재 유닛 삭제 및 추가 카운트를 깎는 방식으로 이 경우 처리.
                CTriggerManager mTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
                // Removal is queued with the current time and zero delay, and the skill then ends
                // itself.
                CTrigger pTrigger = new CTriggerRemoveUnitAddRemoveCount(Time.time, 0f, monster.UnitIndex);
                mTriggerManager.CreateTrigger(pTrigger);
                OnDestroy();
            }
        }
    }
}
