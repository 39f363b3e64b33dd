// Stands in for UnityEngine.Projector: a projected decal (skill ranges); its size is kept, nothing is drawn.
namespace UnityEngine
{
	public class Projector : Behaviour
	{
		public float orthographicSize { get; set; } = 10f;
	}
}
