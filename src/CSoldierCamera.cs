using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Follows the tracked unit position with the main camera, keeping the formation rotation, and
/// records each frame's position so the camera path can be replayed.
/// </summary>
public class CSoldierCamera
{
	public Vector3		m_vTrackingUnitPosition	= Vector3.zero;
	public Quaternion	m_fFormation_Rotation	= Quaternion.identity;
	public Vector3		m_vOffset				= new Vector3( 0f, 10f, -8f );

	List<Vector3>		m_listReplay			= new List<Vector3>();
	int					m_iReplayIndex			= 0;

	public void LateUpdate()
	{
		m_listReplay.Add( m_vTrackingUnitPosition );
		Follow( m_vTrackingUnitPosition );
	}

	/// <summary>
	/// Moves the camera along the recorded positions, one per call, holding the last one.
	/// </summary>
	public void Replay()
	{
		if( m_listReplay.Count == 0 )
			return;
		if( m_iReplayIndex >= m_listReplay.Count )
			m_iReplayIndex = m_listReplay.Count - 1;
		Follow( m_listReplay[m_iReplayIndex] );
		++m_iReplayIndex;
	}

	public void ClearReplay()
	{
		m_listReplay.Clear();
		m_iReplayIndex = 0;
	}

	void Follow( Vector3 vPosition )
	{
		Camera camera = Camera.main;
		if( camera == null || vPosition == Vector3.zero )
			return;
		camera.transform.position = vPosition + m_fFormation_Rotation * m_vOffset;
		camera.transform.rotation = Quaternion.LookRotation( vPosition - camera.transform.position );
	}

	public Vector3		m_vEuler				= Vector3.zero;
}
