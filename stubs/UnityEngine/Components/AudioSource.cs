// Stands in for UnityEngine.AudioSource: keeps every setting; a played clip runs for its length as the frames
// pass, a looping one until stopped (nothing is heard). A one-shot or a clip played at a point is not tracked.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		private bool m_bPlaying;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool mute { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool bypassEffects { get; set; }
		public bool ignoreListenerPause { get; set; }
		public bool ignoreListenerVolume { get; set; }
		public float dopplerLevel { get; set; } = 1f;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public float pan { get; set; }
		public float panLevel { get; set; } = 1f;
		public float spread { get; set; }
		public int priority { get; set; } = 128;
		public AudioRolloffMode rolloffMode { get; set; }
		public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
		public float time { get; set; }
		public int timeSamples { get; set; }

		public bool isPlaying { get { return m_bPlaying; } }

		public void Play()
		{
			m_bPlaying = clip != null;
			time = 0f;
		}

		public void Stop()
		{
			m_bPlaying = false;
			time = 0f;
		}

		public void Pause()
		{
			m_bPlaying = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
		}

		private void Update()
		{
			if (!m_bPlaying)
			{
				return;
			}
			if (clip == null)
			{
				Stop();
				return;
			}
			time += Time.deltaTime * pitch;
			if (loop)
			{
				if (clip.length > 0f)
				{
					time %= clip.length;
				}
				return;
			}
			if (time >= clip.length)
			{
				m_bPlaying = false;
				time = 0f;
			}
		}
	}
}
