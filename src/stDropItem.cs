using UnityEngine;

/// <summary>
/// One row of the item table's "dropitem" section. Probability holds the running total of the
/// weights loaded so far, in tenths of a percent.
/// </summary>
public class stDropItem
{
	public int Index;
	public int MonsterIndex;                // 0 = every monster
	public CItem.e_DropCondition Condition;
	public CItem.e_ItemType Type;
	public string ModelName;
	public float ModelScale;
	public float ShadowScale;
	public int Value1;                      // 장비번호
	public float Value2;                    // 피버타임
	public float Value3;                    // 회복량
	public float DurationTime;              // 회복시간
	public int Probability;
}
