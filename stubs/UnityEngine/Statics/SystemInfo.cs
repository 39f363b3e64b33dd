// Stands in for UnityEngine.SystemInfo: the device id, from GAME_DEVICE_ID or a fixed one.
using System;

namespace UnityEngine
{
	public static class SystemInfo
	{
		private static readonly string m_strDeviceId = Environment.GetEnvironmentVariable("GAME_DEVICE_ID") ?? "headless-device";

		public static string deviceUniqueIdentifier { get { return m_strDeviceId; } }
	}
}
