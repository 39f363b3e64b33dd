/// <summary>
/// Child index, under a save file's root, of the header node (hero in a save, login in the account).
/// </summary>
public enum e_XMLFileType
{
	FileType = 0,
}
