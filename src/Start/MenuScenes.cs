using UnityEngine;

/// <summary>
/// The menu scenes built in code: the splash, the loading scene, the main menu, the tutorial prompt
/// and the intro video.
/// </summary>
public static class MenuScenes
{
	static readonly string[] s_backgrounds = { "Planes", "Mountains", "Forest_Dark", "Cave_Mouth", "Cave_Jagged", "Lava_Tubes", "Dungeon", "Crystal", "Yggdra", "Chaos" };

	static readonly string[] s_soundtrackClips =
	{
		"SE_Scarlet In Pitch Black", "SE_Varmint Hunters Var1", "SE_Varmint Hunters Var2", "SE_Varmint Hunters Var3", "SE_Varmint Hunters LVL UP",
		"SE_Troublesome Foe", "SE_Beast Bruisers Var1", "SE_Beast Bruisers Var2", "SE_Beast Bruisers Var3", "SE_Beast Bruisers LVL UP",
		"SE_Demon Slayers Var1", "SE_Demon Slayers Var2", "SE_Demon Slayers Var3", "SE_Demon Slayers LVL UP", "SE_Progress",
		"SE_Defying The Dark One_Intro", "SE_Defying The Dark One_Loop", "SE_Collapse", "SE_Overcome",
		"PP_Battle1_interlude", "PP_Battle1_main", "PP_Boss", "PP_Battle2", "PP_Battle2_interlude", "PP_Battle3", "PP_Battle3_interlude",
		"PP_Boss_Win", "PP_Game_Over", "PP_Final_Boss_Win",
		"CN_YOUNG HORIZON LOOP", "CN_YOUNG HORIZON INTERLUDE", "CN_On Wings of Aggression LOOP", "CN_Fortune Favours the Brave LOOP",
		"CN_Fortune Favours the Brave INTERLUDE", "CN_SuperNOVA LOOP", "CN_SuperNOVA Interlude LOOP", "CN_Boss_Win", "CN_Game_Over", "CN_Final_Boss_Win",
		"BK_It's Chip to be Square_loop", "BK_Plodding(loop)", "BK_Plodding_Interlude", "BK_Skull Caver", "BK_Jumpkick Competition(loop)",
		"BK_Jumpkick Competition_Interlude", "BK_Acro Circus Loop", "BK_Acro Circus Loop_Interlude", "BK_Boss_Win", "BK_Game_Over", "BK_Final_Boss_Win",
		"EP_Battle March", "EP_Under a Gray Sky", "EP_Under a Gray Sky Interlude", "EP_Face of the Enemy", "EP_Skirmish", "EP_Skirmish Interlude",
		"EP_Clash of Iron", "EP_Clash of Iron Interlude", "EP_Boss_Win", "EP_Game_Over", "EP_Final_Boss_Win"
	};

	/// <summary>
	/// The splash: the settings loader and DalreDor that later scenes use, the input manager, the
	/// two wizards and logos, and an intro clip that summons the logos; a tap fades them out.
	/// </summary>
	public static void BuildSplash()
	{
		// Unity's serializer would hold an (empty) soundtrack here until the main menu picks one.
		Build.Add<SettingsLoader>("SettingsLoader", null).m_currentSoundtrack = new AudioManager.Soundtrack();
		Build.Add<DalreDor>("DalreDor", null);
		Build.Add<InputManager>("InputManager", null);
		SplashScreen splash = Build.Add<SplashScreen>("SplashScreen", null);
		splash.gameObject.AddComponent<AudioSource>();
		splash.m_isStandalone = true;
		splash.m_audioSummon = Build.Sound("Summon", 1f);
		splash.m_poofParticle = Build.Prefab<ParticleSystem>("Poof").gameObject;
		splash.m_torvovikLogo = Build.Add<UISprite>("TorvovikLogo", null).gameObject;
		splash.m_alleRixLogo = Build.Add<UISprite>("AlleRixLogo", null).gameObject;
		splash.m_transition = Build.Object("Transition", null);
		splash.m_torvovikLogo.SetActive(false);
		splash.m_alleRixLogo.SetActive(false);
		splash.m_transition.SetActive(false);
		splash.m_wizard01 = Wizard("Wizard01");
		splash.m_wizard02 = Wizard("Wizard02");
		Build.Clip(splash.gameObject, "SplashIntro", 3f, Build.Event(0.5f, "SummonAnim"), Build.Event(1f, "ShowLogo", 0),
			Build.Event(2f, "HexAnim"), Build.Event(2.5f, "ShowLogo", 1)).playAutomatically = true;
	}

