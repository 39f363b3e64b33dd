/*
 * Slows only the user unit. Start stores slowSpeed in Status.AnimSpeed and applies it, and Update
 * reapplies it on each call. OnDestroy clears Status.AnimSpeed to 0 and calls
 * SetUserCurrentMotionSpeed with state None instead of restoring a saved speed. All steps ignore
 * units that are not the user.
 */
using UnityEngine;

public class CTriggerUserSlow : CTrigger
{
    float slowSpeed;
    public CTriggerUserSlow(float startTime, float duration, int unitID, float slowSpeed) : base(startTime, duration, unitID)
    {
        this.slowSpeed = slowSpeed;
    }

    public override void Start()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unit = unitManager.GetUnit(UnitID);
        if (unit == null)
        {
            return;
        }
        if (unit.UnitType != CUnit.e_UnitType.USER)
        {
            return;
        }
        unit.Status.AnimSpeed = slowSpeed;
        unit.SetAnimSpeed(slowSpeed);
    }
    public override void OnDestroy()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unit = unitManager.GetUnit(UnitID);
        if (unit == null)
        {
            return;
        }
        if (unit.UnitType != CUnit.e_UnitType.USER)
        {
            return;
        }
        // The stored slow value is cleared before the motion speed is recomputed.
        unit.Status.AnimSpeed = 0f;
        unit.SetUserCurrentMotionSpeed(CAnimatorController.e_State.None);
    }
    public override void Update()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unit = unitManager.GetUnit(UnitID);
        if (unit == null)
        {
            return;
        }
        if (unit.UnitType != CUnit.e_UnitType.USER)
        {
            return;
        }
        unit.SetAnimSpeed(slowSpeed);
    }
}
