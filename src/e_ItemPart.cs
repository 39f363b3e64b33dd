/// <summary>
/// Equipment parts; a gacha shop row's index modulo 100 is its part.
/// </summary>
public enum e_ItemPart
{
	weapon = 1,
	armor,
	glove,
	shoes,
	necklace,
	helm,
	ring,
	earring,
}
