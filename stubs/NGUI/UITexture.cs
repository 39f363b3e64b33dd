// Stand-in for NGUI's UITexture: a widget that shows one texture (UIWidget.mainTexture).
public class UITexture : UIWidget
{
}
