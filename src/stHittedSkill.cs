/// <summary>
/// A skill a monster starts after it is hit a number of times (normal, skill or weak-point hits).
/// </summary>
public struct stHittedSkill
{
	public int use_skill;
	public int hitted_count;
	public float hitted_per;
}
