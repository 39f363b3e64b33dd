/// <summary>
/// A skill a monster starts when it is hit (element of the hit-event arrays).
/// </summary>
public struct stHittedSkill
{
}
