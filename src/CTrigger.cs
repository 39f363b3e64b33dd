using UnityEngine;

/// <summary>
/// Base of every timed trigger run by CTriggerManager. The second constructor argument is a
/// duration: the trigger ends at start + duration. The int id is a unit id (m_iID), the short id a
/// visual handle (m_iEntityID); CTriggerManager's int and short lookups match them.
/// </summary>
public abstract class CTrigger
{
	public float m_fStartTime = 0.0f;
	public float m_fEndTime = 0.0f;
	public int m_iID = 0;
	public short m_iEntityID = 0;
	public bool m_bStarted = false;
	public int m_iSceneID = 0;

	public CTrigger(float fStartTime, float fDuration)
	{
		m_fStartTime = fStartTime;
		m_fEndTime = fStartTime + fDuration;
	}

	public CTrigger(float fStartTime, float fDuration, int iID) : this(fStartTime, fDuration)
	{
		m_iID = iID;
	}

	public CTrigger(float fStartTime, float fDuration, short iEntityID) : this(fStartTime, fDuration)
	{
		m_iEntityID = iEntityID;
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void OnDestroy()
	{
	}

	public CManager Manager(CManager.EManagerID eID)
	{
		if (CSingletonMono<CGamePlay>.Instance == null)
			return null;

		return CSingletonMono<CGamePlay>.Instance.Manager(eID);
	}
}
