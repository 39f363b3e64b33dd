using UnityEngine;

/// <summary>
/// One row of the item table's "relic" section, kept per index and grade.
/// </summary>
public class stRelic
{
	public int Index;
	public byte Grade;
	public string Name;
	public CItem.e_RelicType Type;
	public float Value1;
	public string IconFile;
	public int NameCode;
	public string OptionText;
	public int OptionCode;
}
