/*
 * Drives a fixed set of game managers as one unit and keeps the game clock. The constructor builds
 * a list with this object first and thirteen managers after it, and that list is shared with the
 * managers as m_pMngArray. Init, Update and ClearManager each walk the list from index 1, so this
 * object never calls itself through them. The clock starts once play has begun and the CGamePlay
 * fade-in has ended, and it is held still while the user unit is dead. AddManagerLoadComplete
 * counts finished loads until the count matches the list size.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Game Logic Main.
/// </summary>
public class CGameMain : CManager
{
	/// <summary>
	/// Raised by AddManagerLoadComplete and compared against the list size. With this object plus
	/// thirteen managers, loading counts as done at 14.
	/// </summary>
	int		m_iManagerLoadCompleteCount	= 0;
	/// <summary>
	/// Time.time at which the clock started. 0 means not started yet, and StopTime moves it forward
	/// while the user unit is dead so that elapsed time stops growing.
	/// </summary>
	float	m_fStartGameTime			= 0f;
	float	m_fUpdatedGameTime			= 0f;
	float	m_fGameTime					= 0f;
	float	m_fStopTime					= 0f;
	List<CManager>	m_LocalManagerList;



	public CGameMain( EManagerID p_ManagerID, float p_fLoadLagTime ):base( p_ManagerID, p_fLoadLagTime )
	{
		m_LocalManagerList = new List<CManager>();
		// This object sits at index 0, which is why every manager loop in this class starts at 1.
		m_LocalManagerList.Add( this );

		m_LocalManagerList.Add( new CVisualManager( EManagerID.MI_START_INIT, 0f ) );
		m_LocalManagerList.Add( new CMapManager( EManagerID.MI_MAP_MANAGER, 0f ) );
		m_LocalManagerList.Add( new CInputManager( EManagerID.MI_INPUT_MANAGER, 0f ) );
		m_LocalManagerList.Add( new CTriggerManager( EManagerID.MI_TRIGGER_MANAGER, 0f ) );
		m_LocalManagerList.Add( new CAIManager( EManagerID.MI_AI_MANAGER, 0f ) );
		m_LocalManagerList.Add( new CUnitManager( EManagerID.MI_UNIT_MANAGER, 0f ) );
		m_LocalManagerList.Add( new CMissileManager( EManagerID.MI_MISSILE_MANAGER, 0f ) );
		m_LocalManagerList.Add( new CUIManager( EManagerID.MI_UI_MANAGER, 0f ) );
		m_LocalManagerList.Add( new CCameraManager( EManagerID.MI_CAMERA_MANAGER, 0f ) );
		m_LocalManagerList.Add( new CSoundManager( EManagerID.MI_SOUND_MANAGER, 0f ) );
		m_LocalManagerList.Add( new CSimulationManager( EManagerID.MI_SIMULATION_MANAGER, 0f ) );
		m_LocalManagerList.Add( new CItemManager( EManagerID.MI_ITEM_MANAGER, 0f ) );
		m_LocalManagerList.Add( new CEventStateManager( EManagerID.MI_EVENT_STATE_MANAGER, 0f ) );

		m_pMngArray = m_LocalManagerList;
	}


	/// <summary>
	/// Clears the manager.
	/// </summary>

	public override void OnDestroy()
	{
		ClearManager();
		m_LocalManagerList = null;
	}

	private void ClearManager()
	{
		// Manager Destory
		for( int iIndex = 1; iIndex < m_LocalManagerList.Count; ++iIndex ) 
		{
			m_LocalManagerList[ iIndex ].OnDestroy();
			m_LocalManagerList[ iIndex ] = null;
		}
		m_LocalManagerList.Clear();
	}


	/// <summary>
	/// Init
	/// </summary>
	public override void Init()
	{
		for( int iIndex = 1; iIndex < m_LocalManagerList.Count; ++iIndex ) {
			// Assigned before Init so the shared list is already in place when that manager's Init
			// runs.
			m_LocalManagerList[iIndex].m_pMngArray = m_LocalManagerList;
			m_LocalManagerList[iIndex].Init();
		}
	}


	/// <summary>
	/// Loads from file.
	/// </summary>
	/// <returns>The from file.</returns>

	public override IEnumerator LoadFromFile()
	{
		yield return null;
		// Waits one frame, then counts this object, the list's index-0 entry, as loaded.
		CGameMain lpGameMain = (CGameMain)Manager( EManagerID.MI_GAME_MAIN );
		lpGameMain.AddManagerLoadComplete();
	}



	// Update is called once per frame
	public override void Update()
	{
		// The clock is started, advanced, then held, in that order. UpdateGameTime reads the start
		// value that StopTime set on the previous frame, so the frozen value is the one from the
		// frame after death.
		InitGameTime();
		UpdateGameTime();
		StopTime();

		CSingleton<CRandomTable>.Instance.Update();

		for( int iIndex = 1; iIndex < m_LocalManagerList.Count; ++iIndex )
		{
			// Managers for which IsNowUpdateTime returns false at Time.time are skipped this
			// frame.
			if( m_LocalManagerList[ iIndex ].IsNowUpdateTime( Time.time ) )
			{
				m_LocalManagerList[ iIndex ].Update();
			}
		}
	}


	void InitGameTime()
	{
		//	Game start time
		if( ( CSingleton<CState>.Instance.debug_current_state == CState.E_EVENT_STATES.ESTATE_PLAYING ) &&
			( CSingleton<CState>.Instance.state_event != CState.E_EVENT_STATES.ESTATE_RESULT ) &&
			( CSingletonMono<CGamePlay>.Instance.FadeIn < 0f ) &&
			( 0f == m_fStartGameTime ) )
		{
			// Captured only once, while the start is still 0, the state is playing and not result,
			// and the CGamePlay fade alpha has dropped below zero.
			m_fStartGameTime	= Time.time;
			m_fUpdatedGameTime	= m_fStartGameTime;
		}
	}

	void UpdateGameTime()
	{
		if( ( CSingleton<CState>.Instance.debug_current_state == CState.E_EVENT_STATES.ESTATE_PLAYING ) &&
			( CSingleton<CState>.Instance.state_event != CState.E_EVENT_STATES.ESTATE_RESULT ) )
		{
			m_fGameTime	 = Time.time - m_fStartGameTime;
		}
	}

	void StopTime()
	{
		CUnit userUnit = ( (CUnitManager)Manager( EManagerID.MI_UNIT_MANAGER ) ).GetUserUnit();
		if( userUnit != null && userUnit.die == true )
		{
			if( m_fStopTime == 0.0f )
			{
				m_fStopTime = Time.time;	
				m_fUpdatedGameTime = m_fStartGameTime;
			}
			// Keeps GameTime flat. Example: start 10 and death at 25 give stop 25 and snapshot 10.
			// At 30 the start becomes 10 + 5 = 15, so 30 - 15 is still 15.
			m_fStartGameTime = m_fUpdatedGameTime + (Time.time - m_fStopTime);
		}	
	}

	public float GameTime()
	{
		// Before the start has been captured the clock reads 0, even if m_fGameTime was set.
		if( 0f == m_fStartGameTime ) {
			return 0f;
		}
		return m_fGameTime;
	}
	public void GameTime( float fTime )
	{
		// While play is running, UpdateGameTime overwrites this value again on the next frame.
		m_fGameTime	= fTime;
	}

	public void ResetStopTime()
	{
		// Clears the death mark so that a later death records a fresh stop point. Otherwise
		// StopTime keeps measuring from the old one.
		m_fStopTime = 0;
	}

	/// <summary>
	/// Determines whether this instance is manager load complete.
	/// </summary>
	/// <returns><c>true</c> if this instance is manager load complete; otherwise, <c>false</c>.</returns>

	public bool IsManagerLoadComplete()
	{
		return m_LocalManagerList.Count == ManagerLoadCompleteCount;
	}


	/// <summary>
	/// Increase the add manager load complete count.
	/// </summary>

	public void AddManagerLoadComplete()
	{
		++m_iManagerLoadCompleteCount;
	}

	void ResetStartGameTime()
	{
		m_fStartGameTime = 0f;
	}


	public int	ManagerLoadCompleteCount { get{ return m_iManagerLoadCompleteCount; } set{ m_iManagerLoadCompleteCount = value; } }
}
