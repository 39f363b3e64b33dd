// Stand-in for NGUI's UIScrollBar: the size of its bar (1 = the whole content is visible).
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
	public float barSize = 1f;
}
