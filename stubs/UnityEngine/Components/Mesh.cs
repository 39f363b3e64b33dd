// Stands in for UnityEngine.Mesh: headless a mesh has no vertices, only its count of sub-meshes.
namespace UnityEngine
{
	public class Mesh : Object
	{
		public int subMeshCount { get; private set; } = 1;

		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			subMeshCount = mergeSubMeshes ? 1 : combine.Length;
		}
	}
}
