// Stand-in for NGUI's UITweener (the project's copy adds the static flag afe and Reset(bool)): direction and progress of a tween.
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

	protected bool m_bForward = true;
	protected float m_fFactor;

	public void Play(bool bForward)
	{
		m_bForward = bForward;
		enabled = true;
	}

	public void Reset(bool bForward)
	{
		m_fFactor = bForward ? 0f : 1f;
	}
}
