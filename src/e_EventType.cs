/// <summary>
/// The badge of a shop row; the shop table's "이벤트구분" column holds the number.
/// </summary>
public enum e_EventType
{
	none,
	sale,
	popular,
	newitem,
}
