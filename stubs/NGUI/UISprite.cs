// Stand-in for NGUI's UISprite (the project's copy exposes mSprite): which sprite of which atlas, and how it is filled.
public class UISprite : UIWidget
{
	public enum Type
	{
	}

	public enum FillDirection
	{
	}

	public UISpriteData mSprite = new UISpriteData();
	public UIAtlas atlas;
	public string spriteName = string.Empty;
	public Type type;
	public FillDirection fillDirection;
	public float fillAmount = 1f;
	public bool invert;
}
