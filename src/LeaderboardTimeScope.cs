// Time span of the scores a leaderboard shows.
public enum LeaderboardTimeScope
{
	AllTime
}
