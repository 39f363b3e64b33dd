// Stand-in for NGUI's UIRoot (the project's copy names its three heights ald, ale and ࡇ).
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int ald;
	public int ale;
	public int ࡇ;
}
