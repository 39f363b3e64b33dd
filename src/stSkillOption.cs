/*
 * Plain data record for one skill option, holding its type, grade, point cost and level limits,
 * six values, per-level arguments and display strings, plus a caption builder.
 */
using UnityEngine;


public struct stSkillOption
{
	/// <summary>
	/// Six skills with six options each, numbered 0 to 35 in blocks of six.
	/// </summary>
	public enum e_Type
	{
		flareLoad_attack = 0,
		flareLoad_coolTime = 1,
		flareLoad_reLoadCount = 2,
		flareLoad_range = 3,
		flareLoad_stun = 4,
		flareLoad_biological = 5,
		silverArrow_attack = 6,
		silverArrow_coolTime = 7,
		silverArrow_penetrate = 8,
		silverArrow_shockRange = 9,
		silverArrow_shockDamage = 10,
		silverArrow_goldArrow = 11,
		holyCross_attack = 12,
		holyCross_coolTime = 13,
		holyCross_penetrateDamage = 14,
		holyCross_range = 15,
		holyCross_stun = 16,
		holyCross_devineCross = 17,
		godsRevenge_attack = 18,
		godsRevenge_coolTime = 19,
		godsRevenge_fireCount = 20,
		godsRevenge_followUpDamage = 21,
		godsRevenge_knockBack = 22,
		godsRevenge_diffusedReflection = 23,
		godsFury_attack = 24,
		godsFury_coolTime = 25,
		godsFury_range = 26,
		godsFury_bleeding = 27,
		godsFury_slow = 28,
		godsFury_rage = 29,
		godsJudge_attack = 30,
		godsJudge_coolTime = 31,
		godsJudge_fireCount = 32,
		godsJudge_range = 33,
		godsJudge_stune = 34,
		godsJudge_convict = 35,
	}

	public int		ID;
	public e_Type	Type;
	public string	Name;
	public byte		Grade;
	public int		NeedPoint;
	public byte		MinLevel;
	public byte		MaxLevel;
	public string	Icon;
	public float	Value;
	public float	Value2;
	public float	Value3;
	public float	Value4;
	public float	Value5;
	public float	Value6;
	public int		Order;
	public string	Unit;
	public string	Caption;
	public int		nNeedOption;
	public float	nAddArgument1;		// Value per level after the first
	public float	nAddArgument2;
	public float	nAddArgument3;
	public int		nMissileIndex;
	public string	strEffectComment;

	public string GetCaption( byte p_byLevel )
	{
		// Level 0 gives an empty caption. Any other level gives the same text, because only Value
		// is shown and no per-level argument is added. The parts are joined as Caption, " +", the
		// FloorPoint result for Value, then Unit, with no other spacing.
		if( 0 == p_byLevel )
			return string.Empty;

		return string.Concat( new object[] { Caption, " +", CDefine.FloorPoint( Value, 0f ), Unit } );
	}
}
