/// <summary>
/// Kinds of versioned asset bundles.
/// </summary>
public enum ePakFileType
{
	MAP_INFO,
	MAP_WAVE,
}
