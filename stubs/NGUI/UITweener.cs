// Stand-in for NGUI's UITweener (the project's copy adds the static flag afe and Reset(bool)): a tween's delay and duration; Play enables it.
using UnityEngine;

public class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop
	}

	public static bool afe;

	public float delay;
	public float duration = 1f;

	public void Play(bool bForward)
	{
		enabled = true;
	}

	public void Reset(bool bForward)
	{
	}
}
