using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

/// <summary>
/// The end of a run in GameScene01_PC: game over, victory, pause and its panels, and leaving
/// through the wipe and the loading scene.
/// </summary>
public class EndOfRunTests
{
	[DllImport("libc")]
	static extern int setenv(string name, string value, int overwrite);

	/// <summary>
	/// Starts on a new PlayerPrefs file (the current one if keepPrefs), taps the splash and runs
	/// until the main menu is shown. The new file's name also goes to the process environment,
	/// where the Steam stand-in (native code, blind to .NET's copy) looks for its state file.
	/// </summary>
	internal static void ToMenu(bool keepPrefs = false)
	{
		if (!keepPrefs)
		{
			setenv("PLAYERPREFS_FILE", Player.NewPrefsFile(), 1);
		}
		Player.Start(true);
		Player.Type("tap 10 10");
		RunUntil(() => HeadlessPlayer.LoadedLevelName == "MainMenu01_PC");
		Player.Type("wait 1.5");
	}

	/// <summary>
	/// From the main menu (tutorial prompt already seen), Play, and run until the first battle has begun.
	/// </summary>
	internal static void ToGame(bool keepPrefs = false)
	{
		ToMenu(keepPrefs);
		PlayerPrefs.SetInt("FirstPlay", 1);
		Player.Type("click PlayButton");
		RunUntil(() => HeadlessPlayer.LoadedLevelName == "GameScene01_PC");
		Player.Type("wait 4");
	}

	/// <summary>
	/// Runs frames until the condition holds (at most ten minutes of game time).
	/// </summary>
	internal static void RunUntil(System.Func<bool> condition)
	{
		for (int i = 0; i < 36000 && !condition(); i++)
		{
			HeadlessPlayer.Step(1);
		}
		Assert.True(condition());
	}

	/// <summary>
	/// The game's own cheat (Q and T held with a tap in the corner): the Fighter strikes for 100000;
	/// then runs until the next battle has begun or the run has ended.
	/// </summary>
	internal static void WinBattle()
	{
		int encounter = PuzzleManager.m_puzzleManager.encounterNum;
		GameManager.m_gameManager.CharAttack(0, 100000);
		RunUntil(() => GameManager.m_gameManager.gameState == GameManager.GameState.Victory ||
			(PuzzleManager.m_puzzleManager.encounterNum > encounter && GameManager.m_gameManager.gameState == GameManager.GameState.Active
			&& PuzzleManager.m_puzzleManager.puzzleState == PuzzleManager.PuzzleState.NormalMode));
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
		RunUntil(() => HeadlessPlayer.LoadedLevelName == "GameScene01_PC");
	}
}