	/// <summary>
	/// A splash wizard: its idle, attack and hex clips.
	/// </summary>
	static Animation Wizard(string name)
	{
		GameObject wizard = Build.Object(name, null);
		Build.Clip(wizard, "idle", 1f);
		Build.Clip(wizard, "attack", 1f);
		return Build.Clip(wizard, "hex", 1f);
	}

	/// <summary>
	/// The loading scene: its loader, the looping loading icon and the help text label.
	/// </summary>
	public static void BuildLoading()
	{
		SceneLoader loader = Build.Add<SceneLoader>("SceneLoader", null);
		loader.m_isStandalone = true;
		loader.m_text = Build.Label("HelpText", null, "");
		loader.m_loadingIcon = Build.Clip(Build.Object("LoadingIcon", null), "SceneLoading", 1f);
		loader.m_loadingIcon.wrapMode = WrapMode.Loop;
	}

	/// <summary>
	/// The main menu: MainMenu with its intro, leave and tutorial-leave clips, the menu music, the
	/// menu characters, and the main panel whose buttons the intro shows one by one.
	/// </summary>
	public static void BuildMainMenu()
	{
		MainMenu menu = Build.Add<MainMenu>("MainMenu", null);
		menu.gameObject.AddComponent<AudioSource>();
		menu.m_audioTransition = Build.Sound("Transition", 1f);
		menu.m_settingsLoaderOBJ = Build.Prefab<SettingsLoader>("SettingsLoader").gameObject;
		menu.m_menuMusic = Build.Add<AudioSource>("MenuMusic", null);
		menu.m_menuMusic.gameObject.tag = "music";
		menu.m_menuMusic.loop = true;
		menu.m_menuCharSpawn = Build.Object("MenuCharSpawn", null).transform;
		menu.m_menuChars = new GameObject[]
		{
			HeadlessPlayer.CreatePrefab("MenuFighter"), HeadlessPlayer.CreatePrefab("MenuHealer"),
			HeadlessPlayer.CreatePrefab("MenuMage"), HeadlessPlayer.CreatePrefab("MenuArcher")
		};

		Transform panel = Build.Object("MainPanel", null).transform;
		GameObject background = Build.Add<UISprite>("BackgroundPanel", null).gameObject;
		GameObject options = Build.Add<OptionsMenu>("OptionsPanel", null).gameObject;
		GameObject credits = Build.Object("CreditsPanel", null);
		GameObject bestiary = Build.Object("BestiaryPanel", null);
		GameObject store = Build.Object("StorePanel", null);
		UILabel label;
		PlayButton play = Button<PlayButton>("PlayButton", panel, "Play", out label);
		play.m_buttonText = label;
		play.m_mainMenuObject = menu.gameObject;
		Button<DifficultyButton>("DifficultyButton", panel, "Normal", out label).m_buttonText = label;
		EndlessButton endless = Button<EndlessButton>("EndlessButton", panel, "Endless", out label);
		endless.m_buttonText = label;
		endless.m_mainMenuObject = menu.gameObject;
		Button<MainMenuLeaderboardsButton>("MainMenuLeaderboardsButton", panel, "Leaderboards", out label).m_buttonText = label;
		Button<MainMenuAchievementsButton>("MainMenuAchievementsButton", panel, "Achievements", out label).m_buttonText = label;
		MainMenuOptionsButton toOptions = Button<MainMenuOptionsButton>("MainMenuOptionsButton", panel, "Options", out label);
		toOptions.m_mainMenu = panel.gameObject;
		toOptions.m_optionsMenu = options;
		toOptions.m_backgroundPanel = background;
		MainMenuBestiaryButton toBestiary = Button<MainMenuBestiaryButton>("MainMenuBestiaryButton", panel, "Bestiary", out label);
		toBestiary.m_mainMenu = panel.gameObject;
		toBestiary.m_bestiaryMenu = bestiary;
		toBestiary.m_backgroundPanel = background;
		MainMenuStoreButton toStore = Button<MainMenuStoreButton>("MainMenuStoreButton", panel, "Store", out label);
		toStore.m_mainMenu = panel.gameObject;
		toStore.m_storeMenu = store;
		toStore.m_backgroundPanel = background;
		Button<MainMenuQuitButton>("MainMenuQuitButton", panel, "Quit", out label);

		menu.m_menuButtons = new GameObject[panel.childCount];
		AnimationEvent[] bounces = new AnimationEvent[panel.childCount];
		for (int i = 0; i < panel.childCount; i++)
		{
			menu.m_menuButtons[i] = panel.GetChild(i).gameObject;
			menu.m_menuButtons[i].SetActive(false);
			Build.Clip(menu.m_menuButtons[i], "ButtonIntroBounce", 0.3f);
			bounces[i] = Build.Event(0.2f + 0.1f * i, "AnimEvent_ButtonBounce", i);
		}
		Build.Clip(menu.gameObject, "MenuIntro", 0.3f + 0.1f * panel.childCount, bounces);
		Leave(menu.gameObject, "LeaveMenu", 1);
		// The intro, the first clip added, is the default clip: it plays as the menu starts.
		Leave(menu.gameObject, "LeaveMenu_Tutorial", 3).playAutomatically = true;

		BuildOptions(menu, panel.gameObject, options, credits, background);
		BuildBestiary(panel.gameObject, bestiary, background);
		BuildStore(panel.gameObject, store, background);
		foreach (GameObject screen in new GameObject[] { background, options, credits, bestiary, store })
		{
			screen.SetActive(false);
		}
	}

