/// <summary>
/// A map item definition, as CMapControl.GetMapItem returns it.
/// </summary>
public class CMapItemBase
{
	public string UniqueId;
}
