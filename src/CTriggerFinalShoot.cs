/*
 * Starts a slow-motion replay. On start, every unit's animation is slowed to 0.2 by its own
 * CTriggerUnitSlow, and user units get invincibility lasting past the trigger. All other triggers
 * are delayed, and the camera enters replay mode. OnDestroy turns replay mode off.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/***********************************************************************************************
 * Desc      : Trigger - 파이널 슛 전용 트리거
 * Date      : 2014.04.02
 ***********************************************************************************************/
public class CTriggerFinalShoot : CTrigger
{
    private float m_fInitGap;

    public CTriggerFinalShoot(float _fStartTime, float _fEndTime) : base(_fStartTime, _fEndTime) 
    {
        // Keeps the end-time argument so that the slow triggers and the trigger delay use the same
        // span.
        m_fInitGap      = _fEndTime;
    }

    /** 실제 작동 
        - 카메라 슛 리플레이 활성
        */
    public override void Start()
    {
        CCameraManager  _cCameraManager     = (CCameraManager)Manager(CManager.EManagerID.MI_CAMERA_MANAGER);
        CTriggerManager _cTriggerManager    = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
        CUnitManager    _cUnitManager       = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        for(int i = 0; i < _cUnitManager.UnitList.Count; i++)
        {
            _cTriggerManager.CreateTrigger(new CTriggerUnitSlow(Time.time, m_fInitGap, _cUnitManager.UnitList[i].UnitIndex, 0.2f));

            // This only raises invincibility; a user unit already invincible beyond m_fEndTime + 1
            // keeps its longer time.
            if(_cUnitManager.UnitList[i].UnitType == CUnit.e_UnitType.user
                && _cUnitManager.UnitList[i].UnitInfo.InvincibleTime < m_fEndTime + 1.0f)
            {
                _cUnitManager.UnitList[i].UnitInfo.InvincibleTime = m_fEndTime + 1.0f;
            }
        }

        List<Type> _listExclude = new List<Type>();
        _listExclude.Add(typeof(CTriggerFinalShoot));
        // These types are excluded so that this trigger and the new slow triggers keep their own
        // timing.
        _listExclude.Add(typeof(CTriggerUnitSlow));

        // 이것까지만 스피드 조정이고
        _cTriggerManager.DelayTriggerAll(m_fInitGap, _listExclude);

        _cCameraManager.SetReplay(true);
    }

    public override void OnDestroy()
    {
        CCameraManager      _cCameraManager     = (CCameraManager)Manager(CManager.EManagerID.MI_CAMERA_MANAGER);
        _cCameraManager.SetReplay(false);
    }

    public override void Update()
    {
    }
}
