// Stands in for UnityEngine.AnimationClip: a clip asset; headless clips are blank and last one second.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; } = 1f;
	}
}
