// Stands in for UnityEngine.Random: Range over a generator with a fixed seed, so every run (each start of the engine) draws
// the same numbers.
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random m_Random = new System.Random(12345);

		internal static void Reset()
		{
			m_Random = new System.Random(12345);
		}

		// min inclusive, max exclusive; a max below min gives a value in (max, min].
		public static int Range(int min, int max)
		{
			if (max > min)
			{
				return min + m_Random.Next(max - min);
			}
			if (max < min)
			{
				return min - m_Random.Next(min - max);
			}
			return min;
		}

		// Both ends inclusive.
		public static float Range(float min, float max)
		{
			double dT = m_Random.Next(int.MaxValue) / (double)(int.MaxValue - 1);
			return (float)(min + (max - min) * dT);
		}
	}
}
