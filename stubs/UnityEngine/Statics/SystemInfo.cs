// Stands in for UnityEngine.SystemInfo: the device id, one fixed id.
namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return "headless-device"; } }
	}
}
