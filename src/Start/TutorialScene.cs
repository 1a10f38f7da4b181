using System.Collections.Generic;
using UnityEngine;
using Make = Build;

/// <summary>
/// TutorialScene01_PC built in code: the tutorial manager and its puzzle manager on one object (the
/// story clip Tutorial_PC and the combo clips they play), the board the patterns scroll on, the
/// party and the tutorial enemy, the messages, the patterns, the interaction button, the pause
/// panel and the Back and Finish objects of the last message.
/// </summary>
public static class TutorialScene
{
	/// <summary>
	/// The messages in index order, by the names the code compares them with; each label shows its
	/// name (no texts ship here).
	/// </summary>
	static readonly string[] s_messages =
	{
		"00_Intro01", "01_Intro02", "02_Enemy01", "03_FateStream01", "04_FateStream02", "05_Strikers01", "06_Skulls01",
		"07_Cross01", "08_Cross02", "09_Chargers01", "10_Chargers02", "11_Combo01", "12_Move01", "13_Move02", "14_Skulls02",
		"15_Weak01", "16_Battle01", "17_Victory01", "18_Victory02", "19_UI00", "20_UI01", "21_UI02", "22_UI03", "23_UI04",
		"24_UI05", "25_Skills01", "26_Skills02", "27_XP01", "28_XP02", "29_Advanced01", "30_Outro01", "31_Outro02"
	};

	/// <summary>
	/// The patterns, a column (rows 0 to 3) a Vector4: 0 blank, 1 skull, 2 to 5 the party's strikers,
	/// 22 to 55 chargers, 222 to 555 XP tokens, 2221 and 2222 the fighter's skull and static charger,
	/// 10 and 11 hexes, 99 the marker that stops the stream when it reaches the end.
	/// </summary>
	static Vector4[][] Patterns()
	{
		Vector4 o = Vector4.zero;
		Vector4 marker = new Vector4(99, 0, 0, 0);
		return new Vector4[][]
		{
			// 0 strikers
			new Vector4[] { new Vector4(0, 2, 0, 0), o, new Vector4(0, 0, 3, 0), o, new Vector4(0, 4, 0, 0), o, new Vector4(0, 0, 5, 0), o },
			// 1 skulls
			new Vector4[] { new Vector4(1, 0, 0, 0), o, o, o, new Vector4(0, 0, 0, 1), o, o, o },
			// 2 cross alignment
			Marked(marker, new Vector4(0, 2, 0, 0), o, o, o, new Vector4(0, 3, 0, 4), o, o, o, new Vector4(0, 0, 0, 5)),
			// 3 chargers: a row of three chargers for each hero
			Marked(marker, new Vector4(22, 33, 44, 55), new Vector4(22, 33, 44, 55), new Vector4(22, 33, 44, 55)),
			// 4 a striker with chargers of its hero in line (cross02)
			Marked(marker, new Vector4(0, 22, 0, 0), o, new Vector4(22, 2, 0, 22), o, new Vector4(0, 22, 0, 0)),
			// 5 the battle: strikers, chargers and skulls
			new Vector4[] { new Vector4(2, 0, 33, 0), new Vector4(22, 0, 0, 1), new Vector4(22, 4, 0, 0), new Vector4(22, 0, 0, 5), new Vector4(0, 3, 44, 0), new Vector4(0, 0, 44, 1), o, new Vector4(0, 0, 44, 0) },
			// 6 XP tokens
			Marked(marker, new Vector4(222, 333, 444, 555), new Vector4(222, 333, 444, 555), new Vector4(222, 333, 444, 555), new Vector4(222, 333, 444, 555), new Vector4(222, 333, 444, 555), new Vector4(222, 333, 444, 555), new Vector4(222, 333, 444, 555), new Vector4(222, 333, 444, 555), new Vector4(222, 333, 444, 555), new Vector4(222, 333, 444, 555), new Vector4(222, 333, 444, 555), new Vector4(222, 333, 444, 555)),
			// 7 advanced tokens
			Marked(marker, new Vector4(0, 10, 0, 0), o, new Vector4(0, 0, 2221, 0), o, new Vector4(2222, 0, 0, 0), o, new Vector4(0, 0, 0, 11)),
		};
	}