	/// <summary>
	/// The options panel: the three volume sliders (master, music, SFX), colour-blind, fullscreen,
	/// credits and tutorial buttons, the five soundtrack buttons and back; and the credits panel.
	/// </summary>
	static void BuildOptions(MainMenu menu, GameObject mainPanel, GameObject options, GameObject credits, GameObject background)
	{
		Transform panel = options.transform;
		VolumeSliders(panel);
		UILabel label;
		Button<OptionsColorBlindButton>("OptionsColorBlindButton", panel, "", out label).m_buttonText = label;
		Button<OptionsFullscreenButton>("OptionsFullscreenButton", panel, "", out label).m_buttonText = label;
		OptionsCreditsButton toCredits = Button<OptionsCreditsButton>("OptionsCreditsButton", panel, "Credits", out label);
		toCredits.m_optionsMenu = options;
		toCredits.m_creditsMenu = credits;
		Button<OptionsTutorialButton>("OptionsTutorialButton", panel, "Tutorial", out label);
		Transform group = Build.Object("Soundtracks", panel).transform;
		foreach (AudioManager.SoundtrackType type in System.Enum.GetValues(typeof(AudioManager.SoundtrackType)))
		{
			SoundtrackButton track = Button<SoundtrackButton>("SoundtrackButton" + ((int)type + 1), group, type.ToString(), out label);
			track.m_soundtrackType = type;
			track.m_soundtrackButtonGroup = group.gameObject;
			track.m_mainMenu = menu;
			track.m_selectedSprite = "Soundtrack_Selected";
			track.m_unselectedSprite = "Soundtrack_Unselected";
		}
		OptionsBackButton back = Button<OptionsBackButton>("OptionsBackButton", panel, "Back", out label);
		back.m_mainMenu = mainPanel;
		back.m_optionsMenu = options;
		back.m_backgroundPanel = background;

		Build.Label("CreditsText", credits.transform, "Credits");
		CreditsBackButton creditsBack = Button<CreditsBackButton>("CreditsBackButton", credits.transform, "Back", out label);
		creditsBack.m_mainMenu = options;
		creditsBack.m_optionsMenu = credits;
	}

	/// <summary>
	/// The three volume sliders of an options panel (the main menu's and the pause menu's): master,
	/// music, SFX.
	/// </summary>
	public static void VolumeSliders(Transform panel)
	{
		string[] volumes = { "MasterVolume", "MusicVolume", "SFXVolume" };
		for (int i = 0; i < volumes.Length; i++)
		{
			VolumeSlider slider = Build.Add<VolumeSlider>(volumes[i], panel);
			slider.gameObject.AddComponent<UISlider>();
			slider.m_volumeType = i;
		}
	}

