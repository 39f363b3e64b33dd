using UnityEngine;

/// <summary>
/// Paths of the asset bundles shipped in StreamingAssets; {0} takes the bundle's version text.
/// </summary>
public static class PathDefine
{
	public static string GetAssetBundlePath(string strName, bool bCache)
	{
		return Application.streamingAssetsPath + "/bundles/" + strName + "_{0}.unity3d";
	}
}
