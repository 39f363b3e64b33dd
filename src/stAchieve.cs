/// <summary>
/// Achievement kinds, passed to CAchieveControl.GetAchieveID.
/// </summary>
public struct stAchieve
{
	public enum e_Type
	{
		level,
		noskill,
		nohit,
		nodotge,
		upgradeWeapon,
		upgradeArmor,
		upgradeGlove,
		upgradeShoes,
		upgradeNecklace,
	}
}
