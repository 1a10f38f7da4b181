using UnityEngine;
using Xunit;

/// <summary>
/// The store account through DalreDor and the Steam stand-in library (overlays, achievements,
/// leaderboards), and a run saved from the pause menu and resumed from the main menu.
/// </summary>
public class SaveAndSteamTests
{
	/// <summary>
	/// Starts (on a new PlayerPrefs file unless keepPrefs), taps the splash and runs until the main menu is shown.
	/// </summary>
	internal static void ToMenu(bool keepPrefs = false)
	{
		StartAnew(keepPrefs);
		Player.Type("tap 10 10");
		for (int i = 0; i < 600 && HeadlessPlayer.LoadedLevelName != "MainMenu01_PC"; i++)
		{
			HeadlessPlayer.Step(1);
		}
		Player.Type("wait 1.5");
	}

	/// <summary>
	/// Starts the program as Player.Start does, after ending the previous start as the program's
	/// end would: its DalreDor (a static singleton that outlives the engine's reset) signs out and
	/// is gone, so the new splash's DalreDor signs in afresh on this start's Steam file.
	/// </summary>
	internal static void StartAnew(bool keepPrefs = false)
	{
		if (DalreDor.Instance != null)
		{
			Object.DestroyImmediate(DalreDor.Instance.gameObject);
		}
		Player.Start(keepPrefs);
	}

	[Fact]
	public void MainMenuButtonsShowTheLeaderboardPageOfTheUserAndTheAchievementsDialog()
	{
		ToMenu();
		HeadlessPlayer.Logs.Clear();
		Player.Type("click MainMenuLeaderboardsButton", "click MainMenuAchievementsButton");
		Assert.Contains("Formatted Leaderboard URL: http://steamcommunity.com/profiles/76561197960265729/stats/DungeonHearts?tab=leaderboards", HeadlessPlayer.Logs);
		Assert.Contains("Leaderboards overlay displayed!", HeadlessPlayer.Logs);
		Assert.Contains("Achievements overlay displayed!", HeadlessPlayer.Logs);
	}
}
