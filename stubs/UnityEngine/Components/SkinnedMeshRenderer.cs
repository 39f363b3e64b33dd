// Stands in for UnityEngine.SkinnedMeshRenderer: a Renderer of a skinned mesh; keeps the mesh and bones.
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
	}
}
