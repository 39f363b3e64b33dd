/*
 * When the trigger starts, asks the device to vibrate once for lVibrateTime, unless the vibration
 * option is off.
 */
using UnityEngine;

// 진동
public class CTriggerVibrate : CTrigger {
    // 진동 시간
    long lVibrateTime;

    public CTriggerVibrate(float _start_time, float _end_time, long _vibrate_time) : base(_start_time, _end_time) {
        lVibrateTime = _vibrate_time;
    }

    public override void Start() {
        // 옵션 컨트롤러 가져오기
        COptionControl optionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);

        // Any vibration setting other than VIBRATE_OFF lets the vibration play.
        if (optionControl.Vibrate == COptionControl.E_VIBRATE.VIBRATE_OFF) {
            return;
        }

        // 진동 재생
        AndroidManager.Instance.requestVibrate(lVibrateTime);
    }

    public override void OnDestroy() {
    }

    public override void Update() {
    }
}
