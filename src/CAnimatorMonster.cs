using UnityEngine;

/// <summary>
/// Animator of a monster: walks and idles it and wraps its NavMeshAgent.
/// </summary>
public class CAnimatorMonster : CAnimatorController
{
	NavMeshAgent	m_NavMeshAgent;
	int				m_iCurrentPlayingMotion	= -1;

	public void Start()
	{
		baseStart();
		m_NavMeshAgent = GetComponentInChildren<NavMeshAgent>();
	}

	void Update()
	{
		baseUpdate();
		if( m_Animator == null )
			return;

		// Once an attack motion has started its state value is let go (as the hero's animator does),
		// so the motion plays once and the controller goes back to its entry state.
		e_State eState = GetAnimState();
		// The ready motion (a rush's Attack2) played to its end goes on to the battle idle.
		if( eState == e_State.Attack2 && 0.95f <= m_Animator.GetCurrentAnimatorStateInfo( 0 ).normalizedTime )
			SetAnimState( (int)e_State.mon_attackready, true );
		if( m_iCurrentPlayingMotion == (int)eState )
			return;
		m_iCurrentPlayingMotion = (int)eState;
		if( AttackTotalMotion( eState ) )
			SetAnimState( 120, false );
	}

	NavMeshAgent Agent
	{
		get
		{
			if( m_NavMeshAgent == null )
				m_NavMeshAgent = GetComponentInChildren<NavMeshAgent>();
			return m_NavMeshAgent;
		}
	}

	public Vector3 GetDestination()					{ return Agent == null ? Vector3.zero : Agent.destination; }
	public void SetDestination( Vector3 vDest )		{ if( Agent != null ) Agent.SetDestination( vDest ); }
	public float GetStoppingDistance()				{ return Agent == null ? 0f : Agent.stoppingDistance; }
	public void SetStoppingDistance( float fDist )	{ if( Agent != null ) Agent.stoppingDistance = fDist; }
	public float GetAcceleration()					{ return Agent == null ? 0f : Agent.acceleration; }
	public void SetAcceleration( float fValue )		{ if( Agent != null ) Agent.acceleration = fValue; }
	public float GetAngularSpeed()					{ return Agent == null ? 0f : Agent.angularSpeed; }
	public void SetAngularSpeed( float fValue )		{ if( Agent != null ) Agent.angularSpeed = fValue; }
	public float GetNavMeshAgentSpeed()				{ return Agent == null ? 0f : Agent.speed; }
	public void SetNavMeshAgentSpeed( float fSpeed )	{ if( Agent != null ) Agent.speed = fSpeed; }
	public bool NavMeshAgentEnable()				{ return Agent != null && Agent.enabled; }
	public void NavMeshAgentEnable( bool bEnable )	{ if( Agent != null ) Agent.enabled = bEnable; }

	/// <summary>
	/// Puts the monster at the position and holds it there.
	/// </summary>
	public void SetNavStopPosition( Vector3 vPosition )
	{
		transform.position = vPosition;
		if( Agent != null )
			Agent.SetDestination( vPosition );
	}

	public void SetNavStopRotation( Quaternion qRotation )
	{
		transform.rotation = qRotation;
	}

	/// <summary>
	/// Walks, or runs when the monster's walk state says so, toward its destination.
	/// </summary>
	public void Walk( bool bReload )
	{
		e_State eState = e_State.Walk;
		if( m_Unit != null && m_Unit.MonsterUnit != null && m_Unit.MonsterUnit.walkState == CMonsterInfo.e_WalkState.run )
			eState = e_State.Run;
		if( Agent != null )
			Agent.Resume();
		SetAnimState( (int)eState, bReload );
		SetMonsterCurrentMotionSpeed( eState );
	}

	public void Idle( bool bReload )
	{
		if( Agent != null )
			Agent.Stop();
		SetAnimState( (int)e_State.Idle, bReload );
	}

	/// <summary>
	/// Sets the agent speed from the monster's walk or run speed; None means the current state.
	/// </summary>
	public void SetMonsterCurrentMotionSpeed( e_State eState )
	{
		if( m_Unit == null || m_Unit.MonsterUnit == null )
			return;
		if( eState == e_State.None )
			eState = GetAnimState();
		if( eState == e_State.Run )
			SetNavMeshAgentSpeed( m_Unit.MonsterUnit.MovementRunSpeed );
		else if( eState == e_State.Walk )
			SetNavMeshAgentSpeed( m_Unit.MonsterUnit.MovementSpeed );
	}
}
