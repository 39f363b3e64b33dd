/// <summary>
/// Base of CManager and CControl: holds the period, in seconds, of its owner's update.
/// </summary>
public class CPeriodUpdate
{
	protected float m_fPeriod;

	public CPeriodUpdate(float fPeriod)
	{
		m_fPeriod = fPeriod;
	}

	protected float m_fNextUpdateTime;

	/// <summary>
	/// True once per period: when the time has reached the next update, which then moves a period on.
	/// </summary>
	public bool IsNowUpdateTime(float fTime)
	{
		if (fTime < m_fNextUpdateTime)
		{
			return false;
		}
		m_fNextUpdateTime = fTime + m_fPeriod;
		return true;
	}

	public bool IsNowUpdateTime()
	{
		return IsNowUpdateTime(UnityEngine.Time.time);
	}
}
