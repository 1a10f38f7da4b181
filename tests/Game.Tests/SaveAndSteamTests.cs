using System;
using System.Linq;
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

	/// <summary>
	/// The ids of the achievements the store lists as earned.
	/// </summary>
	static string[] Earned()
	{
		string[] ids = null;
		DalreDor.Instance.LoadAchievements(achievements => ids = achievements.Select(a => a.id).ToArray());
		return ids;
	}

	[Fact]
	public void AnAchievementIsUnlockedOnceAndAtTheNextStartListedAsEarnedSoItsReportIsSkipped()
	{
		EndOfRunTests.ToGame();
		GameManager.m_gameManager.ReportAchievement(DHAchievements.CRITICALHIT);
		// The store answers on a later frame; what the game handed it must outlive a collection.
		GC.Collect();
		GC.WaitForPendingFinalizers();
		Player.Type("frames 2");

		EndOfRunTests.ToGame(true);
		Assert.Equal(new string[] { DHAchievements.CRITICALHIT }, Earned());
		Assert.Equal(0, HeadlessPlayer.ErrorCount);
		DalreDor.Instance.ResetAllAchievements(null);
		GameManager.m_gameManager.ReportAchievement(DHAchievements.CRITICALHIT);
		Assert.Empty(Earned());
	}
}
