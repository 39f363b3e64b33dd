/*
 * On start, asks the UI manager to show the stored damage number at the stored world position.
 * Update and OnDestroy do nothing.
 */
using UnityEngine;

public class CTriggerAdd3DDamage : CTrigger
{
	Vector3 position;
	int damage;

    /// <summary>
    /// Unit ID 0 is passed to the base because no unit is looked up.
    /// </summary>
    public CTriggerAdd3DDamage(float startTime, float duration, Vector3 position, int damage) : base(startTime, duration, 0)
    {
		this.position = position;
		this.damage = damage;
	}

	public override void Start()
    {
		CUIManager uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
		uiManager.AddDamageText(this.position, this.damage);
	}
	public override void OnDestroy()
    {
	}
	public override void Update()
    {
	}
}
