/*
 * Pulls toward a fixed point again and again. Each Update adds the frame time, and once more than
 * fDelay seconds have built up it creates a CTriggerPullPosition with the stored range, force,
 * position and ignore range, then starts counting from zero again.
 */
using UnityEngine;

// 여러번 끌어 당기기
public class CTriggerPullDuration : CTrigger {
    float fDurationTime = 0f;

    // 당기는 범위
    float fPullRange = 0f;
    // 당기는 힘
    float fPullForce = 0f;
    float fPullIgnoreRange = 0f;
    // 끌어 당기는 위치
    Vector3 vNowPos = Vector3.zero;
    float fDelay = 0f;

    public CTriggerPullDuration(float _start_time, float _end_time, float _pull_range, float _pull_force, Vector3 _pos, float _delay, float _ignore_range = 1f) : base(_start_time, _end_time) {
        fPullRange = _pull_range;
        fPullForce = _pull_force;
        fPullIgnoreRange = _ignore_range;
        vNowPos = _pos;
        fDelay = _delay;
    }

    public override void Start() {
    }

    public override void OnDestroy() {
    }

    public override void Update() {
         // 누적 시간 계산
        fDurationTime = fDurationTime + (Time.deltaTime);

        // The check is strict and the count resets to 0, which drops leftover time: with fDelay
        // 0.5 and 0.2 s frames, a pull happens every third frame, 0.6 s apart.
        if (fDurationTime > fDelay) {
            // 0초로 초기화
            fDurationTime = 0f;

            ((CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER)).CreateTrigger(new CTriggerPullPosition(Time.time, 0f, fPullRange, fPullForce, vNowPos, fPullIgnoreRange));
        }
    }
}
