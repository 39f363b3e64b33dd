/*
 * Sets the camera manager to the given playing view on every Update for the trigger's lifetime.
 * When resetAlphaChild is set, it also zeroes AlphaChildTimer each time. Start and OnDestroy do
 * nothing, so the previous view is not restored afterwards.
 */
using UnityEngine;

public class CTriggerPlayingCameraView : CTrigger
{
    CCameraManager.e_PlayingCameraView cameraView;
    bool resetAlphaChild;

    public CTriggerPlayingCameraView(float startTime, float duration, CCameraManager.e_PlayingCameraView cameraView, bool resetAlphaChild = false) : base(startTime, duration)
    {
        this.cameraView = cameraView;
        this.resetAlphaChild = resetAlphaChild;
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
        cameraManager.SetPlayingCameraView(cameraView);
        if (resetAlphaChild == true)
        {
            cameraManager.AlphaChildTimer = 0f;
        }
    }
}
