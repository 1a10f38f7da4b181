using UnityEngine;
using Xunit;

/// <summary>
/// The menu scenes through the start and the typed commands: boot, main menu, options, bestiary,
/// store, and the first play through the tutorial prompt and the intro video.
/// </summary>
public class MenuTests
{
	/// <summary>
	/// Starts (on a new PlayerPrefs file unless keepPrefs), taps the splash and runs until the main menu has loaded.
	/// </summary>
	static void ToMenu(bool keepPrefs = false)
	{
		Player.Start(keepPrefs);
		Player.Type("tap 10 10");
		for (int i = 0; i < 600 && HeadlessPlayer.LoadedLevelName != "MainMenu01_PC"; i++)
		{
			HeadlessPlayer.Step(1);
		}
		Assert.Equal("MainMenu01_PC", HeadlessPlayer.LoadedLevelName);
	}

	[Fact]
	public void BootWaitsForATapThenShowsAHelpTextAndReachesTheMenuKeepingPrefsAndProgress()
	{
		Player.Start();
		Player.Type("wait 2");
		Assert.Equal("SplashScreen_PC", HeadlessPlayer.LoadedLevelName);
		Player.Type("tap 10 10", "wait 1.1");
		Assert.Equal("LoadingScene01_PC", HeadlessPlayer.LoadedLevelName);
		Assert.Matches("^HelpText: .+", Player.Type("labels"));
		Player.Type("wait 2");
		Assert.Equal("MainMenu01_PC", HeadlessPlayer.LoadedLevelName);
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicVolume"));
		Assert.Equal(new int[13], SettingsLoader.m_settingsLoader.progress);

		SettingsLoader.m_settingsLoader.progress[0] = 7;
		new DHSave.ProgressState().saveState();
		Player.Start(true);
		Assert.Equal(7, SettingsLoader.m_settingsLoader.progress[0]);
	}

	[Fact]
	public void MenuIntroShowsTheButtonsWithTheSavedBackgroundCharacterAndSoundtrack()
	{
		Player.Start();
		PlayerPrefs.SetInt("LastBG", 3);
		PlayerPrefs.SetInt("MenuChar", 2);
		PlayerPrefs.SetInt("ActiveST", 4);
		ToMenu(true);
		Assert.StartsWith("no active object", Player.Type("find PlayButton"));
		Player.Type("wait 1.5");
		Assert.Contains("Label: Play\n", Player.Type("labels"));
		Assert.Single(HeadlessPlayer.Find("Standalone/BG_Cave_Mouth_PC(Clone)"));
		Assert.Single(HeadlessPlayer.Find("MenuMage(Clone)"));
		Assert.Contains("clip = \"EP_Battle March\"", Player.Type("show MenuMusic"));

		GameSerializer.Instance.SerializeDataToFile(DHSave.GameState.SaveFileName);
		ToMenu(true);
		Assert.Contains("Label: Resume\n", Player.Type("wait 1.5", "labels"));
	}

	[Fact]
	public void DifficultyCyclesNormalHardEasyAndTheNextStartShowsTheSavedOne()
	{
		ToMenu();
		Player.Type("wait 1.5", "click DifficultyButton");
		Assert.Contains("Label: Hard\n", Player.Type("labels"));
		Assert.Contains("Label: Easy\n", Player.Type("click DifficultyButton", "labels"));
		Assert.Contains("Label: Normal\n", Player.Type("click DifficultyButton", "labels"));
		Player.Type("click DifficultyButton", "click DifficultyButton");
		Assert.Equal(2, PlayerPrefs.GetInt("Difficulty"));

		ToMenu(true);
		Assert.Contains("Label: Easy\n", Player.Type("wait 1.5", "labels"));
		Assert.Equal(SettingsLoader.Difficulty.Easy, SettingsLoader.m_settingsLoader.m_difficulty);
	}

	[Fact]
	public void EndlessSetsEndlessModeAndLeavesThroughTheLoadingScene()
	{
		ToMenu();
		Player.Type("wait 1.5", "click EndlessButton");
		Assert.Equal(SettingsLoader.Difficulty.Endless, SettingsLoader.m_settingsLoader.m_difficulty);
		Player.Type("wait 1.4");
		Assert.Equal("LoadingScene01_PC", HeadlessPlayer.LoadedLevelName);
		Player.Type("wait 2");
		Assert.Equal("TutorialPrompt_PC", HeadlessPlayer.LoadedLevelName);
	}

	[Fact]
	public void QuitButtonAndEscapeOnTheMainMenuEndTheProgram()
	{
		ToMenu();
		Player.Type("wait 1.5", "click MainMenuQuitButton");
		Assert.True(HeadlessPlayer.HasQuit);
		ToMenu(true);
		Player.Type("wait 1.5", "key Escape");
		Assert.True(HeadlessPlayer.HasQuit);
	}
}
