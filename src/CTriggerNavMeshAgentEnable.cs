/*
 * On start, switches the unit's navigation agent on or off through NavMeshAgentEnable. The setting
 * is left as it is when the trigger ends, and nothing happens per frame.
 */
using UnityEngine;

public class CTriggerNavMeshAgentEnable : CTrigger
{
    bool enable;

    public CTriggerNavMeshAgentEnable(float startTime, float duration, int unitID, bool enable) : base(startTime, duration, unitID)
    {
        this.enable = enable;
    }

    public override void Start()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unit = unitManager.GetUnit(m_iID);
        if (unit == null)
        {
            return;
        }

        unit.NavMeshAgentEnable(enable);
    }
    public override void OnDestroy()
    {
    }
    public override void Update()
    {
    }
}
