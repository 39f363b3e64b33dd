using System.Collections.Generic;

/// <summary>
/// Versions of the shipped asset bundles: per kind, the version number and its bundle name.
/// </summary>
public class CBundleManager
{
	private Dictionary<ePakFileType, KeyValuePair<int, string>> m_dicCurrentVersion = new Dictionary<ePakFileType, KeyValuePair<int, string>>();

	public CBundleManager()
	{
		m_dicCurrentVersion.Add(ePakFileType.MAP_INFO, new KeyValuePair<int, string>(1, "maps"));
		m_dicCurrentVersion.Add(ePakFileType.MAP_WAVE, new KeyValuePair<int, string>(1, "waves"));
	}

	public Dictionary<ePakFileType, KeyValuePair<int, string>> CurrentVersion
	{
		get { return m_dicCurrentVersion; }
	}
}
