using System.Collections.Generic;

/// <summary>
/// One row of the sound table: the sound file for each motion column of a character or monster.
/// </summary>
public struct stSoundTable
{
	public int iID;
	public Dictionary<string, string> dicSNDfile;
}
