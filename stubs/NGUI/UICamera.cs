// Stand-in for NGUI's UICamera (the project's copy: mainCameraOfNGUI, also named ࡼ): the camera of the first UI camera.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static List<UICamera> ms_listCamera = new List<UICamera>();

	public static Camera mainCameraOfNGUI
	{
		get { return ms_listCamera.Count > 0 ? ms_listCamera[0].GetComponent<Camera>() : null; }
	}

	void Awake()
	{
		ms_listCamera.Add(this);
	}

	void OnDestroy()
	{
		ms_listCamera.Remove(this);
	}
}
