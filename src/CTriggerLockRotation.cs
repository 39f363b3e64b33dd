/*
 * Holds a unit's model at the world rotation it had when the trigger started. Start records that
 * rotation, and Update writes it back on each call, overriding any turning in between. OnDestroy
 * does nothing, so the model is free to turn again once the trigger ends.
 */
using UnityEngine;

public class CTriggerLockRotation : CTrigger
{
    Quaternion lockedRotation;
    public CTriggerLockRotation(float startTime, float duration, int unitID) : base(startTime, duration, unitID)
    {

    }

    public override void Start()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unit = unitManager.GetUnit(UnitID);
        if (unit == null)
        {
            return;
        }
        if (unit.Model == null)
        {
            return;
        }
        lockedRotation = unit.Model.transform.rotation; 
    }
    public override void OnDestroy()
    {
    }
    public override void Update()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unit = unitManager.GetUnit(UnitID);
        if (unit == null)
        {
            return;
        }
        if (unit.Model == null)
        {
            return;
        }
        unit.Model.transform.rotation = lockedRotation; 
    }
}
