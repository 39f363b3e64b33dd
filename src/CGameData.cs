using UnityEngine;

/// <summary>
/// Locations of the game's tables: the map table's folder and the address of a named table.
/// </summary>
public static class CGameData
{
	public static string LoadFilderPath
	{
		get { return Application.streamingAssetsPath + "/"; }
	}

	/// <summary>
	/// A table name such as @"Data\character" becomes the path of its XML file in StreamingAssets.
	/// </summary>
	public static string GetUrl(string strName)
	{
		return Application.streamingAssetsPath + "/" + strName.Replace('\\', '/') + ".xml";
	}
}
