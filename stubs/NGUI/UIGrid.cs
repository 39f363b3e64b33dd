// Stand-in for NGUI's UIGrid: its cell size and sort settings (nothing is laid out for drawing here).
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted;
	public bool repositionNow;
}
