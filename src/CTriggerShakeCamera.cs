/*
 * Each Update passes the stored shake range and speed to the camera manager, then starts an
 * up-down or left-right shake lasting shakeTime, depending on the direction given to the
 * constructor. Start and OnDestroy do nothing.
 */
using UnityEngine;

public class CTriggerShakeCamera : CTrigger
{
    public enum e_ShakeDirection
    {
        upDown, 
        leftRight
    }

    float shakeRange;
    float shakeSpeed;
    float shakeTime;

    /// <summary>
    /// The leftRight default is always replaced by the constructor argument.
    /// </summary>
    e_ShakeDirection direction = e_ShakeDirection.leftRight;

    public CTriggerShakeCamera(float startTime, float duration, float shakeRange, float shakeSpeed, float shakeTime, e_ShakeDirection direction) : base(startTime, duration)
    {
        this.shakeRange = shakeRange;
        this.shakeSpeed = shakeSpeed;
        this.shakeTime = shakeTime;
        this.direction = direction;
    }

    public override void Start()
    {
    }
    public override void OnDestroy()
    {
    }
    public override void Update()
    {
        CCameraManager cameraManager = (CCameraManager)Manager(CManager.EManagerID.MI_CAMERA_MANAGER);
        // The options are set before the shake starts, so the new shake uses them.
        cameraManager.SetShakeOption(shakeRange, shakeSpeed);

        switch (direction)
        {
            case e_ShakeDirection.upDown:
                cameraManager.StartUpDownShake(shakeTime);
                break;

            case e_ShakeDirection.leftRight:
                cameraManager.StartLeftRightShake(shakeTime);
                break;
        }
    }
}
