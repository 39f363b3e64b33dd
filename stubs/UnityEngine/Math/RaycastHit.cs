// Stands in for UnityEngine.RaycastHit: what Physics.Raycast reports of the collider box a ray crosses first.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Transform transform { get; set; }
		public Vector3 normal { get; set; }
	}
}
