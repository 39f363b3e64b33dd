// Stand-in for NGUI's UIButtonMessage (the project's copy: the trigger field is named vr, and Trigger has OnLongPress).
// It answers the events NGUI's UICamera sends to a touched object (OnPress(true), OnPress(false), OnClick)
// by sending functionName to target, with the button's GameObject as the argument.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnPress,
		OnRelease,
		OnLongPress
	}

	public GameObject target;
	public string functionName;
	public Trigger vr;

	void OnClick()
	{
		if (IsTouchable() && vr == Trigger.OnClick)
		{
			Send();
		}
	}

	void OnPress(bool isPressed)
	{
		if (IsTouchable() && ((isPressed && vr == Trigger.OnPress) || (!isPressed && vr == Trigger.OnRelease)))
		{
			Send();
		}
	}

	// A disabled UIButton turns its collider off in NGUI, so its object gets no touch events.
	bool IsTouchable()
	{
		UIButton button = GetComponent<UIButton>();
		return enabled && (button == null || button.isEnabled);
	}

	public void Send()
	{
		if (string.IsNullOrEmpty(functionName))
		{
			return;
		}
		if (target == null)
		{
			target = gameObject;
		}
		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
