// Stands in for UnityEngine.AudioClip: a sound asset; headless clips are blank, of length 0.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; }
	}
}