	/// <summary>
	/// A marker pattern: the marker, two blank columns, then the given columns from the fourth on,
	/// padded with blanks to 20 so the marker does not come round again before it stops the stream.
	/// </summary>
	static Vector4[] Marked(Vector4 marker, params Vector4[] columns)
	{
		Vector4[] pattern = new Vector4[20];
		pattern[0] = marker;
		for (int i = 0; i < columns.Length; i++)
		{
			pattern[i + 3] = columns[i];
		}
		return pattern;
	}

	public static void Build()
	{
		GameScene.MainCamera();
		TutorialManager tutorial = Make.Add<TutorialManager>("TutorialManager", null);
		GameObject manager = tutorial.gameObject;
		TutorialPuzzleManager puzzle = manager.AddComponent<TutorialPuzzleManager>();
		manager.AddComponent<AudioSource>();
		Story(manager);
		Combo(manager, "AttackCombo", "AnimEventExecuteAttack");
		Combo(manager, "EnemyAttackCombo", "AnimEventExecuteEnemyAttack");
		tutorial.m_settingsLoaderOBJ = Make.Prefab<SettingsLoader>("SettingsLoader").gameObject;

		// the messages, hidden until the story shows them; the last one holds Back and Finish
		Transform messages = Make.Object("Messages", null).transform;
		tutorial.m_messages = new GameObject[s_messages.Length];
		for (int i = 0; i < tutorial.m_messages.Length; i++)
		{
			tutorial.m_messages[i] = Make.Label(s_messages[i], messages, s_messages[i]).gameObject;
		}
		GameObject outro = tutorial.m_messages[tutorial.m_messages.Length - 1];
		Leave("Back", outro.transform, new Vector3(-4f, 1f, 1.5f));
		Leave("Finish", outro.transform, new Vector3(8.5f, 1f, 1.5f));
		foreach (GameObject message in tutorial.m_messages)
		{
			message.SetActive(false);
		}

		Vector4[][] patterns = Patterns();
		Transform patternParent = Make.Object("Patterns", null).transform;
		tutorial.m_patterns = new Pattern[patterns.Length];
		for (int i = 0; i < patterns.Length; i++)
		{
			tutorial.m_patterns[i] = Make.Add<Pattern>("Pattern0" + i, patternParent);
			tutorial.m_patterns[i].m_pattern = patterns[i];
		}

		// the interaction button: its sprite, label and collider
		InteractionButton button = Make.Add<InteractionButton>("InteractionButton", null);
		UIImageButton image = button.gameObject.AddComponent<UIImageButton>();
		image.target = button.gameObject.AddComponent<UISprite>();
		button.gameObject.AddComponent<BoxCollider>();
		button.m_label = Make.Label("Label", button.transform, "Wait");
		button.m_buttonOBJ = button.gameObject;

		// the pause object, and the pause panel with its resume button
		Transform pause = Make.Place("PauseButton", new Vector3(10.5f, 1f, 9.3f));
		pause.gameObject.AddComponent<BoxCollider>();
		pause.gameObject.tag = "Pause";
		tutorial.m_pausePanel = Make.Object("PausePanel", null);
		Make.Label("PausedLabel", tutorial.m_pausePanel.transform, "Paused");
		Make.Add<ResumeGameplayButton>("ResumeButton", tutorial.m_pausePanel.transform).m_isTutorial = true;
		tutorial.m_pausePanel.SetActive(false);

		Make.Add<InputManager>("InputManager", null);
		AudioManager audio = Make.Add<AudioManager>("AudioManager", null);
		audio.m_audioSources = Make.Object("SFX", audio.transform);
		audio.m_audioSources.AddComponent<AudioSource>();
		audio.m_audioSources.AddComponent<AudioSource>();
		tutorial.m_musicTrack = Make.Add<AudioSource>("Music", null);
		tutorial.m_musicTrack.gameObject.tag = "music";
		tutorial.m_musicTrack.clip = Make.Sound("TutorialMusic", 60f);

		// the party and enemy places
		tutorial.m_partySpawns = new Transform[4];
		tutorial.m_playerDamageRoll = new Transform[4];
		for (int i = 0; i < 4; i++)
		{
			tutorial.m_partySpawns[i] = Make.Place("PartySpawn0" + i, new Vector3(-4.5f + 1.5f * i, 0f, 8.5f));
			tutorial.m_playerDamageRoll[i] = Make.Place("PlayerDamageRoll0" + i, new Vector3(-4.5f + 1.5f * i, 1f, 9.5f));
		}
		tutorial.m_enemySpawns = new Transform[] { Make.Place("EnemySpawn", new Vector3(7f, 0f, 8.5f)) };
		tutorial.m_enemyDamageRoll = Make.Place("EnemyDamageRoll", new Vector3(7f, 1f, 9.5f));

		// input feedback (the game scene's): the finger force, the hover highlight, the selection lines
		GameScene.Feedback(tutorial);
		GameScene.LevelUps(tutorial);
		tutorial.m_audioPause = Make.Sound("Pause", 0.5f);
		tutorial.m_audioPopUp = new AudioClip[] { Make.Sound("PopUp", 0.3f) };
		tutorial.m_runParticles = new GameObject[0];

		// the party, the monster and their tokens (the game scene's pieces)
		tutorial.m_partyGO = GameScene.HeroPrefabs();
		tutorial.m_enemy = GameScene.Enemy<Enemy>("TutorialMonster", GameStats.EnemyStats.Lagomorph, 400, 5).gameObject;
		tutorial.m_enemySpecials = new Token[] { GameScene.Hex("WeakenToken", Token.SpecialType.Weaken, GameStats.TokenStats.NotTracked, 1),
			GameScene.Hex("PoisonToken", Token.SpecialType.Poison, GameStats.TokenStats.NotTracked, 1) };
		GameScene.Stream(puzzle);
		puzzle.m_pauseScrolling = GameScene.Template("PauseScrolling", Token.TokenType.Blank, GameStats.TokenStats.NotTracked);
		puzzle.m_pauseScrolling.m_canMove = false;

		PartyManager party = Make.Add<PartyManager>("PartyManager", null);
		party.m_runParticles = new ParticleToggle[0];
		party.m_hitParticle = GameScene.Particle("HitParticle");
		puzzle.m_partyManager = party;
		GameScene.Tokens();

		// the party's panel: the game scene's hero panels, no skill buttons
		UIManager hud = Make.Add<UIManager>("UIManager", null);
		GameScene.HeroPanels(hud);
		hud.m_FighterSpecials = hud.m_MageSpecials = hud.m_HealerSpecials = hud.m_ArcherSpecials = new Button[0];
	}

