// Stand-in for NGUI's UIButton (the project's copy: isPressed is a field): enabled state and held state.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public bool isPressed;

	bool m_bEnabled = true;

	public bool isEnabled
	{
		get { return m_bEnabled; }
		set
		{
			m_bEnabled = value;
			UpdateColor(value, false);
		}
	}

	void OnPress(bool bPressed)
	{
		if (m_bEnabled)
		{
			isPressed = bPressed;
		}
	}

	// Nothing is drawn, so the button's colour has nothing to follow.
	public void UpdateColor(bool bShouldBeEnabled, bool bImmediate)
	{
	}
}
