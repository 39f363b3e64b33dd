// Stand-in for NGUI 2's UICheckbox: a click toggles it, as in NGUI.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public bool isChecked;
	public float tweenTime;

	void OnClick()
	{
		if (enabled)
		{
			isChecked = !isChecked;
		}
	}
}
