// Stand-in for NGUI 2's UIDraggablePanel (the project's copy adds lastPos, MoveAbsoluteUser, RestrictWithinBoundsForce).
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public UIScrollBar verticalScrollBar;
	public Vector3 lastPos;

	public void MoveAbsoluteUser(Vector3 vPos)
	{
		transform.localPosition = vPos;
		lastPos = vPos;
	}

	// Nothing is drawn, so there are no content bounds to pull the panel back into.
	public void RestrictWithinBounds(bool bInstant)
	{
	}

	public void RestrictWithinBoundsForce()
	{
		RestrictWithinBounds(true);
	}
}
