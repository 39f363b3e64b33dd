// Stands in for UnityEngine.Collider: switched on and off; its bounds are the point at its transform
// (a BoxCollider has a real box). Contacts (OnTriggerEnter) are found by Contacts.cs.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Bounds bounds = this.bounds;
			Vector3 vMin = bounds.min;
			Vector3 vMax = bounds.max;
			return new Vector3(Mathf.Clamp(position.x, vMin.x, vMax.x), Mathf.Clamp(position.y, vMin.y, vMax.y), Mathf.Clamp(position.z, vMin.z, vMax.z));
		}
	}
}
