using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The end of a run in GameScene01_PC: game over, victory, pause and its panels, and leaving
/// through the wipe and the loading scene.
/// </summary>
public class EndOfRunTests
{
	/// <summary>
	/// From a new start, Play in the main menu (after the given commands there), and run until the
	/// first battle has begun.
	/// </summary>
	internal static void ToGame(bool keepPrefs = false, params string[] inMenu)
	{
		Player.ToGame(keepPrefs, inMenu.Length > 0 ? inMenu.Concat(new[] { "click PlayButton" }).ToArray() : inMenu);
		Player.Type("wait 4");
	}

	/// <summary>
	/// The game's own cheat (Q and T held with a tap in the corner): the Fighter strikes for 100000;
	/// then runs, past the new-rune panel, until the next battle has begun or the run is won.
	/// </summary>
	internal static void WinBattle()
	{
		int encounter = PuzzleManager.m_puzzleManager.encounterNum;
		GameManager.m_gameManager.CharAttack(0, 100000);
		Player.RunUntil(() =>
		{
			if (GameManager.m_gameManager.gameState == GameManager.GameState.NewToken)
			{
				Player.Type("click NewTokenContinueButton");
			}
			return GameManager.m_gameManager.gameState == GameManager.GameState.Victory ||
				(PuzzleManager.m_puzzleManager.encounterNum > encounter && PuzzleManager.m_puzzleManager.puzzleState == PuzzleManager.PuzzleState.NormalMode);
		});
	}

	/// <summary>
	/// The enemy's blows, as its attacks deal them, until the whole party has fallen; then the
	/// frames the store takes to answer.
	/// </summary>
	internal static void PartyFalls()
	{
		PartyManager party = PartyManager.m_partyManager;
		for (int blow = 0; blow < 100 && party.livingPartyList.Count > 0; blow++)
		{
			party.DamageChar(1000, System.Array.IndexOf(party.partyList, party.livingPartyList[0]));
		}
		Player.Type("frames 2");
		Assert.Equal(GameManager.GameState.GameOver, GameManager.m_gameManager.gameState);
	}

	/// <summary>
	/// What the Steam stand-in keeps for this start's account.
	/// </summary>
	internal static string Store()
	{
		return File.ReadAllText(System.Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") + ".steam");
	}

	[Fact]
	public void WhenThePartyFallsTheGameOverPanelShowsTheRunAddsTheXpAndLeadsToTheMainMenu()
	{
		ToGame();
		WinBattle();
		PartyFalls();
		Assert.True(MenuManager.m_menuManager.m_gameOverPanel.animation.IsPlaying("GameOver_Lose"));
		string labels = Player.Type("labels");
		Assert.Contains("Battles: 1\nBattlesScore: 01000\nLevel: 1\n", labels);
		Assert.Contains("XPGained: + 1\n", labels);
		Assert.Contains("score " + MenuManager.m_menuManager.score + " Battle Results Leaderboard", Store());
		Assert.Equal(0, PlayerPrefs.GetInt("MenuChar"));
		Assert.Equal(EncounterManager.m_encounterManager.currentBG.m_BGNum, PlayerPrefs.GetInt("LastBG"));

		Player.Type("click GameOverMainMenuButton");
		Player.RunUntil(() => HeadlessPlayer.LoadedLevelName == "MainMenu01_PC");
		Assert.Equal(1, SettingsLoader.m_settingsLoader.progress[0]);
		Player.Start(true);
		Assert.Equal(1, SettingsLoader.m_settingsLoader.progress[0]);
		Assert.Equal(1, GameStats.GetEnemyDefeatedParty(GameStats.EnemyStats.NightEyes));
	}

	[Fact]
	public void AfterAWonBattleTheWolfPoisonsTheIdlePartyUntilTheGameOverPanelComes()
	{
		ToGame();
		WinBattle();
		bool poisoned = false;
		Player.RunUntil(() =>
		{
			poisoned |= PartyManager.m_partyManager.partyList.Any(hero => hero.currentStatus == Actor.StatusEffect.Poison);
			return GameManager.m_gameManager.gameState == GameManager.GameState.GameOver;
		});
		Assert.True(poisoned);
		Assert.True(MenuManager.m_menuManager.m_gameOverPanel.animation.IsPlaying("GameOver_Lose"));
		Assert.Equal(0, HeadlessPlayer.ErrorCount);
	}

	[Fact]
	public void AfterThePlansLastBattleTheVictoryPanelShowsTheRunUnlocksASoundtrackAndReportsTheAchievements()
	{
		ToGame();
		WinBattle();
		WinBattle();
		WinBattle();
		Assert.True(MenuManager.m_menuManager.m_gameOverPanel.animation.IsPlaying("GameOver_Victory"));
		string labels = Player.Type("labels");
		Assert.Contains("Battles: 3\n", labels);
		Assert.Contains("XPGained: + 3\n", labels);
		Assert.Equal(new bool[] { true, false, false, false }, ArrayPrefs2.GetBoolArray("UnlockedST"));
		Player.Type("frames 2");
		Assert.Equal("achievement dh_achievement_finalboss\nachievement dh_achievement_speedboots\nachievement dh_achievement_phoenixfeather\n" +
			"achievement dh_achievement_ironman\nachievement dh_achievement_minmax\nscore " + MenuManager.m_menuManager.score + " Battle Results Leaderboard\n", Store());
	}

	[Fact]
	public void EscapeOrThePauseObjectPausesAndThePanelsOfThePauseMenuOpenAndClose()
	{
		ToGame();
		Player.Type("key Escape");
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(0.125f, AudioManager.m_audioManager.m_BattleMusic.volume);
		Player.Type("click OptionsButton");
		Assert.StartsWith("OptionsTitle: Options", Player.Type("labels"));
		Player.Type("click OptionsBackButton", "click BestiaryButton");
		Assert.StartsWith("BestiaryTitle: Bestiary", Player.Type("labels"));
		Player.Type("key Escape");
		Assert.StartsWith("PauseTitle: Paused", Player.Type("labels"));
		Assert.Equal(0f, Time.timeScale);
		Player.Type("click ResumeButton");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0.5f, AudioManager.m_audioManager.m_BattleMusic.volume);
		Assert.Empty(HeadlessPlayer.Find("PausePanel"));

		Player.Type("tap 60 1020");
		Assert.Single(HeadlessPlayer.Find("PausePanel"));
		Player.Type("key Escape");
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void RestartAfterItsConfirmWipesToTheLoadingSceneAndANewRun()
	{
		ToGame();
		Player.Type("key Escape", "click RestartButton");
		Assert.Contains("RestartButtonLabel: Confirm", Player.Type("labels"));
		Player.Type("click RestartButton", "frames 60");
		Assert.True(MenuManager.m_menuManager.m_Wipe.IsPlaying("Wipe_Outro"));
		Player.Type("frames 61");
		Assert.Equal("LoadingScene01_PC", HeadlessPlayer.LoadedLevelName);
		Player.RunUntil(() => HeadlessPlayer.LoadedLevelName == "GameScene01_PC");
	}
}
