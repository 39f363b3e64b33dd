/// <summary>
/// Number formatting for file names.
/// </summary>
public static class HNUM
{
	public static string ToNumText(int nValue)
	{
		return nValue.ToString();
	}
}
