// Stand-in for NGUI's NGUITools: the one helper the project calls.
using UnityEngine;

public static class NGUITools
{
	public static void SetActiveSelf(GameObject go, bool bState)
	{
		go.SetActive(bState);
	}
}
