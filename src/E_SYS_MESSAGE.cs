/// <summary>
/// Kinds of system messages shown on screen.
/// </summary>
public enum E_SYS_MESSAGE
{
	dropitem,
	getItem,
	notification,
	questitem,
}