	/// <summary>
	/// The story clip Tutorial_PC: the party runs in, the monster comes, then each message in turn.
	/// A plain message waits for the interaction button; a lesson starts its pattern and holds the
	/// clip until the code resumes it when the lesson is done.
	/// </summary>
	static void Story(GameObject manager)
	{
		List<AnimationEvent> story = new List<AnimationEvent>();
		story.Add(Make.Event(0f, "AnimEvent_FadeIn"));
		story.Add(Make.Event(0f, "AnimEvent_StartTutorial"));
		story.Add(Make.Event(2f, "AnimEvent_StopRunning"));
		story.Add(Make.Event(2f, "AnimEvent_SpawnEnemy"));
		float t = 2.5f;
		Message(story, ref t, 0, "AnimEvent_AcceptInput");
		Message(story, ref t, 1, "AnimEvent_AcceptInput");
		Message(story, ref t, 2, "AnimEvent_AcceptInput");
		story.Add(Make.Event(t, "AnimEvent_StartPattern", 0));
		Message(story, ref t, 3, "AnimEvent_AcceptInput_DontDestroy");
		Message(story, ref t, 4, "AnimEvent_AcceptInput");
		Lesson(story, ref t, 5, -1, true);	// strikers: four strikes go on
		Lesson(story, ref t, 6, 1, false);	// skulls: four monster strikes go on
		Lesson(story, ref t, 7, 2, false);	// cross alignment: a strike goes on
		Message(story, ref t, 8, "AnimEvent_AcceptInput");
		Lesson(story, ref t, 9, 3, false);	// chargers: four strikes go on
		Lesson(story, ref t, 10, 4, false);	// a charged strike goes on
		for (int i = 11; i < 16; i++)
		{
			Message(story, ref t, i, "AnimEvent_AcceptInput");
		}
		Lesson(story, ref t, 16, 5, true);	// the battle: the monster's death goes on
		story.Add(Make.Event(t, "AnimEvent_DestroyMessage"));
		for (int i = 17; i < 27; i++)
		{
			Message(story, ref t, i, "AnimEvent_AcceptInput");
		}
		Lesson(story, ref t, 27, 6, false);	// XP: thirteen level-ups go on
		Message(story, ref t, 28, "AnimEvent_AcceptInput");
		Lesson(story, ref t, 29, 7, false);	// advanced tokens: the Next button goes on
		Message(story, ref t, 30, "AnimEvent_AcceptInput");
		story.Add(Make.Event(t, "AnimEvent_ShowMessage", 31));
		story.Add(Make.Event(t, "AnimEvent_AcceptPuzzleInput"));
		story.Add(Make.Event(t, "AnimEvent_FadeOut"));
		Make.Clip(manager, "Tutorial_PC", t + 0.5f, story.ToArray());
	}

