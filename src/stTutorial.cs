using UnityEngine;

/// <summary>
/// One step of the tutorial table.
/// </summary>
public class stTutorial
{
	public int index;
	public string scene;
	public CChildUI.EChildID child;
	public string prefab;
	public int lines;
	public eTutorialEvent eevent;
	public string root;
	public string button;
}
