// Stands in for UnityEngine.ParticleSystem: its settings are kept and it plays or stops; no particle exists headless.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		private bool m_bPlaying;

		public float startSize { get; set; } = 1f;
		public float startDelay { get; set; }
		public float emissionRate { get; set; } = 10f;
		public bool enableEmission { get; set; } = true;
		public float duration { get; } = 5f;

		public void Play()
		{
			m_bPlaying = true;
		}

		public void Stop()
		{
			m_bPlaying = false;
		}

		public void Clear()
		{
		}
	}
}
