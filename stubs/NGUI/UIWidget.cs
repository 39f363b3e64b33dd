// Stand-in for NGUI's UIWidget: colour, alpha and texture of a drawn element; its size is its scale, as in NGUI 2.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public Texture mainTexture;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	public virtual int width
	{
		get { return Mathf.RoundToInt(transform.localScale.x); }
	}

	public virtual int height
	{
		get { return Mathf.RoundToInt(transform.localScale.y); }
	}
}
