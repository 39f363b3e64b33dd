/// <summary>
/// A skill's element; the skill table's "속성" column holds the number.
/// </summary>
public enum e_Attribute
{
}
