/*
 * Heals the user unit by totalHp, spread over the trigger's duration. Update adds one share after
 * each 0.1 s of accumulated time, and OnDestroy adds whatever part of the total has not yet been
 * given. Each heal is clamped to max HP and refreshes the HP bar label. If HP started at or below
 * 30 percent, the blood effect is updated once HP rises above 30 percent.
 */
using UnityEngine;

public class CTriggerRecoverHp : CTrigger
{
    float duration;

    // Recovery hp per tick
    float recoverPerTick;

    // Recovery timer
    float recoverTimer;

    // How much cur recovery hp 
    float recoveredHp;

    // Does unit below 30 percent before recoving hp 
    bool wasLowHp;

    // Total recovery hp
    int totalHp;

    public CTriggerRecoverHp(float startTime, float duration, int unitID, int totalHp) : base(startTime, duration, unitID)
    {
        this.duration = duration;
        this.totalHp = totalHp;
    }

    public override void Start()
    {
        // Example: 50 HP over 2 s gives 50 / 20 = 2.5 HP per 0.1 s tick.
        recoverPerTick = totalHp / (duration * 10f);
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unit = unitManager.GetUnit(m_iID);
        if (unit == null)
        {
            return;
        }

        wasLowHp = false;
        // Example: 25 of 100 HP is 25 percent, which is at or below 30, so wasLowHp is set.
        if (unit.UnitInfo.fHp / unit.UnitInfo.fMaxHP * 100f <= 30f)
        {
            wasLowHp = true;
        }
    }
    public override void OnDestroy()
    {
        // Recover remaining hp
        if (totalHp > recoveredHp)
        {
            // The number of ticks depends on frame timing, so any shortfall is paid here. An
            // overshoot is not taken back.
            UpdateUserHp(totalHp - recoveredHp);
        }
    }
    public override void Update()
    {
        recoverTimer += Time.deltaTime;
        if (recoverTimer < 0.1f)
        {
            return;
        }
        recoverTimer = 0f;
        UpdateUserHp(recoverPerTick);

        recoveredHp += recoverPerTick;
    }

    void UpdateUserHp(float hp)
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unit = unitManager.GetUnit(m_iID);
        if (unit == null)
        {
            return;
        }
        // Non-user units gain no HP here, although recoveredHp still counts their ticks.
        if (unit.UnitType != CUnit.e_UnitType.user)
        {
            return;
        }

        unit.UnitInfo.fHp += hp;
        if (unit.UnitInfo.fMaxHP < unit.UnitInfo.fHp)
        {
            unit.UnitInfo.fHp = unit.UnitInfo.fMaxHP;
        }

        CUIManager uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
        uiManager.UpdateHPBarLabel(unit, 0f);

        // If user recover over 30 percent, clear fx blood
        if (unit.UnitInfo.fHp / unit.UnitInfo.fMaxHP * 100f > 30f && wasLowHp == true)
        {
            uiManager.UpdateFXBlood(unit);
        }
    }
}
