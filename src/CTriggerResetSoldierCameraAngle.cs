/*
 * Sets the soldier camera group's stored Euler angles and formation rotation once, when the
 * trigger starts. It has no per-frame or cleanup work.
 */
using UnityEngine;

/***********************************************************************************************
 * Desc      : Trigger - 각도 리셋
 * Date      : 2014.05.07
 ***********************************************************************************************/
public class CTriggerResetSoldierCameraAngle : CTrigger
{
    private Vector2 m_vEulerAngles;

    public CTriggerResetSoldierCameraAngle(float _fStartTime, float _fEndTime, Vector2 _vEulerAngles) : base(_fStartTime, _fEndTime, 0) 
    {
        m_vEulerAngles = _vEulerAngles;
    }

    /** 실제 작동 
        - 카메라 각도 조정
        */
    public override void Start()
    {
        CCameraManager _cCameraManager = (CCameraManager)Manager(CManager.EManagerID.MI_CAMERA_MANAGER);

        _cCameraManager.STDGroup_CM.m_vEuler = m_vEulerAngles;
        // Quaternion.Euler takes X, Y and Z rotations, so the vector's y becomes the rotation
        // about the X axis and its x the rotation about the Y axis, with no roll.
        _cCameraManager.STDGroup_CM.m_fFormation_Rotation = Quaternion.Euler(m_vEulerAngles.y, m_vEulerAngles.x, 0.0f);
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
    }
}
