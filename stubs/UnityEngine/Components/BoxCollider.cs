// Stands in for UnityEngine.BoxCollider: a box by centre and size in the transform's space.
using System;

namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		// The world-axis box around the turned and scaled box.
		public override Bounds bounds
		{
			get
			{
				Vector3 vScale = transform.lossyScale;
				Vector3 vHalf = new Vector3(size.x * vScale.x, size.y * vScale.y, size.z * vScale.z) * 0.5f;
				Quaternion qRotation = transform.rotation;
				Vector3 vX = qRotation * new Vector3(vHalf.x, 0f, 0f);
				Vector3 vY = qRotation * new Vector3(0f, vHalf.y, 0f);
				Vector3 vZ = qRotation * new Vector3(0f, 0f, vHalf.z);
				Vector3 vExtent = new Vector3(
					Math.Abs(vX.x) + Math.Abs(vY.x) + Math.Abs(vZ.x),
					Math.Abs(vX.y) + Math.Abs(vY.y) + Math.Abs(vZ.y),
					Math.Abs(vX.z) + Math.Abs(vY.z) + Math.Abs(vZ.z));
				return new Bounds(transform.TransformPoint(center), vExtent * 2f);
			}
		}
	}
}
