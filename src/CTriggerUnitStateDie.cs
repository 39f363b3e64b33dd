/*
 * Marks a unit as dead by setting its die flag when the trigger starts. A missing unit is ignored,
 * and nothing runs per frame or on destroy.
 */
using UnityEngine;

/***********************************************************************************************
 * Desc      : Trigger - 유닛 사망 처리
 * Date      : 2013.11.21
 ***********************************************************************************************/
public class CTriggerUnitStateDie : CTrigger
{
    public CTriggerUnitStateDie(float _fStartTime, float _fEndTime, int _nTargetID) : base(_fStartTime, _fEndTime, _nTargetID) {}

    /** 실제 작동 
        - 유닛 죽음 처리
        */
    public override void Start()
    {
        CUnitManager _cUnitManager  = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit        _cUnit         = _cUnitManager.GetUnit(m_iID);

        if(_cUnit == null) { return; }

        // CTriggerPullUnit skips units whose die flag is set.
        _cUnit.die = true;
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
    }
}
