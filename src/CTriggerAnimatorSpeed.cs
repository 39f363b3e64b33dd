/*
 * Overrides a unit's animation speed for the trigger's lifetime. Start saves the current speed and
 * applies the new one, Update reapplies it on each call so that any change made elsewhere in
 * between is overwritten, and OnDestroy restores the saved speed. Each step looks the unit up by
 * m_iID and does nothing if the unit is gone.
 */
using UnityEngine;

public class CTriggerAnimatorSpeed : CTrigger
{
    float animSpeed;
    float savedAnimSpeed;
    public CTriggerAnimatorSpeed(float startTime, float duration, int unitID, float animSpeed) : base(startTime, duration, unitID)
    {
        this.animSpeed = animSpeed;
    }

    public override void Start()
    {    
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unit = unitManager.GetUnit(m_iID);
        if (unit == null)
        {
            return;
        }
        savedAnimSpeed = unit.GetAnimSpeed();
        unit.SetAnimSpeed(animSpeed);
    }
    public override void OnDestroy()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unit = unitManager.GetUnit(m_iID);
        if (unit == null)
        {
            return;
        }
        // A saved speed of 0 is restored as 1, so the unit is not left at zero speed. That happens
        // when the unit was missing at Start and the field kept its default, or when the speed
        // really was 0.
        if (savedAnimSpeed == 0f)
        {
            savedAnimSpeed = 1f;
        }
        unit.SetAnimSpeed(savedAnimSpeed);
    }
    public override void Update()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unit = unitManager.GetUnit(m_iID);
        if (unit == null)
        {
            return;
        }
        unit.SetAnimSpeed(animSpeed);
    }
}
