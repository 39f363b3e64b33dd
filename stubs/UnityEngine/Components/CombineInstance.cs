// Stands in for UnityEngine.CombineInstance: one sub-mesh handed to Mesh.CombineMeshes.
namespace UnityEngine
{
	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public int subMeshIndex { get; set; }
	}
}
