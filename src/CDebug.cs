using UnityEngine;

/// <summary>
/// The log the tables report their failures to.
/// </summary>
public class CDebug
{
	public void LogError(string strMessage)
	{
		Debug.LogError(strMessage);
	}
}
