// Stand-in for NGUI's UIFont: a font asset that can point at a replacement font.
public class UIFont : UnityEngine.Object
{
	public UIFont replacement;
}
