using UnityEngine;

/// <summary>
/// The game scene's menus built in code: the pause object and panel (resume, options, bestiary,
/// restart, save and quit), the game-over/victory panel with its stat labels and buttons, the
/// new-rune panel, and the wipe that leads out through the loading scene. Called at the end of
/// GameScene.Build; it hands the MenuManager and the pause sounds to the scene's GameManager.
/// </summary>
public static class GameSceneMenus
{
	/// <summary>
	/// The MenuManager's game-over stat labels, in the slots CalculateGameOverScores fills.
	/// </summary>
	static readonly string[] s_statNames =
	{
		"Battles", "BattlesScore", "Level", "LevelScore", "Time", "TimeScore",
		"DamageTaken", "DamageScore", "Combo", "ComboScore", "TotalScore", "XPGained"
	};

	public static void Build(GameManager game, Camera camera)
	{
		Transform root = global::Build.Object("Menus", null).transform;

		MenuManager menu = global::Build.Add<MenuManager>("MenuManager", root);
		menu.gameObject.AddComponent<AudioSource>();
		menu.m_audioWipe = global::Build.Sound("Wipe", 1f);
		menu.m_Wipe = global::Build.Clip(global::Build.Object("Wipe", root), "Wipe_Outro", 2f);

		// The pause object: a release over it (tag "Pause") pauses; it sits at the screen's top left.
		GameObject pauseTap = global::Build.Object("PauseButton", root);
		pauseTap.tag = "Pause";
		pauseTap.AddComponent<SphereCollider>().radius = 0.4f;
		pauseTap.transform.position = camera.ScreenToWorldPoint(new Vector3(60, Screen.height - 60, camera.nearClipPlane + 1));

		// The pause panel and the options and bestiary it opens.
		menu.m_pausePanelBG = global::Build.Object("PauseBG", root);
		menu.m_pausePanel = global::Build.Object("PausePanel", root);
		menu.m_optionsPanel = global::Build.Object("PauseOptions", root);
		GameObject bestiary = global::Build.Object("PauseBestiary", root);
		Transform pause = menu.m_pausePanel.transform;
		global::Build.Label("PauseTitle", pause, "Paused");
		Button<ResumeGameplayButton>("ResumeButton", pause, "Resume");
		MainMenuOptionsButton options = Button<MainMenuOptionsButton>("OptionsButton", pause, "Options");
		options.m_mainMenu = menu.m_pausePanel;
		options.m_optionsMenu = menu.m_optionsPanel;
		PauseMenuBestiaryButton bestiaryButton = Button<PauseMenuBestiaryButton>("BestiaryButton", pause, "Bestiary");
		bestiaryButton.m_mainMenu = menu.m_pausePanel;
		bestiaryButton.m_bestiaryMenu = bestiary;
		LoadLevelButton restart = Leave("RestartButton", pause, "Restart", 2, true);
		restart.m_clearSaveGame = true;
		LoadLevelButton quit = Leave("SaveQuitButton", pause, "Save & Quit", 1, true);
		quit.m_saveGame = true;
		restart.m_resetButtons = new LoadLevelButton[] { quit };
		quit.m_resetButtons = new LoadLevelButton[] { restart };

		Transform optionsPanel = menu.m_optionsPanel.transform;
		optionsPanel.gameObject.AddComponent<OptionsMenu>();
		global::Build.Label("OptionsTitle", optionsPanel, "Options");
		MenuScenes.VolumeSliders(optionsPanel);
		OptionsBackButton optionsBack = Button<OptionsBackButton>("OptionsBackButton", optionsPanel, "Back");
		optionsBack.m_mainMenu = menu.m_pausePanel;
		optionsBack.m_optionsMenu = menu.m_optionsPanel;

		global::Build.Label("BestiaryTitle", bestiary.transform, "Bestiary");
		PauseBestiaryBackButton bestiaryBack = Button<PauseBestiaryBackButton>("BestiaryBackButton", bestiary.transform, "Back");
		bestiaryBack.m_mainMenu = menu.m_pausePanel;
		bestiaryBack.m_bestiaryMenu = bestiary;

		// The game-over and victory panel: its clips, the stat labels, and the ways out.
		menu.m_gameOverPanel = global::Build.Object("GameOverPanel", root);
		Transform gameOver = menu.m_gameOverPanel.transform;
		global::Build.Clip(menu.m_gameOverPanel, "GameOver_Lose", 1f);
		global::Build.Clip(menu.m_gameOverPanel, "GameOver_Victory", 1f);
		menu.m_gameOverStats = new UILabel[s_statNames.Length];
		for (int i = 0; i < s_statNames.Length; i++)
		{
			menu.m_gameOverStats[i] = global::Build.Label(s_statNames[i], gameOver, "");
		}
		Leave("PlayAgainButton", gameOver, "Play Again", 2, false);
		Leave("GameOverMainMenuButton", gameOver, "Main Menu", 1, false);
		GameOverLeaderboardsButton board = Button<GameOverLeaderboardsButton>("LeaderboardsButton", gameOver, "Leaderboards");
		board.m_buttonText = board.transform.GetChild(0).GetComponent<UILabel>();

		// The panel that shows runes met for the first time; its button goes back to the battle.
		menu.m_newTokenPanel = global::Build.Object("NewTokenPanel", root);
		global::Build.Label("NewTokenTitle", menu.m_newTokenPanel.transform, "New Runes");
		menu.m_newTokenScrollPanel = global::Build.Object("NewTokenScroll", menu.m_newTokenPanel.transform);
		menu.m_newTokenScrollPanel.AddComponent<UIDraggablePanel>();
		menu.m_newTokenScrollPanel.AddComponent<UIGrid>();
		Button<ResumeGameplayButton>("NewTokenContinueButton", menu.m_newTokenPanel.transform, "Continue");
		menu.m_bestiaryRunePrefab = MenuScenes.Entry("BestiaryRune", "Rune Icon");

		foreach (GameObject panel in new GameObject[] { menu.m_pausePanelBG, menu.m_pausePanel, menu.m_optionsPanel, bestiary, menu.m_gameOverPanel, menu.m_newTokenPanel })
		{
			panel.SetActive(false);
		}

		game.m_menuManager = menu;
		game.m_audioPause = global::Build.Sound("Pause", 0.5f);
		game.m_audioNewToken = global::Build.Sound("NewToken", 0.5f);
	}

	/// <summary>
	/// An NGUI image button holding component T, with its sprite and a label named NAME + "Label".
	/// </summary>
	static T Button<T>(string name, Transform parent, string text) where T : Component
	{
		GameObject go = global::Build.Object(name, parent);
		go.AddComponent<UIImageButton>().target = go.AddComponent<UISprite>();
		global::Build.Label(name + "Label", go.transform, text);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// A LoadLevelButton to that level (MenuManager's codes: 1 main menu, 2 game scene) that saves
	/// the stats first.
	/// </summary>
	static LoadLevelButton Leave(string name, Transform parent, string text, int level, bool confirm)
	{
		LoadLevelButton button = Button<LoadLevelButton>(name, parent, text);
		button.m_label = button.transform.GetChild(0).GetComponent<UILabel>();
		button.m_levelToLoad = level;
		button.m_requireConfirm = confirm;
		button.m_saveGameStats = true;
		button.m_resetButtons = new LoadLevelButton[0];
		return button;
	}
}
