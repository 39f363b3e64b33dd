using UnityEngine;

/// <summary>
/// Reads a file shipped in StreamingAssets.
/// </summary>
public static class VersionControl
{
	public static WWW GetStreaming(string strFile)
	{
		return new WWW(Application.streamingAssetsPath + "/" + strFile);
	}
}
