using UnityEngine;

/// <summary>
/// When it starts, shows or hides the renderers of a visual (an after-effect dummy).
/// </summary>
public class CTriggerRendererEnable : CTrigger
{
	private bool m_bEnable;

	public CTriggerRendererEnable(float fStartTime, float fEndTime, short nVisualIndex, bool bEnable) : base(fStartTime, fEndTime, nVisualIndex)
	{
		m_bEnable = bEnable;
	}

	public override void Start()
	{
		CVisualManager visualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
		visualManager.RendererEnable(m_iEntityID, m_bEnable);
	}

	public override void Update()
	{
	}

	public override void OnDestroy()
	{
	}
}
