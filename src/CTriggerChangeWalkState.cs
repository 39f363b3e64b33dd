/*
 * On start, sets the walk state on a non-user unit's monster component to the given value. Nothing
 * is undone when the trigger ends.
 */
using UnityEngine;

public class CTriggerChangeWalkState : CTrigger
{
	CMonsterInfo.e_WalkState walkState;

	public CTriggerChangeWalkState(float startTime, float duration, int unitID, CMonsterInfo.e_WalkState walkState) : base(startTime, duration, unitID)
    {
		this.walkState = walkState;
	}

	public override void Start()
    {
		CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUnit unit = unitManager.GetUnit(m_iID);
		if (unit == null)
        {
			return;
		}

		// User units and units without a MonsterUnit are skipped, since the walk state is written
		// on MonsterUnit.
		if (unit.UnitType == CUnit.e_UnitType.user)
        {
			return;
		}

		if (unit.MonsterUnit == null)
        {
			return;
		}
		
		unit.MonsterUnit.walkState = this.walkState;
	}
	public override void OnDestroy()
    {
	}
	public override void Update()
    {
	}
}
