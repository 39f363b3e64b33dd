/// <summary>
/// Child index, under the header node, of the element whose attributes hold the version and the
/// header values.
/// </summary>
public enum e_XMLHeroNode
{
	Version = 0,
}
