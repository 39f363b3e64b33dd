/// <summary>
/// Moves a dropped item along an arc toward a target. Update takes the new end point and sets pos
/// to the fraction rate of the way from start to end. It also lifts y by a parabola that is zero at
/// both ends.
/// </summary>
public class CDropItem
{
	public long	index;
	public UnityEngine.Vector3 pos;
	public UnityEngine.Vector3 start;
	public UnityEngine.Vector3 end;
	public float gap;
	public float work;
	public float pre;
	public float plus;
	public float rate;
	public short icon;
	public CVisual vs;

	protected UnityEngine.Vector3 GetDirection(UnityEngine.Vector3 _vt)
	{
		UnityEngine.Vector3 vt = _vt;

		vt.x = this.end.x - this.start.x;
		vt.z = this.end.z - this.start.z;
		vt.y = this.end.y - this.start.y;
		if (0.0f == vt.x && 0.0f == vt.y && 0.0f == vt.z)
			return _vt;
		vt.Normalize();

		return vt;
	}

	public void Update(UnityEngine.Vector3 vt, float scale = 1.0f)
	{
		this.end = vt;

		float v = this.rate;

		// 방향벡터
		UnityEngine.Vector3 dir = this.GetDirection(this.pos);
		dir.x = this.start.x + (this.end.x - this.start.x) * v;
		dir.z = this.start.z + (this.end.z - this.start.z) * v;
		// The lift is 1 at rate 0.5 and 0.75 at rate 0.25, times scale times 5 times a fixed sine
		// factor. Update reads rate but never advances it.
		dir.y = this.start.y + (this.end.y - this.start.y) * v
			+ ((-4.0f * (v - 0.5f) * (v - 0.5f) + 1.0f) * (scale * 5.0f)) * UnityEngine.Mathf.Sin(0.17444445f);

		this.pos = dir;
	}
}
