using UnityEngine;

/// <summary>
/// One row of the comment table: the bubble prefab, its layout, how long it stays and the
/// language text it shows.
/// </summary>
public class stCommentInfo
{
	public enum e_Type
	{
		login,
		loginWeek,
		min3,
		min5,
		min10,
		friend,
		mission,
		mail,
		present,
		rotation,
		touch,
		ingame,
		skill,
	}

	public int index;
	public e_Type type;
	public string prefabName;
	public float width;
	public float height;
	public byte line;
	public float time;
	public string comment;
	public int commnetID;
}
