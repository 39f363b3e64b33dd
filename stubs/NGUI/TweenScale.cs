// Stand-in for NGUI's TweenScale (the project's copy names its duration m_fDuration).
public class TweenScale : UITweener
{
	public float m_fDuration = 1f;
}
