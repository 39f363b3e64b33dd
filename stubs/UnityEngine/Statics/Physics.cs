// Stands in for UnityEngine.Physics: a ray hits the nearest enabled collider of an active object whose box it
// crosses (a collider the ray starts inside is not hit, as in Unity).
using System;

namespace UnityEngine
{
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float fNearest = float.MaxValue;
			foreach (GameObject go in Engine.Objects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.m_listComponents)
				{
					Collider collider = c as Collider;
					if (collider == null || !collider.enabled || !collider.bounds.IntersectRay(ray))
					{
						continue;
					}
					Vector3 vNormal;
					float fDistance = Entry(collider.bounds, ray, out vNormal);
					if (fDistance > 0f && fDistance < fNearest)
					{
						fNearest = fDistance;
						hitInfo.transform = collider.transform;
						hitInfo.normal = vNormal;
					}
				}
			}
			return hitInfo.transform != null;
		}

		// How far along the ray it enters the box (0 from inside), and the normal of the face it enters by.
		private static float Entry(Bounds bounds, Ray ray, out Vector3 vNormal)
		{
			float[] afOrigin = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] afDir = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] afMin = { bounds.min.x, bounds.min.y, bounds.min.z };
			float[] afMax = { bounds.max.x, bounds.max.y, bounds.max.z };
			float[] afNormal = new float[3];
			float fNear = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(afDir[i]) < 1E-12f)
				{
					continue;
				}
				float fSlab = Math.Min((afMin[i] - afOrigin[i]) / afDir[i], (afMax[i] - afOrigin[i]) / afDir[i]);
				if (fSlab > fNear)
				{
					fNear = fSlab;
					afNormal = new float[3];
					afNormal[i] = afDir[i] > 0f ? -1f : 1f;
				}
			}
			vNormal = new Vector3(afNormal[0], afNormal[1], afNormal[2]);
			return fNear;
		}
	}
}
