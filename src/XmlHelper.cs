/// <summary>
/// Folder (under StreamingAssets, or persistentDataPath on a device) and name of the
/// zlib-compressed card table.
/// </summary>
public static class XmlHelper
{
	public const string LOCAL_PATH = "Data/";
	public const string MAP = "card";
}
