using UnityEngine;

/// <summary>
/// Stays on a unit (the owner, or the user) for its whole life, keeping the height it was
/// launched at above the unit.
/// </summary>
public class CMissileFollow : CMissile
{
	private int m_nUnitIndex;

	public CMissileFollow(int nUnitIndex)
	{
		m_nUnitIndex = nUnitIndex;
	}

	public override void Update()
	{
		CUnit unit = GetUnit(m_nUnitIndex);
		if (unit == null || unit.move == null)
			return;

		Vector3 vPos = unit.move.curPos;
		vPos.y += m_Position.y - m_MoveToPosi.y;
		m_move.curPos = vPos;
	}
}
