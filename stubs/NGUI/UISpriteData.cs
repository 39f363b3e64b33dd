// Stand-in for NGUI's UISpriteData: a sprite's size in its atlas (no atlas art is loaded here, so 0 by 0).
public class UISpriteData
{
	public int width;
	public int height;
}
