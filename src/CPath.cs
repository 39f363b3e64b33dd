/// <summary>
/// Turns a file path into an address WWW reads.
/// </summary>
public static class CPath
{
	public static string PathForWWW(string strPath)
	{
		return "file://" + strPath;
	}
}
