/// <summary>
/// What a tutorial step waits for; the table's "event" column holds the number.
/// </summary>
public enum eTutorialEvent
{
	none,
	explain_start,
	explain_move,
	explain_evade,
	explain_skill,
	explain_main,
	explain_shop,
}
