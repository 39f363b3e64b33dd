// Stands in for UnityEngine.Terrain: headless the ground is flat at the terrain's own height.
namespace UnityEngine
{
	public class Terrain : Behaviour
	{
		// Height above the terrain's position.
		public float SampleHeight(Vector3 worldPosition)
		{
			return 0f;
		}
	}
}
