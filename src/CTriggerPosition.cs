using UnityEngine;

/// <summary>
/// When it starts, puts a unit (and its model) back at a saved position, e.g. the hero after a
/// boss camera scene.
/// </summary>
public class CTriggerPosition : CTrigger
{
	private Vector3 m_vPosition;

	public CTriggerPosition(float fStartTime, float fEndTime, int iUnitID, Vector3 vPosition) : base(fStartTime, fEndTime, iUnitID)
	{
		m_vPosition = vPosition;
	}

	public override void Start()
	{
		CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUnit unit = unitManager.GetUnit(m_iID);
		if (unit == null)
			return;

		unit.move.curPos = m_vPosition;
		if (unit.Visual != null)
			unit.Visual.m_fxTransform.position = m_vPosition;
	}

	public override void Update()
	{
	}

	public override void OnDestroy()
	{
	}
}
