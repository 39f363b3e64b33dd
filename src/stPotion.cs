using UnityEngine;

/// <summary>
/// One row of the item table's "potion" section.
/// </summary>
public class stPotion
{
	public int Index;
	public CItem.e_PotionType Type;
	public float Value1;
	public float Time;
	public int NameCode;
	public int m_iPermanence;           // 0 while the potion is locked
}
