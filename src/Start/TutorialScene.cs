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
	/// The messages in index order: name (as the code compares them), text.
	/// </summary>
	static readonly string[] s_messages =
	{
		"00_Intro01", "Welcome, hero! This training teaches you how to fight.",
		"01_Intro02", "Your party: the Fighter, the Mage, the Healer and the Archer.",
		"02_Enemy01", "A monster blocks the way! Defeat it to go on.",
		"03_FateStream01", "This is the Fate Stream: tokens flow along it from right to left.",
		"04_FateStream02", "Each hero owns the tokens of its colour.",
		"05_Strikers01", "Strikers are attack tokens. Click a striker to make its hero attack! Strike 4 times.",
		"06_Skulls01", "Skulls are the monster's strikers: when one reaches the end of the stream, the monster attacks.",
		"07_Cross01", "Strikers in the row or column of other strikers join their attack. Click a striker!",
		"08_Cross02", "Well done! Strikers in line make a combo and hit harder.",
		"09_Chargers01", "Chargers make strikers: click a charger touching two more of its kind, then click the new striker. Attack 4 times!",
		"10_Chargers02", "Chargers in line with a striker add to its power. Click the striker!",
		"11_Combo01", "Great hit! The more tokens in the combo, the bigger the damage.",
		"12_Move01", "You can also drag a token to an empty place next to it.",
		"13_Move02", "Move chargers together to make strikers faster.",
		"14_Skulls02", "Skulls in line with other skulls make the monster's combos.",
		"15_Weak01", "A weak monster's tokens crack and shatter.",
		"16_Battle01", "Now defeat the monster with all you have learned!",
		"17_Victory01", "Victory! The monster is defeated.",
		"18_Victory02", "Each battle won brings your party closer to the dungeon's heart.",
		"19_UI00", "Let's look at your party.",
		"20_UI01", "The red bars show each hero's health.",
		"21_UI02", "The blue bars show energy, won by attacking.",
		"22_UI03", "The number is the hero's level.",
		"23_UI04", "Higher levels give more health and damage.",
		"24_UI05", "Keep an eye on them in battle!",
		"25_Skills01", "Energy unlocks each hero's skills, beside the portraits.",
		"26_Skills02", "Click a glowing skill to use it. Your basic training is done!",
		"27_XP01", "XP tokens level your heroes up: click an XP token touching two more of its kind. Level up 13 times!",
		"28_XP02", "Your heroes are stronger now!",
		"29_Advanced01", "Some monsters send hexes and skulls of your own heroes. Click Next when you are ready.",
		"30_Outro01", "You are ready for the dungeon!",
		"31_Outro02", "Click Finish to begin your quest, or Back to leave.",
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
		Camera camera = Make.Add<Camera>("Main Camera", null);
		camera.gameObject.tag = "MainCamera";
		camera.transform.position = new Vector3(2.35f, 20f, 4.85f);
		camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);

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
		tutorial.m_messages = new GameObject[s_messages.Length / 2];
		for (int i = 0; i < tutorial.m_messages.Length; i++)
		{
			tutorial.m_messages[i] = Make.Label(s_messages[2 * i], messages, s_messages[2 * i + 1]).gameObject;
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

		// input feedback: the finger force, the hover highlight, the selection lines
		tutorial.m_fingerForce = Make.Place("FingerForce", Vector3.one * 20);
		tutorial.m_mouseHighlight = Make.Place("MouseHighlight", Vector3.one * 100);
		tutorial.m_mouseHighlight.gameObject.AddComponent<MeshRenderer>();
		tutorial.m_mouseSelectCircle = new Material((Shader)null);
		tutorial.m_mouseSelectDiamond = new Material((Shader)null);
		tutorial.m_mouseSelectSquare = new Material((Shader)null);
		tutorial.m_mouseSelectHex = new Material((Shader)null);
		tutorial.m_comboMat = new Material((Shader)null);
		tutorial.m_swapMat = new Material((Shader)null);
		tutorial.m_lineRenderer01 = Make.Add<LineRenderer>("Line01", null);
		tutorial.m_lineRenderer02 = Make.Add<LineRenderer>("Line02", null);
		tutorial.m_lineCaps = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			tutorial.m_lineCaps[i] = Make.Place("LineCap0" + i, Vector3.one * 20);
			tutorial.m_lineCaps[i].gameObject.AddComponent<MeshRenderer>();
		}
		tutorial.m_LVLUP_Fighter = Make.Clip(Make.Object("LVLUP_Fighter", null), "LevelUp", 1f);
		tutorial.m_LVLUP_Mage = Make.Clip(Make.Object("LVLUP_Mage", null), "LevelUp", 1f);
		tutorial.m_LVLUP_Healer = Make.Clip(Make.Object("LVLUP_Healer", null), "LevelUp", 1f);
		tutorial.m_LVLUP_Archer = Make.Clip(Make.Object("LVLUP_Archer", null), "LevelUp", 1f);

		tutorial.m_audioPause = Make.Sound("Pause", 0.5f);
		tutorial.m_audioDissolve = Make.Sound("Dissolve", 1f);
		tutorial.m_audioLevelUp = new AudioClip[] { Make.Sound("LevelUp", 1f) };
		tutorial.m_audioSelect = new AudioClip[] { Make.Sound("Select", 0.2f) };
		tutorial.m_audioPopUp = new AudioClip[] { Make.Sound("PopUp", 0.3f) };
		tutorial.m_runParticles = new GameObject[0];

		// the party, the monster and their tokens (the game scene's pieces)
		tutorial.m_partyGO = GameScene.HeroPrefabs();
		tutorial.m_enemy = GameScene.Enemy<Enemy>("TutorialMonster", GameStats.EnemyStats.Lagomorph, 400, 5).gameObject;
		tutorial.m_enemySpecials = new Token[] { GameScene.Hex("WeakenToken", Token.SpecialType.Weaken, GameStats.TokenStats.NotTracked, 1),
			GameScene.Hex("PoisonToken", Token.SpecialType.Poison, GameStats.TokenStats.NotTracked, 1) };
		tutorial.m_damageRoll = GameScene.DamageRoll();
		tutorial.m_tokenDestroyCollider = GameScene.DestroyCollider();
		puzzle.m_tokenDestroyCollider = tutorial.m_tokenDestroyCollider;
		puzzle.m_modText = GameScene.ModText();
		puzzle.m_strikerParticles = GameScene.Particles("StrikerParticle", 4);
		puzzle.m_shatterParticles = GameScene.Particles("ShatterParticle", 1);
		puzzle.m_blankToken = GameScene.Template("BlankToken", Token.TokenType.Blank, GameStats.TokenStats.NotTracked);
		puzzle.m_pauseScrolling = GameScene.Template("PauseScrolling", Token.TokenType.Blank, GameStats.TokenStats.NotTracked);
		puzzle.m_pauseScrolling.m_canMove = false;

		PartyManager party = Make.Add<PartyManager>("PartyManager", null);
		party.m_runParticles = new ParticleToggle[0];
		party.m_hitParticle = GameScene.Particle("HitParticle");
		puzzle.m_partyManager = party;
		TokenManager tokens = Make.Add<TokenManager>("TokenManager", null);
		tokens.m_tokenDestroyParticle = GameScene.Particle("TokenDestroyParticle");
		tokens.m_tokenCreateParticle = GameScene.Particle("TokenCreateParticle");
		tokens.m_tokenStarburstParticle = GameScene.Particle("TokenStarburstParticle");
		tokens.m_tokenSkullDestroyParticle = GameScene.Particle("SkullDestroyParticle");
		tokens.m_tokenArmorHitParticle = GameScene.Particle("ArmorHitParticle");
		Hud();

		Board(puzzle);
	}

	/// <summary>
	/// The party's panel (UIManager): for each hero a health bar, an energy bar, two level digits
	/// and the level bounce under the hero's panel; no skill buttons.
	/// </summary>
	static void Hud()
	{
		UIManager hud = Make.Add<UIManager>("UIManager", null);
		hud.m_healthBars = new Transform[4];
		hud.m_energyBars = new Transform[4];
		hud.m_levelBounce = new Animation[4];
		hud.m_numSlotsFighter = new MeshFilter[2];
		hud.m_numSlotsMage = new MeshFilter[2];
		hud.m_numSlotsHealer = new MeshFilter[2];
		hud.m_numSlotsArcher = new MeshFilter[2];
		MeshFilter[][] slots = { hud.m_numSlotsFighter, hud.m_numSlotsMage, hud.m_numSlotsHealer, hud.m_numSlotsArcher };
		for (int i = 0; i < 4; i++)
		{
			Transform panel = Make.Object("HeroPanel0" + i, hud.transform).transform;
			hud.m_healthBars[i] = Make.Object("HealthBar", panel).transform;
			hud.m_energyBars[i] = Make.Object("EnergyBar", panel).transform;
			hud.m_levelBounce[i] = Make.Clip(Make.Object("LevelBounce", panel), "LevelBounce", 0.5f);
			hud.m_levelBounce[i].clip = hud.m_levelBounce[i]["LevelBounce"].clip;
			slots[i][0] = Make.Add<MeshFilter>("LevelDigit0", panel);
			slots[i][1] = Make.Add<MeshFilter>("LevelDigit1", panel);
		}
		hud.m_numberList = new Mesh[10];
		for (int i = 0; i < 10; i++)
		{
			hud.m_numberList[i] = new Mesh();
		}
		hud.m_FighterSpecials = new Button[0];
		hud.m_MageSpecials = new Button[0];
		hud.m_HealerSpecials = new Button[0];
		hud.m_ArcherSpecials = new Button[0];
		hud.m_cursors2x = new Texture2D[0];
	}

	/// <summary>
	/// The board: four spawn points on the right (row 0 on top), the spacer, the end on the left with
	/// the end animation of each row, and the combo art.
	/// </summary>
	static void Board(TutorialPuzzleManager puzzle)
	{
		puzzle.m_tokenSpawns = new Transform[4];
		puzzle.m_tokenEndAnims = new Transform[4];
		for (int row = 0; row < 4; row++)
		{
			puzzle.m_tokenSpawns[row] = Make.Place("TokenSpawn0" + row, new Vector3(10.7f, 0f, 6.35f - row));
			puzzle.m_tokenEndAnims[row] = Make.Place("TokenEnd0" + row, new Vector3(-6f, 0f, 6.35f - row));
			puzzle.m_tokenEndAnims[row].gameObject.AddComponent<MeshFilter>();
			puzzle.m_tokenEndAnims[row].gameObject.AddComponent<MeshRenderer>();
			Make.Clip(puzzle.m_tokenEndAnims[row].gameObject, "TokenEnd", 0.5f);
			Make.Clip(puzzle.m_tokenEndAnims[row].gameObject, "TokenEnd_Enemy", 0.5f);
		}
		puzzle.m_tokenSpacer = Make.Place("TokenSpacer", puzzle.m_tokenSpawns[0].position);
		puzzle.m_boardEnd = Make.Place("BoardEnd", new Vector3(-6f, 0f, 4.85f));
		puzzle.m_tokenEndMaterial = new Material((Shader)null);
		puzzle.m_glowLines_Dark = new Material((Shader)null);
		puzzle.m_attackComboBar = Make.Prefab<MeshRenderer>("AttackComboBar").gameObject;
		puzzle.m_tokenRing = Make.Prefab<MeshRenderer>("TokenRing").gameObject;
		puzzle.m_tokenRingDiamond = Make.Prefab<MeshRenderer>("TokenRingDiamond").gameObject;
		puzzle.m_audioAttackCombo = Make.Sound("AttackCombo", 1f);
		puzzle.m_audioAttackComboLarge = Make.Sound("AttackComboLarge", 1f);
		puzzle.m_audioStatusEffect = Make.Sound("StatusEffect", 1f);
		puzzle.m_audioSwapToken = new AudioClip[] { Make.Sound("SwapToken", 0.3f) };
		puzzle.m_audioCombo = new AudioClip[] { Make.Sound("Combo", 0.5f) };
		puzzle.m_audioEnemyStrike = new AudioClip[] { Make.Sound("EnemyStrike", 0.5f) };
		puzzle.m_audioElectric = new AudioClip[] { Make.Sound("Electric", 0.5f) };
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
