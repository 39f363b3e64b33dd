/// <summary>
/// Folder (relative to the table location) and extension of the downloaded, zipped tables.
/// </summary>
public static class Def
{
	public const string DOCUMENT_DIRECTIORY = "Document/";
	public const string DOCUMENT_EXTENTION = ".zip";
}
