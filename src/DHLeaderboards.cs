/// <summary>
/// Names the four leaderboards (normal, hard, easy and endless) and a profile address format whose
/// {0} placeholder takes a profile identifier.
/// </summary>
public class DHLeaderboards
{	
	public const string DH_LEADERBOARD_URL = "http://steamcommunity.com/profiles/{0}/stats/DungeonHearts?tab=leaderboards";
	public const string NORMAL_MODE_LEADERBOARD = "Battle Results Leaderboard";
	public const string HARD_MODE_LEADERBOARD = "Battle Results - Hard Leaderboard";
	public const string EASY_MODE_LEADERBOARD = "Battle Results - Easy Leaderboard";
	public const string ENDLESS_MODE_LEADERBOARD = "Endless Leaderboard";
}
