// Stands in for UnityEngine.RaycastHit: what Physics.Raycast reports (headless nothing is hit, so it stays empty).
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Transform transform { get; set; }
		public Vector3 normal { get; set; }
	}
}
