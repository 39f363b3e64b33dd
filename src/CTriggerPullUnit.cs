/*
 * Pulls nearby monsters toward the user unit in one step when the trigger starts. A unit qualifies
 * if it is not a user, is alive, lacks pull immunity, can move and is not on a continuing path.
 * For each such unit, it measures the ground distance to the user. If the unit lies inside the
 * search range and more than 1 away, it creates a short CTriggerMove to a point computed from that
 * distance and the pull rate.
 */
using UnityEngine;

/***********************************************************************************************
 * Desc      : Trigger - 당기기
 * Date      : 2014.08.12
 ***********************************************************************************************/
public class CTriggerPullUnit : CTrigger
{
    private float m_fSearchRange;
    private float m_fPullSpeedRate;
    
    public CTriggerPullUnit(float _fStartTime, float _fEndTime, float _fSearchRange, float _fPullSpeedRate) : base(_fStartTime, _fEndTime) 
    { 
        m_fSearchRange      = _fSearchRange;
        m_fPullSpeedRate    = _fPullSpeedRate;
    }

    public override void Start()
    {
        CUnitManager _cUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER); 
        CUnit _cMyUnit = _cUnitManager.GetUserUnit();

        if(_cMyUnit == null) { return; }

        CUnit _cTargetUnit = null;
        for(int j = 0; j < _cUnitManager.UnitList.Count; j++)
        {
            _cTargetUnit = _cUnitManager.UnitList[j];

            if(_cTargetUnit == null)                                                  { continue; }
            if(_cTargetUnit.UnitType == CUnit.e_UnitType.user)                     { continue; }
            if(_cTargetUnit.die == true)                                  { continue; }
            if(_cTargetUnit.MonsterUnit.GetHaveMonsterSkill(stMonsterSkill.e_Type.pullImmune) != null) { continue; }
            // Units with a NavMeshAgent speed of 0 are not moved.
            if(_cTargetUnit.GetNavMeshAgentSpeed() == 0.0f)                           { continue; }

            if(_cTargetUnit.MonsterUnit.m_eMoveAI == stMapRegen.e_MoveAI.path && _cTargetUnit.MonsterUnit.m_bPathContinue == true) { continue; }

            float _fDistance = CDefine.GetDistance2D(_cMyUnit.move.curPos, _cTargetUnit.move.curPos);

            // The lower bound of 1 keeps the division below away from a zero-length vector and
            // leaves units that are already close in place.
            if(m_fSearchRange > _fDistance && _fDistance > 1.0f)
            {
                Vector3 _vMyPos     = _cMyUnit.move.curPos;
                Vector3 _vDirection = _cTargetUnit.move.curPos - _vMyPos;
                Vector3 _vLocalDir  = _vDirection / _vDirection.magnitude;

                // A point a small step toward the user, used only to get the heading angle from
                // the target.
                Vector3 _cExpectPos = _cTargetUnit.move.curPos + (_vLocalDir * (-_fDistance * Time.deltaTime));
                CDefine.fTempValue = 360.0f - CDefine.CalDegree(_cTargetUnit.move.curPos.x, _cTargetUnit.move.curPos.z, _cExpectPos.x, _cExpectPos.z);

                // 즉시
                CDefine.vValue  = Vector3.zero;
                // CDefine.fTempValue and CDefine.vValue are shared static scratch values,
                // overwritten for each unit. The offset has length distance × m_fPullSpeedRate;
                // for example, a distance of 6 at rate 0.5 gives an offset of 3.
                CDefine.vValue.x = -_fDistance * m_fPullSpeedRate * Mathf.Cos(CDefine.fTempValue * Mathf.Deg2Rad) + _cTargetUnit.move.curPos.x;
                CDefine.vValue.z = _fDistance * m_fPullSpeedRate * Mathf.Sin(CDefine.fTempValue * Mathf.Deg2Rad) + _cTargetUnit.move.curPos.z;

                CTriggerManager     _cTriggerManager    = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
                // The move starts from the unit's current position and is given 0.1 as its end
                // time.
                _cTriggerManager.CreateTrigger(new CTriggerMove(Time.time, 0.1f, _cTargetUnit.UnitIndex, _cTargetUnit.move.curPos, CDefine.vValue, true, 0.0f));
            }
        }
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
    }
}
