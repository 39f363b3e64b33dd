// Stands in for UnityEngine.Camera: viewport and lens settings kept; ScreenPointToRay and WorldToScreenPoint
// use a pinhole perspective camera at the transform. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float orthographicSize { get; set; } = 5f;

		// The enabled camera of an active object tagged "MainCamera", else of one named "Camera".
		public static Camera main
		{
			get
			{
				Camera named = null;
				foreach (Camera camera in allCameras)
				{
					if (camera.gameObject.tag == "MainCamera")
					{
						return camera;
					}
					if (named == null && camera.gameObject.name == "Camera")
					{
						named = camera;
					}
				}
				return named;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> listCamera = new List<Camera>();
				foreach (GameObject go in Engine.Objects())
				{
					if (!go.activeInHierarchy)
					{
						continue;
					}
					foreach (Component c in go.m_listComponents)
					{
						Camera camera = c as Camera;
						if (camera != null && camera.enabled)
						{
							listCamera.Add(camera);
						}
					}
				}
				return listCamera.ToArray();
			}
		}

		// x and y in pixels from the bottom left, z the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 vLocal = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Rect rcPixel = PixelRect();
			float fTan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float fAspect = rcPixel.width / rcPixel.height;
			float fDepth = Math.Abs(vLocal.z) < 1E-06f ? 1E-06f : vLocal.z;
			float fX = vLocal.x / (fDepth * fTan * fAspect);
			float fY = vLocal.y / (fDepth * fTan);
			return new Vector3(rcPixel.x + (fX + 1f) * 0.5f * rcPixel.width, rcPixel.y + (fY + 1f) * 0.5f * rcPixel.height, vLocal.z);
		}

		// The ray from the near plane through the screen point (pixels from the bottom left).
		public Ray ScreenPointToRay(Vector3 position)
		{
			Rect rcPixel = PixelRect();
			float fTan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float fAspect = rcPixel.width / rcPixel.height;
			float fX = ((position.x - rcPixel.x) / rcPixel.width * 2f - 1f) * fTan * fAspect;
			float fY = ((position.y - rcPixel.y) / rcPixel.height * 2f - 1f) * fTan;
			Vector3 vDir = transform.rotation * new Vector3(fX, fY, 1f);
			return new Ray(transform.position + vDir * nearClipPlane, vDir);
		}

		private Rect PixelRect()
		{
			return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
		}
	}
}
