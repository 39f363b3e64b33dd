using UnityEngine;

/// <summary>
/// Keeps a marker (the weak point ring) turned toward the camera.
/// </summary>
public class CRotationToCamera : MonoBehaviour
{
	public Camera m_Camera;

	void LateUpdate()
	{
		if( m_Camera == null )
			return;
		transform.rotation = m_Camera.transform.rotation;
	}
}
