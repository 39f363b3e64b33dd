using UnityEngine;

/// <summary>
/// The record of one played stage: best result, score, rounds and times.
/// </summary>
public class stClearMapInfo
{
	public int MapIndex;
	public int iCharacter;
	public string Nick;
	public CUserInfo.e_MapResult result;
	public int BestScore;
	public int RoundCount;
	public int clearPlay;               // clear count
	public bool IsClear;
	public System.DateTime ClearTime;
	public long fClearTime;             // best clear time
}
