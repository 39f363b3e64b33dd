/// <summary>
/// Save files by number: link&lt;n&gt;.lkt locally, save&lt;n&gt;.lkt as the cloud slot's name.
/// </summary>
public enum e_FileName
{
	hero = 0,
}
