/*
 * Holds a unit's animation at a set speed for the trigger's span, then restores its normal motion
 * speed. Start and every Update reapply the speed, so a change made elsewhere during the span is
 * overridden on the next frame. OnDestroy resets the speed through the user or the monster
 * motion-speed method, depending on the unit type.
 */
using UnityEngine;

/***********************************************************************************************
 * Desc      : Trigger - 유닛 슬로우
 * Date      : 2013.11.21
 ***********************************************************************************************/
public class CTriggerUnitSlow : CTrigger
{
    private float               m_fSpeed    = 1.0f;

    /// <summary>
    /// Example: CTriggerFinalShoot passes 0.2 for its slow-motion replay.
    /// </summary>
    public CTriggerUnitSlow(float _fStartTime, float _fEndTime, int _nTargetID, float _fSpeed) : base(_fStartTime, _fEndTime, _nTargetID) 
    {
        m_fSpeed                = _fSpeed;
    }

    /** 실제 작동 
        - 유닛 슬로우
        */
    public override void Start()
    {
        CUnitManager _cUnitManager  = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER); 
        CUnit        _cUnit         = _cUnitManager.GetUnit(m_iID);

        if(_cUnit == null) { return; }

        _cUnit.SetAnimSpeed(m_fSpeed);
    }

    public override void OnDestroy()
    {
        CUnitManager _cUnitManager  = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER); 
        CUnit        _cUnit         = _cUnitManager.GetUnit(m_iID);

        // A unit removed in the meantime is left alone.
        if(_cUnit == null) { return; }

        if(_cUnit.UnitType == CUnit.e_UnitType.user)
        {
            _cUnit.SetUserCurrentMotionSpeed();
        }
        else
        {
            _cUnit.SetMonsterCurrentMotionSpeed();
        }
    }

    public override void Update()
    {
        CUnitManager _cUnitManager  = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER); 
        CUnit        _cUnit         = _cUnitManager.GetUnit(m_iID);

        if(_cUnit == null) { return; }

        _cUnit.SetAnimSpeed(m_fSpeed);
    }
}
