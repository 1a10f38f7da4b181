/*
 * Drives the game headlessly with Player's typed commands and checks the loaded scene name,
 * PlayerPrefs, SettingsLoader state and the `labels` and `show` answers. Most tests call
 * Player.ToMenu and type "wait 1.5" before clicking, because the menu buttons are not active right
 * after the menu loads. A later ToMenu(true) or Start(true) reuses the same PlayerPrefs file, so
 * the second start checks what the first one saved. Scene changes are awaited through RunUntil,
 * and LoadingTarget reads which level the loading scene was sent to.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The menu scenes through the start and the typed commands: boot, main menu, options, bestiary,
/// store, and the first play through the tutorial prompt and the intro video.
/// </summary>
public class MenuTests
{
	/// <summary>
	/// Runs until that scene has loaded.
	/// </summary>
	static void RunUntil(string scene)
	{
		// Player.RunUntil steps a bounded number of frames and then asserts, so a scene that never
		// loads fails the test instead of hanging it.
		Player.RunUntil(() => HeadlessPlayer.LoadedLevelName == scene);
	}

	/// <summary>
	/// Runs until the loading scene has loaded and returns the level it is handed (before it starts and takes it).
	/// </summary>
	static string LoadingTarget()
	{
		RunUntil("LoadingScene01_PC");
		// Tests compare this with the scene they expect next: TutorialPrompt_PC on a first play,
		// and GameScene01_PC once FirstPlay or IntroPlayed is set.
		return SettingsLoader.m_settingsLoader.m_levelToLoad;
	}

	[Fact]
	public void BootWaitsForATapThenShowsAHelpTextAndReachesTheMenuKeepingPrefsAndProgress()
	{
		Player.Start();
		// With no input, the splash is still loaded after two seconds.
		Player.Type("wait 2");
		Assert.Equal("SplashScreen_PC", HeadlessPlayer.LoadedLevelName);
		Player.Type("tap 10 10", "wait 1.1");
		Assert.Equal("LoadingScene01_PC", HeadlessPlayer.LoadedLevelName);
		// The regex requires a HelpText label with non-empty text on the loading scene.
		Assert.Matches("^HelpText: .+", Player.Type("labels"));
		Player.Type("wait 2");
		Assert.Equal("MainMenu01_PC", HeadlessPlayer.LoadedLevelName);
		// A fresh prefs file gives a music volume of 0.5 and thirteen zero progress entries.
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicVolume"));
		Assert.Equal(new int[13], SettingsLoader.m_settingsLoader.progress);

		// The value is written through ProgressState.saveState, so the restart on the same file
		// must read 7 back.
		SettingsLoader.m_settingsLoader.progress[0] = 7;
		new DHSave.ProgressState().saveState();
		Player.Start(true);
		Assert.Equal(7, SettingsLoader.m_settingsLoader.progress[0]);
	}

	[Fact]
	public void MenuIntroShowsTheButtonsWithTheSavedBackgroundCharacterAndSoundtrack()
	{
		Player.Start();
		// These are set before the restart that reads them; the assertions below pair background 3
		// with BG_Cave_Mouth_PC, character 2 with MenuMage and soundtrack 4 with the EP_Battle
		// March clip.
		PlayerPrefs.SetInt("LastBG", 3);
		PlayerPrefs.SetInt("MenuChar", 2);
		PlayerPrefs.SetInt("ActiveST", 4);
		Player.ToMenu(true);
		// Before the 1.5 s wait, PlayButton has no active object.
		Assert.StartsWith("no active object", Player.Type("find PlayButton"));
		Player.Type("wait 1.5");
		Assert.Contains("Label: Play\n", Player.Type("labels"));
		Assert.Single(HeadlessPlayer.Find("Standalone/BG_Cave_Mouth_PC(Clone)"));
		Assert.Single(HeadlessPlayer.Find("MenuMage(Clone)"));
		Assert.Contains("clip = \"EP_Battle March\"", Player.Type("show MenuMusic"));

		// Once a game save file exists, the next menu shows Resume.
		GameSerializer.Instance.SerializeDataToFile(DHSave.GameState.SaveFileName);
		Player.ToMenu(true);
		Assert.Contains("Label: Resume\n", Player.Type("wait 1.5", "labels"));
	}

	[Fact]
	public void DifficultyCyclesNormalHardEasyAndTheNextStartShowsTheSavedOne()
	{
		Player.ToMenu();
		// From Normal, clicks cycle Hard, Easy, Normal; the two extra clicks land on Easy, which
		// is saved as Difficulty 2.
		Player.Type("wait 1.5", "click DifficultyButton");
		Assert.Contains("Label: Hard\n", Player.Type("labels"));
		Assert.Contains("Label: Easy\n", Player.Type("click DifficultyButton", "labels"));
		Assert.Contains("Label: Normal\n", Player.Type("click DifficultyButton", "labels"));
		Player.Type("click DifficultyButton", "click DifficultyButton");
		Assert.Equal(2, PlayerPrefs.GetInt("Difficulty"));

		Player.ToMenu(true);
		Assert.Contains("Label: Easy\n", Player.Type("wait 1.5", "labels"));
		Assert.Equal(SettingsLoader.Difficulty.Easy, SettingsLoader.m_settingsLoader.m_difficulty);
	}

	[Fact]
	public void EndlessSetsEndlessModeAndLeavesThroughTheLoadingScene()
	{
		Player.ToMenu();
		Player.Type("wait 1.5", "click EndlessButton");
		Assert.Equal(SettingsLoader.Difficulty.Endless, SettingsLoader.m_settingsLoader.m_difficulty);
		// After Endless, 1.4 s reaches the loading scene. On fresh prefs with no FirstPlay, the
		// next stop is the tutorial prompt.
		Player.Type("wait 1.4");
		Assert.Equal("LoadingScene01_PC", HeadlessPlayer.LoadedLevelName);
		Player.Type("wait 2");
		Assert.Equal("TutorialPrompt_PC", HeadlessPlayer.LoadedLevelName);
	}

	[Fact]
	public void QuitButtonAndEscapeOnTheMainMenuEndTheProgram()
	{
		Player.ToMenu();
		Player.Type("wait 1.5", "click MainMenuQuitButton");
		Assert.True(HeadlessPlayer.HasQuit);
		Player.ToMenu(true);
		Player.Type("wait 1.5", "key Escape");
		Assert.True(HeadlessPlayer.HasQuit);
	}

	[Fact]
	public void CreditsAndOptionsComeBackByTheirButtonsAndEscape()
	{
		Player.ToMenu();
		Player.Type("wait 1.5", "click MainMenuOptionsButton", "click OptionsCreditsButton");
		Assert.Equal("CreditsText: Credits\nLabel: Back\n", Player.Type("labels"));
		Player.Type("click CreditsBackButton");
		Assert.Single(HeadlessPlayer.Find("OptionsBackButton"));
		// Escape on credits returns to options, and Escape on options returns to the menu. Only
		// Escape on the main menu quits, which the last two asserts check.
		Player.Type("click OptionsCreditsButton", "key Escape");
		Assert.Single(HeadlessPlayer.Find("OptionsBackButton"));
		Player.Type("click OptionsBackButton");
		Assert.Single(HeadlessPlayer.Find("PlayButton"));
		Player.Type("click MainMenuOptionsButton", "key Escape");
		Assert.Single(HeadlessPlayer.Find("PlayButton"));
		Assert.False(HeadlessPlayer.HasQuit);
		Player.Type("key Escape");
		Assert.True(HeadlessPlayer.HasQuit);
	}

	[Fact]
	public void VolumeSlidersSetListenerMusicAndEffectsAndAreSavedWhenTheOptionsClose()
	{
		Player.ToMenu();
		// Each slider applies at once: to the AudioListener, to MenuMusic and to MainMenu's
		// volume. The prefs keep 0.5 until OptionsBackButton closes the options.
		Player.Type("wait 1.5", "click MainMenuOptionsButton", "slide MasterVolume 0.4", "slide MusicVolume 0.3", "slide SFXVolume 0.2");
		Assert.Equal(0.4f, AudioListener.volume);
		Assert.Contains("volume = 0.3\n", Player.Type("show MenuMusic"));
		Assert.Contains("volume = 0.2\n", Player.Type("show MainMenu"));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicVolume"));
		Player.Type("click OptionsBackButton");
		Assert.Equal(new[] { 0.4f, 0.3f, 0.2f }, new[] { PlayerPrefs.GetFloat("Volume"), PlayerPrefs.GetFloat("MusicVolume"), PlayerPrefs.GetFloat("SFXVolume") });

		Player.ToMenu(true);
		Assert.Equal(0.3f, SettingsLoader.m_settingsLoader.m_musicVolume);
		Assert.Equal(0.2f, SettingsLoader.m_settingsLoader.m_SFXVolume);
		// After the restart, MusicVolume and SFXVolume come back as 0.3 and 0.2, while the Volume
		// pref reads 1.
		Assert.Equal(1f, PlayerPrefs.GetFloat("Volume"));
		// One frame is run before MenuMusic is expected to carry the loaded 0.3.
		Assert.Contains("volume = 0.3\n", Player.Type("frames 1", "show MenuMusic"));
	}

	[Fact]
	public void ColorBlindButtonTogglesItsLabelAndSavesColorBlind()
	{
		Player.ToMenu();
		Player.Type("wait 1.5", "click MainMenuOptionsButton");
		Assert.Contains("Label: ColorBlind: Off\n", Player.Type("labels"));
		Assert.Contains("Label: ColorBlind: On\n", Player.Type("click OptionsColorBlindButton", "labels"));
		// The ColorBlind pref is 1 when the label reads On and 0 when it reads Off.
		Assert.Equal(1, PlayerPrefs.GetInt("ColorBlind"));
		Assert.Contains("Label: ColorBlind: Off\n", Player.Type("click OptionsColorBlindButton", "labels"));
		Assert.Equal(0, PlayerPrefs.GetInt("ColorBlind"));
	}

	[Fact]
	public void FullscreenButtonTogglesSavesSetsTheScreenAndReloadsTheMenu()
	{
		Player.ToMenu();
		Player.Type("wait 1.5", "click MainMenuOptionsButton");
		Assert.Contains("Label: Fullscreen: On\n", Player.Type("labels"));
		// On fresh prefs the label reads On. The click saves Fullscreen as 1, leaves
		// Screen.fullScreen false and reloads the main menu, after which the label reads Off.
		Player.Type("click OptionsFullscreenButton");
		Assert.Equal(1, PlayerPrefs.GetInt("Fullscreen"));
		Assert.False(Screen.fullScreen);
		RunUntil("MainMenu01_PC");
		Assert.Contains("Label: Fullscreen: Off\n", Player.Type("wait 1.5", "click MainMenuOptionsButton", "labels"));
	}

	[Fact]
	public void OnlyAnUnlockedSoundtrackBecomesTheMenuMusicAndIsSaved()
	{
		Player.ToMenu();
		// On fresh prefs this click leaves ActiveST at 0 and the music unchanged. With the first
		// UnlockedST entry true, the same click sets ActiveST to 1 and changes the clip.
		Player.Type("wait 1.5", "click MainMenuOptionsButton", "click SoundtrackButton2");
		Assert.Equal(0, PlayerPrefs.GetInt("ActiveST"));
		Assert.Contains("clip = \"SE_Scarlet In Pitch Black\"", Player.Type("show MenuMusic"));

		ArrayPrefs2.SetBoolArray("UnlockedST", new[] { true, false, false, false });
		Player.ToMenu(true);
		Player.Type("wait 1.5", "click MainMenuOptionsButton", "click SoundtrackButton2");
		Assert.Equal(1, PlayerPrefs.GetInt("ActiveST"));
		Assert.Contains("clip = \"PP_Battle1_interlude\"", Player.Type("show MenuMusic"));
	}

	[Fact]
	public void BestiaryListsTheEnemiesTheRunsBeatWithTheirHexesSwitchesTabsAndComesBack()
	{
		// Two won battles on one prefs file fill the bestiary entries the restarted menu lists.
		EndOfRunTests.ToGame();
		EndOfRunTests.WinBattle();
		EndOfRunTests.WinBattle();
		Player.ToMenu(true);
		Player.Type("wait 1.5", "click MainMenuBestiaryButton");
		string enemies = Player.Type("labels");
		Assert.Contains("Label: Skweek\nDescription Label: SKWEEK_DESC\n", enemies);
		Assert.Contains("Label: Night Eyes\nDescription Label: NIGHTEYES_DESC\nLabel: POISON\n", enemies);
		// Splitting on the marker gives one more piece than it has occurrences, so this counts
		// exactly two Locked entries.
		Assert.Equal(2, enemies.Split("Label: Locked\n").Length - 1);
		Assert.Contains("Label: Nether Breath\n", Player.Type("click BestiaryModeButton3", "labels"));
		// On tab 2 no entry shows a Description Label.
		Assert.DoesNotContain("Description Label", Player.Type("click BestiaryModeButton2", "labels"));
		Player.Type("click BestiaryBackButton");
		Assert.Single(HeadlessPlayer.Find("PlayButton"));
		Player.Type("click MainMenuBestiaryButton", "key Escape");
		Assert.Single(HeadlessPlayer.Find("PlayButton"));
	}

	[Fact]
	public void StoreBuysWhatTheXPAffordsAndSavesItAsTheStoreCloses()
	{
		Player.Start();
		// With 25 XP, buying upgrade 1 leaves 15 XP, as the XPGUI label shows. Upgrade 3 still
		// reads 50 XP, which 15 XP cannot buy.
		SettingsLoader.m_settingsLoader.progress[0] = 25;
		new DHSave.ProgressState().saveState();
		Player.ToMenu(true);
		Player.Type("wait 1.5", "click MainMenuStoreButton", "click StoreUpgradeButton1", "click StoreUpgradeButton3");
		string store = Player.Type("labels");
		Assert.Contains("XPGUI: 15\nLabel: Owned\nLabel: 20 XP\nLabel: 50 XP\n", store);
		Assert.Contains("Label: Buy\nLabel: Restore\n", store);
		// Escape closes the store; the restart below then finds the purchase still owned and 15 XP
		// left.
		Player.Type("key Escape");
		Assert.Single(HeadlessPlayer.Find("PlayButton"));

		Player.ToMenu(true);
		Assert.Contains("XPGUI: 15\nLabel: Owned\n", Player.Type("wait 1.5", "click MainMenuStoreButton", "labels"));
		// Back returns to the menu, so the Escape that follows quits the program.
		Player.Type("click StoreBackButton", "key Escape");
		Assert.True(HeadlessPlayer.HasQuit);
	}

	[Fact]
	public void FirstPlayGoesThroughTheTutorialPromptToTheIntroVideo()
	{
		Player.ToMenu();
		// A first play sends the loading scene to the tutorial prompt and sets FirstPlay to 1.
		Player.Type("wait 1.5", "click PlayButton");
		Assert.Equal("TutorialPrompt_PC", LoadingTarget());
		Assert.Equal(1, PlayerPrefs.GetInt("FirstPlay"));
		RunUntil("TutorialPrompt_PC");
		// With IntroPlayed unset, Play on the prompt leads to the intro video, which sets
		// IntroPlayed once it loads.
		Player.Type("click TutorialPromptPlayButton");
		Assert.Equal("IntroVideo_PC", LoadingTarget());
		RunUntil("IntroVideo_PC");
		Assert.Equal(1, PlayerPrefs.GetInt("IntroPlayed"));
	}

	[Fact]
	public void TutorialPromptLeadsToTheGameOnceTheIntroIsSeenAndToTheTutorial()
	{
		Player.Start();
		PlayerPrefs.SetInt("IntroPlayed", 1);
		Player.Type("load TutorialPrompt_PC", "click TutorialPromptPlayButton");
		Assert.Equal("GameScene01_PC", LoadingTarget());
		Player.Type("load TutorialPrompt_PC", "click TutorialPromptTutorialButton");
		Assert.Equal("TutorialScene01_PC", LoadingTarget());
	}

	[Fact]
	public void IntroVideoGoesOnToTheGameWhenItEndsOrOnAClick()
	{
		Player.Start();
		// The video is still loaded after 4.5 s. LoadingTarget then runs until it ends and the
		// loading scene is sent to the game; a tap skips it the same way.
		Player.Type("load IntroVideo_PC", "wait 4.5");
		Assert.Equal("IntroVideo_PC", HeadlessPlayer.LoadedLevelName);
		Assert.Equal("GameScene01_PC", LoadingTarget());
		Player.Type("load IntroVideo_PC", "tap 5 5");
		Assert.Equal("GameScene01_PC", LoadingTarget());
	}

	[Fact]
	public void PlayAfterTheFirstGoesStraightToTheGameScene()
	{
		Player.Start();
		// With FirstPlay already 1, Play skips the tutorial prompt.
		PlayerPrefs.SetInt("FirstPlay", 1);
		Player.ToMenu(true);
		Player.Type("wait 1.5", "click PlayButton");
		Assert.Equal("GameScene01_PC", LoadingTarget());
	}
}
