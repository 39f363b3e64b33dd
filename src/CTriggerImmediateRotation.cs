using UnityEngine;

/// <summary>
/// A rotation of a unit tied to an action kind; CTriggerManager.RunByCTriggerImmediateRotation
/// runs it at once when that action happens.
/// </summary>
public class CTriggerImmediateRotation : CTrigger
{
	public string m_sActionKind;

	public CTriggerImmediateRotation(float fStartTime, float fEndTime, int iID, string sActionKind) : base(fStartTime, fEndTime, iID)
	{
		m_sActionKind = sActionKind;
	}

	public override void Start()
	{
	}

	public override void Update()
	{
	}

	public override void OnDestroy()
	{
	}
}
