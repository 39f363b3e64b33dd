// Stands in for the UnityEngine enums of AudioSource settings: AudioRolloffMode, AudioVelocityUpdateMode.
namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic = 0,
	}

	public enum AudioVelocityUpdateMode
	{
		Auto = 0,
	}
}
