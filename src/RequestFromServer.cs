using UnityEngine;

/// <summary>
/// Where the tables that a server once sent are read from: the game's StreamingAssets folder.
/// </summary>
public static class RequestFromServer
{
	public static string GetServerURL()
	{
		return Application.streamingAssetsPath + "/";
	}
}