	/// <summary>
	/// The bestiary panel: the enemy entries (made first, as the tab group refreshes them when the
	/// panel opens), the tab group with its three tabs and scroll panes, the rune entries, and back.
	/// </summary>
	static void BuildBestiary(GameObject mainPanel, GameObject bestiary, GameObject background)
	{
		BestiaryEnemies enemies = bestiary.AddComponent<BestiaryEnemies>();
		BestiaryButtonGroup group = bestiary.AddComponent<BestiaryButtonGroup>();
		Transform panel = bestiary.transform;
		UILabel label;
		GameObject[] tabs = new GameObject[3];
		for (int i = 0; i < tabs.Length; i++)
		{
			BestiaryModeButton tab = Button<BestiaryModeButton>("BestiaryModeButton" + (i + 1), panel, new string[] { "Enemies", "Heroes", "Runes" }[i], out label);
			tab.m_bestiaryMenu = bestiary;
			tabs[i] = tab.gameObject;
		}
		group.m_enemiesButton = tabs[0];
		group.m_heroesButton = tabs[1];
		group.m_runesButton = tabs[2];
		group.buttonUpSpriteName = "Tab_Up";
		group.buttonDownSpriteName = "Tab_Down";
		group.m_dragListenerObject = Build.Add<UIDragPanelContents>("DragListener", panel).gameObject;
		group.m_enemiesScrollPane = Build.Add<UIDraggablePanel>("EnemiesPane", panel).gameObject;
		group.m_heroesScrollPane = Build.Add<UIDraggablePanel>("HeroesPane", panel).gameObject;
		group.m_runesScrollPane = Build.Add<UIDraggablePanel>("RunesPane", panel).gameObject;
		group.m_enemiesScreen = enemies;

		enemies.m_gridLayoutRoot = Build.Add<UIGrid>("EnemiesGrid", group.m_enemiesScrollPane.transform).gameObject;
		enemies.m_hexObjectCount = 2;
		enemies.m_bestiaryEntryPrefab = Entry("BestiaryEntry", "Portrait Frame");
		Build.Add<UISprite>("Portrait Sprite", enemies.m_bestiaryEntryPrefab.transform);
		Build.Object("Hexes Header", enemies.m_bestiaryEntryPrefab.transform);
		for (int j = 1; j <= enemies.m_hexObjectCount; j++)
		{
			Transform hex = Build.Object("Hex " + j, enemies.m_bestiaryEntryPrefab.transform).transform;
			Build.Add<UISprite>("Sprite", hex);
			Build.Label("Label", hex, "");
		}
		enemies.m_bestiaryEntryPrefab2 = enemies.m_bestiaryEntryPrefab;
		enemies.m_enemyPrefabs = System.Array.ConvertAll(GameScene.EnemyPrefabs(), enemy => enemy.gameObject);

		BestiaryRunes runes = group.m_runesScrollPane.AddComponent<BestiaryRunes>();
		runes.m_gridLayoutRoot = Build.Add<UIGrid>("RunesGrid", group.m_runesScrollPane.transform).gameObject;
		runes.m_bestiaryRunePrefab = Entry("BestiaryRune", "Rune Icon");

		BestiaryBackButton back = Button<BestiaryBackButton>("BestiaryBackButton", panel, "Back", out label);
		back.m_mainMenu = mainPanel;
		back.m_bestiaryMenu = bestiary;
		back.m_backgroundPanel = background;
	}

	/// <summary>
	/// A bestiary entry prefab (the game scene's new-rune list copies the rune one): its title label,
	/// localized description and an icon sprite.
	/// </summary>
	public static GameObject Entry(string name, string icon)
	{
		GameObject entry = HeadlessPlayer.CreatePrefab(name);
		Build.Label("Label", Build.Object("Title Header", entry.transform).transform, "");
		Build.Label("Description Label", entry.transform, "").gameObject.AddComponent<UILocalize>();
		Build.Add<UISprite>(icon, entry.transform);
		return entry;
	}

