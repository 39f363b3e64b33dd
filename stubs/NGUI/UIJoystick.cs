// Stand-in for the project's NGUI joystick: the stick position and touch count the Player sets, and its display options.
using UnityEngine;

public class UIJoystick : MonoBehaviour
{
	public Vector2 position;
	public int tabCount;
	public bool AutoHide;
	public float fFadeOutTime;
	public float fhTimeOut;
}
