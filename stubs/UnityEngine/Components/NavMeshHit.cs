// Stands in for UnityEngine.NavMeshHit: the point NavMesh.SamplePosition found.
namespace UnityEngine
{
	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
		public Vector3 normal { get; set; }
	}
}
