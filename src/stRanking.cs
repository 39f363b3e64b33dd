/// <summary>
/// Leaderboard kinds, passed to CAchieveControl.GetRankingID.
/// </summary>
public struct stRanking
{
	public enum e_Type
	{
		level,
		stage,
		hunterRank,
		infinity,
		round,
	}
}
