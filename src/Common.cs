/// <summary>
/// File names of the encrypted tables (FILE_*) and of their plain XML kept beside them (EXT_FILE_*).
/// </summary>
public static class Common
{
	public const string FILE_LANGUAGE = "language.bin";
	public const string EXT_FILE_LANGUAGE = "language.xml";
	public const string FILE_ITEM = "item.bin";
	public const string EXT_FILE_ITEM = "item.xml";
	public const string FILE_LOADING = "loading.bin";
	public const string EXT_FILE_LOADING = "loading.xml";
}
