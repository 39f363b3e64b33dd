/// <summary>
/// Postfix and extension of the table files named by the game's managers.
/// </summary>
public static class CGame
{
	public const string ServerFilePostfix = "";
	public const string FileExtension = "xml";
}
