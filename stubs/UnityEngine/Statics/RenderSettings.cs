// Stands in for UnityEngine.RenderSettings: the fog switch, kept.
namespace UnityEngine
{
	public static class RenderSettings
	{
		public static bool fog { get; set; }
	}
}
