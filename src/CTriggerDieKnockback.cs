/*
 * Knocks a unit back when the trigger starts. It computes a point 2 units from the unit's current
 * position, in a direction derived from the angle between the user unit and that unit, and hands
 * the point to a new CTriggerMove. Nothing happens in several cases: the user unit or the target
 * is missing; a non-user unit has m_fDeactive at 0 or has a knockback-immune or teleport skill; or
 * a stop-move trigger exists under the unit's ID or collider ID.
 */
using UnityEngine;

/***********************************************************************************************
 * Desc      : Trigger - 사망 넉백
 * Date      : 2014.03.28
 ***********************************************************************************************/
public class CTriggerDieKnockback : CTrigger
{
    private int             m_nTargetID;

    public CTriggerDieKnockback (float _fStartTime, float _fEndTime, int _nTargetID) 
        : base(_fStartTime, _fEndTime, _nTargetID) 
    {
        m_nTargetID          = _nTargetID;
    }

    /** 실제 작동 
        - 넉백
        */
    public override void Start()
    {
        CUnitManager    _cUnitManager   = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER); 
        CUnit           _cUserUnit      = _cUnitManager.GetUserUnit();
        
        if(_cUserUnit == null) { return; }

        CUnit _cUnit = _cUnitManager.GetUnit(m_nTargetID);
        if(_cUnit == null) { return; }

        // 몬스터 찾기
        if(_cUnit.m_eUnitType != CUnit.e_UnitType.USER)
        {
            // Only non-user units with a nonzero m_fDeactive go on to be knocked back.
            if(_cUnit.m_sInfo.m_fDeactive == 0.0f) { return; }
        }

        if(_cUnit.m_eUnitType != CUnit.e_UnitType.USER)
        {
            if(_cUnit.m_cMonsterSkill.GetHaveMonsterSkill(stMonsterSkill.e_Type.knuckbackImmune) != null) { return; }
            if(_cUnit.m_cMonsterSkill.GetHaveMonsterSkill(stMonsterSkill.e_Type.teleport) != null)        { return; }
        }

        CTriggerManager _cTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);

        // A stop-move trigger registered under either the unit ID or the collider ID blocks the
        // knockback.
        if(_cTriggerManager.IsExistTriggerStopMove(_cUnit.m_nUnitID) == true) { return; }
        if(_cTriggerManager.IsExistTriggerStopMove(_cUnit.m_nColliderID) == true) { return; }

        Vector3 _vUserPos   = _cUserUnit.m_cState.m_vPos;
        // The angle comes from CDefine.CalDegree between the user and unit positions on the x-z
        // plane. It is subtracted from 360, then converted to radians with CDefine.D2R.
        float _angle        = 360.0f - CDefine.CalDegree(_vUserPos.x, _vUserPos.z, _cUnit.m_cState.m_vPos.x, _cUnit.m_cState.m_vPos.z);
        float _radian       = _angle * CDefine.D2R;

        Vector3 _vExpectPos     = _cUnit.m_cState.m_vPos;
        // The offset has length 2 on the x-z plane, since cos² + sin² = 1; y keeps the unit's
        // current height.
        _vExpectPos.x           = _cUnit.m_cState.m_vPos.x - 2.0f * Mathf.Cos(_radian);
        _vExpectPos.z           = _cUnit.m_cState.m_vPos.z + 2.0f * Mathf.Sin(_radian);

        // The move starts now and is given 0.4 as its end time.
        _cTriggerManager.CreateTrigger(new CTriggerMove(Time.time, 0.4f, _cUnit.m_nUnitID, _vExpectPos, true, 0.0f));
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
    }
}
