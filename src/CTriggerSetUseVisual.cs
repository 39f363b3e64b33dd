using UnityEngine;

/// <summary>
/// When it starts, marks a visual as in use or free (a free visual is hidden and can be taken
/// again by CVisualManager).
/// </summary>
public class CTriggerSetUseVisual : CTrigger
{
	private bool m_bUse;

	public CTriggerSetUseVisual(float fStartTime, float fEndTime, short nVisualIndex, bool bUse) : base(fStartTime, fEndTime, nVisualIndex)
	{
		m_bUse = bUse;
	}

	public override void Start()
	{
		CVisualManager visualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
		visualManager.SetUseVisual(m_iEntityID, m_bUse);
	}

	public override void Update()
	{
	}

	public override void OnDestroy()
	{
	}
}
