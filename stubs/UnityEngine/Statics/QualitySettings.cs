// Stands in for UnityEngine.QualitySettings: the graphics options the game sets, kept as given (nothing is drawn).
namespace UnityEngine
{
	public static class QualitySettings
	{
		private static int m_iQualityLevel;

		public static int pixelLightCount { get; set; }
		public static int masterTextureLimit { get; set; }
		public static AnisotropicFiltering anisotropicFiltering { get; set; }
		public static int antiAliasing { get; set; }
		public static bool softVegetation { get; set; }
		public static ShadowProjection shadowProjection { get; set; }
		public static int shadowCascades { get; set; }
		public static float shadowDistance { get; set; }
		public static BlendWeights blendWeights { get; set; }
		public static int vSyncCount { get; set; }
		public static float lodBias { get; set; }
		public static int maximumLODLevel { get; set; }
		public static int particleRaycastBudget { get; set; }

		public static void SetQualityLevel(int index)
		{
			// Only the index is stored, while Unity also applies that level's preset, which
			// overwrites properties such as pixelLightCount and shadowDistance.
			m_iQualityLevel = index;
		}
	}
}