	/// <summary>
	/// A message the interaction button dismisses: shown, input accepted, the scene paused.
	/// </summary>
	static void Message(List<AnimationEvent> story, ref float t, int message, string accept)
	{
		story.Add(Make.Event(t, "AnimEvent_ShowMessage", message));
		story.Add(Make.Event(t, accept));
		story.Add(Make.Event(t, "AnimEvent_PauseScene"));
		t += 0.5f;
	}

	/// <summary>
	/// A lesson: its message, its pattern (none: the one running goes on), the board's input when
	/// the lesson needs no marker to give it, and the clip held until the code resumes it.
	/// </summary>
	static void Lesson(List<AnimationEvent> story, ref float t, int message, int pattern, bool acceptPuzzleInput)
	{
		story.Add(Make.Event(t, "AnimEvent_ShowMessage", message));
		if (pattern >= 0)
		{
			story.Add(Make.Event(t, "AnimEvent_StartPattern", pattern));
		}
		if (acceptPuzzleInput)
		{
			story.Add(Make.Event(t, "AnimEvent_AcceptPuzzleInput"));
		}
		story.Add(Make.Event(t, "AnimEvent_PauseAnimTime"));
		t += 0.5f;
	}

	/// <summary>
	/// A combo clip of the puzzle manager: the lines and the multiplier, the attack, the lines
	/// removed, the hold released.
	/// </summary>
	static void Combo(GameObject manager, string name, string execute)
	{
		Make.Clip(manager, name, 0.5f, Make.Event(0.05f, "AnimEventDrawAttackComboLines"), Make.Event(0.1f, "AnimEventToggleModText", 0f),
			Make.Event(0.3f, execute), Make.Event(0.4f, "AnimEventRemoveAttackComboLines"), Make.Event(0.45f, "AnimEventHold", 1));
	}


	/// <summary>
	/// Back or Finish: an object of that name and tag the board's input hits.
	/// </summary>
	static void Leave(string name, Transform parent, Vector3 position)
	{
		BoxCollider box = Make.Add<BoxCollider>(name, parent);
		box.gameObject.tag = name;
		box.transform.position = position;
	}
}
