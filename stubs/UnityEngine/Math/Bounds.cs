// Stands in for UnityEngine.Bounds: an axis-aligned box by centre and size.
using System;

namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}

		public Vector3 min { get { return center - size * 0.5f; } }
		public Vector3 max { get { return center + size * 0.5f; } }

		// Slab test: whether the ray, from its origin forward, passes through the box.
		public bool IntersectRay(Ray ray)
		{
			Vector3 vMin = min;
			Vector3 vMax = max;
			float[] afOrigin = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] afDir = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] afMin = { vMin.x, vMin.y, vMin.z };
			float[] afMax = { vMax.x, vMax.y, vMax.z };
			double dNear = 0.0;
			double dFar = double.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(afDir[i]) < 1E-12f)
				{
					if (afOrigin[i] < afMin[i] || afOrigin[i] > afMax[i])
					{
						return false;
					}
					continue;
				}
				double d1 = (afMin[i] - afOrigin[i]) / (double)afDir[i];
				double d2 = (afMax[i] - afOrigin[i]) / (double)afDir[i];
				dNear = Math.Max(dNear, Math.Min(d1, d2));
				dFar = Math.Min(dFar, Math.Max(d1, d2));
				if (dNear > dFar)
				{
					return false;
				}
			}
			return true;
		}
	}
}
