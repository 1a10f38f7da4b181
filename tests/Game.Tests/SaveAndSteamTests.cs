using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The store account through DalreDor and the Steam stand-in library (overlays, achievements,
/// leaderboards), and a run saved from the pause menu and resumed from the main menu.
/// </summary>
public class SaveAndSteamTests
{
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

	/// <summary>
	/// What a resumed run must give back: each hero's level, health and energy, the encounter, and
	/// the enemy's health, poison and weakness.
	/// </summary>
	static string RunState()
	{
		string state = "encounter " + PuzzleManager.m_puzzleManager.encounterNum;
		foreach (Character hero in PartyManager.m_partyManager.partyList)
		{
			state += "; " + hero.myClass + " " + hero.level + " " + hero.health + " " + hero.currentEnergy;
		}
		Enemy enemy = PuzzleManager.m_puzzleManager.currentEncounter.aliveEnemyList[0];
		return state + "; enemy " + enemy.health + " poison " + enemy.poisonState + " " + enemy.poisonAmt + " weak " + enemy.weakState;
	}

	[Fact]
	public void ARunSavedFromThePauseMenuShowsResumeAndResumesEvenAfterTheProgramQuits()
	{
		EndOfRunTests.ToGame();
		PartyManager.m_partyManager.DamageChar(10, 1);
		GameManager.m_gameManager.DamageEnemy(7, Color.white);
		PuzzleManager.m_puzzleManager.currentEncounter.aliveEnemyList[0].InflictPoison(3);
		string saved = RunState();
		Player.Type("key Escape", "click SaveQuitButton", "click SaveQuitButton");
		Player.RunUntil(() => HeadlessPlayer.LoadedLevelName == "MainMenu01_PC");
		Player.Type("wait 1.5");
		Assert.Contains("Label: Resume", Player.Type("labels"));

		EndOfRunTests.ToGame(true);
		Assert.Equal(saved, RunState());
		Assert.False(new DHSave.GameState().saveStateExists());
	}

	[Fact]
	public void ARunSavedInTheBonusRoundResumesInTheBonusRoundOfTheNextEncounter()
	{
		EndOfRunTests.ToGame();
		GameManager.m_gameManager.CharAttack(0, 100000);
		Player.RunUntil(() => PuzzleManager.m_puzzleManager.puzzleState == PuzzleManager.PuzzleState.BonusMode);
		Player.Type("key Escape", "click SaveQuitButton", "click SaveQuitButton");
		Player.RunUntil(() => HeadlessPlayer.LoadedLevelName == "MainMenu01_PC");

		EndOfRunTests.ToGame(true);
		Assert.Equal(PuzzleManager.PuzzleState.BonusMode, PuzzleManager.m_puzzleManager.puzzleState);
		Assert.Equal(1, PuzzleManager.m_puzzleManager.encounterNum);
		Assert.True(PuzzleManager.m_puzzleManager.doScrollSpacer);
	}

	[Fact]
	public void TheRunsScoreGoesToTheBoardOfItsDifficultyKeepingTheBestAndTheGameOverButtonShowsTheBoard()
	{
		Player.ToMenu();
		File.WriteAllText(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") + ".steam", "score 1 Battle Results - Easy Leaderboard\n");
		EndOfRunTests.ToGame(true, "click DifficultyButton");
		EndOfRunTests.WinBattle();
		EndOfRunTests.PartyFalls();
		int best = MenuManager.m_menuManager.score;
		string boards = "score 1 Battle Results - Easy Leaderboard\nscore " + best + " Battle Results - Hard Leaderboard\n";
		Assert.Equal(boards, EndOfRunTests.Store());

		Player.Type("click PlayAgainButton");
		Player.RunUntil(() => HeadlessPlayer.LoadedLevelName == "LoadingScene01_PC");
		Player.RunUntil(() => HeadlessPlayer.LoadedLevelName == "GameScene01_PC");
		Player.Type("wait 4");
		EndOfRunTests.PartyFalls();
		Assert.True(MenuManager.m_menuManager.score < best);
		Assert.Equal(boards, EndOfRunTests.Store());
		HeadlessPlayer.Logs.Clear();
		Player.Type("click LeaderboardsButton");
		Assert.Contains("Leaderboards overlay displayed!", HeadlessPlayer.Logs);
	}
}