	/// <summary>
	/// The store panel: the XP label, the upgrades (whose scroll panel saves the progress as it
	/// closes), the buy and restore buttons, and back.
	/// </summary>
	static void BuildStore(GameObject mainPanel, GameObject store, GameObject background)
	{
		Transform panel = store.transform;
		Build.Label("XPGUI", panel, "").gameObject.AddComponent<XPGUI>();
		ScrollPanel upgrades = Build.Add<ScrollPanel>("Upgrades", panel);
		upgrades.gameObject.AddComponent<UIDraggablePanel>();
		upgrades.m_scrollPane = upgrades.gameObject;
		upgrades.m_dragListenerObject = Build.Add<UIDragPanelContents>("StoreDragListener", panel).gameObject;
		// price, progress slot (1 FighterStamina, 4 MageMeditation, 7 HealerBlessing), bonus
		int[,] offers = { { 10, 1, 1 }, { 20, 4, 1 }, { 50, 7, 1 } };
		UILabel label;
		for (int i = 0; i < offers.GetLength(0); i++)
		{
			StoreUpgradeButton upgrade = Button<StoreUpgradeButton>("StoreUpgradeButton" + (i + 1), upgrades.transform, "", out label);
			upgrade.m_buttonText = label;
			upgrade.m_upgradePrice = offers[i, 0];
			upgrade.m_arrayPlace = offers[i, 1];
			upgrade.m_bonus = offers[i, 2];
		}
		Button<StoreBuyButton>("StoreBuyButton", panel, "Buy", out label).m_buttonText = label;
		Button<StoreRestoreButton>("StoreRestoreButton", panel, "Restore", out label);
		StoreBackButton back = Button<StoreBackButton>("StoreBackButton", panel, "Back", out label);
		back.m_mainMenu = mainPanel;
		back.m_optionsMenu = store;
		back.m_backgroundPanel = background;
	}

	/// <summary>
	/// A leave clip of the main menu: the transition sound, the music fade-out (1 s), then the level load.
	/// </summary>
	static Animation Leave(GameObject menu, string clip, int sceneNum)
	{
		return Build.Clip(menu, clip, 1.3f, Build.Event(0f, "AnimEvent_PlayTransitionEffect"), Build.Event(0.1f, "AnimEvent_FadeOut"),
			Build.Event(1.3f, "AnimEventLoadLevel", sceneNum));
	}

	/// <summary>
	/// A clickable NGUI button named after its script: a sprite, an image button, an Animation for
	/// its bounce clips, and a child label with the text.
	/// </summary>
	static T Button<T>(string name, Transform parent, string text, out UILabel label) where T : Component
	{
		GameObject go = Build.Object(name, parent);
		go.AddComponent<UISprite>();
		go.AddComponent<UIImageButton>();
		go.AddComponent<Animation>();
		label = Build.Label("Label", go.transform, text);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// The tutorial prompt: the prompt with its outro clip, whose end loads the chosen level, and
	/// its play and tutorial buttons.
	/// </summary>
	public static void BuildTutorialPrompt()
	{
		TutorialPromptMenu prompt = Build.Add<TutorialPromptMenu>("TutorialPromptMenu", null);
		Build.Clip(prompt.gameObject, "TutorialPrompt_Outro", 0.5f, Build.Event(0.5f, "AnimEvent_LoadLevel"));
		UILabel label;
		Button<TutorialPromptPlayButton>("TutorialPromptPlayButton", prompt.transform, "Play", out label);
		Button<TutorialPromptTutorialButton>("TutorialPromptTutorialButton", prompt.transform, "Tutorial", out label);
	}

	/// <summary>
	/// The intro video: a blank movie of 5 seconds and the source of its sound.
	/// </summary>
	public static void BuildIntroVideo()
	{
		IntroVideo intro = Build.Add<IntroVideo>("IntroVideo", null);
		intro.m_introVideo = new MovieTexture(5f);
		intro.gameObject.AddComponent<AudioSource>().clip = Build.Sound("IntroSound", 5f);
	}

	/// <summary>
	/// The Standalone backgrounds (blank, with the Background the menu and game scroll) and the
	/// soundtrack clips, loaded by name.
	/// </summary>
	public static void RegisterResources()
	{
		for (int i = 0; i < s_backgrounds.Length; i++)
		{
			string name = "Standalone/BG_" + s_backgrounds[i] + "_PC";
			Background bg = Build.Prefab<Background>(name);
			bg.m_BGNum = i;
			bg.m_layers = new Transform[0];
			bg.m_particles = new ParticleSystem[0];
			HeadlessPlayer.RegisterResource(name, bg.gameObject);
		}
		foreach (string clip in s_soundtrackClips)
		{
			HeadlessPlayer.RegisterResource(clip, Build.Sound(clip, 60f));
		}
	}
}
