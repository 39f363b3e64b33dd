/*
 * On start, passes a prefab path, world position, text and flag to the UI manager's Add3DText.
 * Nothing runs per frame or on destroy.
 */
using UnityEngine;

public class CTriggerAdd3DText : CTrigger
{
	string prefabPath;
	Vector3 position;
	string text;
    bool option;

	/// <summary>
	/// The option flag defaults to false and is passed through unchanged. Unit ID 0 goes to the
	/// base because no unit is used.
	/// </summary>
	public CTriggerAdd3DText(float startTime, float duration, string prefabPath, Vector3 position, string text, bool option = false) : base(startTime, duration, 0)
    {
		this.prefabPath = prefabPath;
		this.position = position;
		this.text = text;
		this.option = option;
	}

	public override void Start()
    {
		CUIManager uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
		uiManager.Add3DText(this.prefabPath, this.position, this.text, this.option);
	}
	public override void OnDestroy()
    {
	}
	public override void Update()
    {
	}
}
