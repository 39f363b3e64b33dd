// Stand-in for NGUI's UILabel (the project's copy adds m_Language, Copy, maxHeight, invisibleText, level): holds its text.
// Nothing is drawn: each character is taken as one font size (the label's scale) wide, each line one high.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Overflow
	{
		ShrinkContent
	}

	string m_strText = string.Empty;

	public int m_Language;
	public int maxHeight;
	public int level;
	public string invisibleText = string.Empty;
	public Overflow overflowMethod;
	public UIFont bitmapFont = new UIFont();

	public string text
	{
		get { return m_strText; }
		set { m_strText = value ?? string.Empty; }
	}

	public Vector2 printedSize
	{
		get
		{
			string[] arrLine = m_strText.Split('\n');
			int iLongest = 0;
			for (int i = 0; i < arrLine.Length; i++)
			{
				iLongest = System.Math.Max(iLongest, arrLine[i].Length);
			}
			return new Vector2(iLongest * transform.localScale.x, arrLine.Length * transform.localScale.y);
		}
	}

	public override int width
	{
		get { return Mathf.RoundToInt(printedSize.x); }
	}

	public override int height
	{
		get { return Mathf.RoundToInt(printedSize.y); }
	}

	public void Copy(UILabel label)
	{
		text = label.text;
		color = label.color;
		mainTexture = label.mainTexture;
		m_Language = label.m_Language;
		maxHeight = label.maxHeight;
		level = label.level;
		invisibleText = label.invisibleText;
		overflowMethod = label.overflowMethod;
		bitmapFont = label.bitmapFont;
	}
}
