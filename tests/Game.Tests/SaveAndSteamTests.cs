using UnityEngine;
using Xunit;

/// <summary>
/// The store account through DalreDor and the Steam stand-in library (overlays, achievements,
/// leaderboards), and a run saved from the pause menu and resumed from the main menu.
/// </summary>
public class SaveAndSteamTests
{
	[Fact]
	public void MainMenuButtonsShowTheLeaderboardPageOfTheUserAndTheAchievementsDialog()
	{
		EndOfRunTests.ToMenu();
		HeadlessPlayer.Logs.Clear();
		Player.Type("click MainMenuLeaderboardsButton", "click MainMenuAchievementsButton");
		Assert.Contains("Formatted Leaderboard URL: http://steamcommunity.com/profiles/76561197960265729/stats/DungeonHearts?tab=leaderboards", HeadlessPlayer.Logs);
		Assert.Contains("Leaderboards overlay displayed!", HeadlessPlayer.Logs);
		Assert.Contains("Achievements overlay displayed!", HeadlessPlayer.Logs);
	}
}
