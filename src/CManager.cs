/*
 * Abstract base for the game's managers. Each one carries an EManagerID and a shared list of peer
 * managers, and reaches a peer through Manager by using the ID as the list index. Subclasses
 * supply Init, Update, OnDestroy and the LoadFromFile coroutine, and the period goes to
 * CPeriodUpdate.
 */
using System.Collections;
using System.Collections.Generic;

public abstract class CManager : CPeriodUpdate
{
	/// <summary>
	/// Values double as indices into m_rMngArray, so the list order must match them; MI_START_INIT
	/// and MI_VISUAL_MANAGER both give index 1.
	/// </summary>
	public enum EManagerID
	{
		MI_GAME_MAIN = 0,
		MI_START_INIT = 1,
		MI_VISUAL_MANAGER = 1,
		MI_MAP_MANAGER = 2,
		MI_INPUT_MANAGER = 3,
		MI_TRIGGER_MANAGER = 4,
		MI_AI_MANAGER = 5,
		MI_UNIT_MANAGER = 6,
		MI_MISSILE_MANAGER = 7,
		MI_UI_MANAGER = 8,
		MI_CAMERA_MANAGER = 9,
		MI_SOUND_MANAGER = 10,
		MI_SIMULATION_MANAGER = 11,
		MI_ITEM_MANAGER = 12,
		MI_EVENT_STATE_MANAGER = 13,
		MI_MAX = 14
	}

	private EManagerID m_eType;

	private List<CManager> m_rMngArray;

	public List<CManager> m_pMngArray
	{
		get
		{
			return this.m_rMngArray;
		}
		set
		{
			this.m_rMngArray = value;
		}
	}

	public EManagerID debug_type
	{
		get
		{
			return this.m_eType;
		}
		set
		{
			this.m_eType = value;
		}
	}

	public CManager(CManager.EManagerID element, float period) : base(period)
	{
		this.m_eType = element;
	}

	public abstract void OnDestroy();

	public abstract void Init();

	public abstract void Update();

	public abstract IEnumerator LoadFromFile();

	/// <summary>
	/// Returns null when no list is assigned or the ID is at or past the list's count; for example,
	/// MI_EVENT_STATE_MANAGER (13) with a 10-entry list gives null.
	/// </summary>
	public CManager Manager(CManager.EManagerID element)
	{
		if (this.m_rMngArray == null)
		{
			return null;
		}
		if (element < (CManager.EManagerID)this.m_rMngArray.Count)
		{
			return this.m_rMngArray[(int)element];
		}
		return null;
	}
}
