/// <summary>
/// When a passive skill fires; the passive table's "발동" column holds the number.
/// </summary>
public enum e_InvokeType
{
	rangeAttack,
	activeSkill,
	assailant,
}
