/// <summary>
/// Flies in a straight line from the start to the target at an even speed.
/// </summary>
public class CMissileStraight : CMissile
{
}
