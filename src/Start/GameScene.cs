using System.Collections.Generic;
using UnityEngine;
using Make = Build;

/// <summary>
/// GameScene01_PC built in code: the manager object (GameManager, PuzzleManager, EncounterManager,
/// PartyManager and UIManager with the clips the code plays on it), the board the tokens scroll on,
/// the party and enemy places, the HUD, and the encounter plan; and the resources the game loads by
/// name (GenericToken, GenericToken_ColorBlind, the hard-mode EnemyTokens/...).
/// Its public pieces are shared with the tutorial scene (TutorialScene.cs), and its enemy prefabs
/// with the main menu's bestiary.
/// </summary>
public static class GameScene
{
	static readonly string[] s_classes = { "Fighter", "Mage", "Healer", "Archer" };
	static readonly GameStats.CharacterStats[] s_heroTypes = { GameStats.CharacterStats.Fighter, GameStats.CharacterStats.Mage, GameStats.CharacterStats.Healer, GameStats.CharacterStats.Archer };
	static readonly Token.TokenType[] s_strikers = { Token.TokenType.Fighter, Token.TokenType.Mage, Token.TokenType.Healer, Token.TokenType.Archer };
	static readonly Token.TokenType[] s_skulls = { Token.TokenType.FighterSkull, Token.TokenType.MageSkull, Token.TokenType.HealerSkull, Token.TokenType.ArcherSkull };
	static readonly Token.TokenType[] s_xpTokens = { Token.TokenType.FighterXP, Token.TokenType.MageXP, Token.TokenType.HealerXP, Token.TokenType.ArcherXP };

	/// <summary>
	/// The hard-mode hexes Enemy.Awake loads (EnemyTokens/Specials/NAMEToken_NHP), with their special
	/// types, in the order of their stat types from ArmorPierceHex.
	/// </summary>
	static readonly string[] s_hardTokens =
	{
		"ArmorPierce", "Blind", "Bomb", "Critical", "Freeze", "Haste", "LifeSteal", "Poison", "Restore", "Silence", "Wall", "Weak"
	};

	static readonly Token.SpecialType[] s_hardTypes =
	{
		Token.SpecialType.ArmorPierce, Token.SpecialType.Blind, Token.SpecialType.Bomb, Token.SpecialType.CriticalStrike,
		Token.SpecialType.Freeze, Token.SpecialType.Haste, Token.SpecialType.LifeSteal, Token.SpecialType.Poison,
		Token.SpecialType.Restore, Token.SpecialType.Silence, Token.SpecialType.Wall, Token.SpecialType.Weaken
	};

	/// <summary>
	/// The four hero prefabs in party order (Fighter, Mage, Healer, Archer): the class script, its
	/// clips (attack deals the damage), face and body, and its token prefabs (charger, static
	/// charger, cursed striker, cursed charger, XP token, striker).
	/// </summary>
	public static GameObject[] HeroPrefabs()
	{
		Fighter fighter = Hero<Fighter>(HeadlessPlayer.CreatePrefab("Fighter"), 0, "special02Start", "special02End");
		fighter.m_jumpParticle = Particle("JumpParticle");
		Make.Clip(fighter.gameObject, "special02Start", 0.5f, Make.Event(0f, "AnimEvent_Jump", 0));
		Make.Clip(fighter.gameObject, "special02End", 0.5f, Make.Event(0.5f, "AnimEvent_Jump", 1));
		Mage mage = Hero<Mage>(HeadlessPlayer.CreatePrefab("Mage"), 1, "special01Start", "special02Start", "special03Start");
		mage.m_skill1CastParticle = mage.m_skill2CastParticle = mage.m_skill3CastParticle = Particle("CastParticle");
		mage.m_skill1Shockwave = Particle("Shockwave");
		mage.m_bodyCenter = Make.Object("BodyCenter", mage.transform).transform;
		mage.gameObject.AddComponent<CameraShake>();
		mage.m_transumteParticle = Particle("TransmuteParticle");
		mage.m_audioTransmute = Make.Sound("Transmute", 0.5f);
		Make.Clip(mage.gameObject, "special01Start", 1f, Make.Event(0.5f, "AnimEvent_Stomp"));
		Healer healer = Hero<Healer>(HeadlessPlayer.CreatePrefab("Healer"), 2, "special01Start", "special02Start", "special03Start");
		healer.m_skill1CastParticle = healer.m_skill2CastParticle = healer.m_skill3CastParticle = Particle("CastParticle");
		Archer archer = Hero<Archer>(HeadlessPlayer.CreatePrefab("Archer"), 3, "specialStart", "specialEnd", "fireSpecial");
		archer.m_arrow = Particle("Arrow");
		archer.m_audioFireSpecialArrow = new AudioClip[] { Make.Sound("FireSpecialArrow", 0.5f) };
		SpecialArrow arrow = Make.Prefab<SpecialArrow>("SpecialArrow");
		arrow.gameObject.tag = "SpecialArrow";
		arrow.gameObject.AddComponent<SphereCollider>().isTrigger = true;
		arrow.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		arrow.transform.position = new Vector3(0f, 0f, 8.5f);
		archer.m_specialArrow = arrow.gameObject;
		GameObject[] heroes = { fighter.gameObject, mage.gameObject, healer.gameObject, archer.gameObject };
		for (int i = 0; i < 3; i++)
		{
			Make.Clip(heroes[i], "attack", 0.6f, Make.Event(0.3f, "DoDamage"));
		}
		Make.Clip(archer.gameObject, "attack", 0.6f, Make.Event(0.2f, "SpawnArrow"), Make.Event(0.3f, "DoDamage"));
		return heroes;
	}

	/// <summary>
	/// Hero script T of party place i on the object: stats, face and body, tokens, and its clips
	/// but attack.
	/// </summary>
	static T Hero<T>(GameObject go, int i, params string[] specialClips) where T : Character
	{
		string name = s_classes[i];
		T hero = go.AddComponent<T>();
		hero.m_heroType = s_heroTypes[i];
		hero.m_baseHealth = 100;
		hero.m_baseDamage = 10;
		hero.m_maxShieldAmnt = 50;
		hero.m_audioAttack = new AudioClip[] { Make.Sound(name + "Attack", 0.5f) };
		hero.m_FX = new Renderer[0];
		hero.subMeshes = new Renderer[0];
		hero.instantiateFX = new GameObject[0];
		hero.dissolveRenderer = Body(hero.transform);
		hero.m_faceFilter = Make.Add<MeshFilter>("Face", hero.transform);
		hero.m_faceFilter.gameObject.AddComponent<MeshRenderer>();
		hero.m_faceMeshes = Meshes(name + "Face", 7);
		go.AddComponent<AudioSource>();
		go.AddComponent<ParticleToggle>().m_emitters = new ParticleEmitter[0];

		Token.TokenType striker = s_strikers[i];
		hero.m_baseToken = Template(name + "Charger", striker + 1, GameStats.TokenStats.HeroCharger);
		hero.m_staticBaseToken = Template(name + "StaticCharger", striker + 1, GameStats.TokenStats.StaticCharger);
		hero.m_staticBaseToken.m_canMove = false;
		hero.m_playerSkull = Template(name + "CursedStriker", s_skulls[i], GameStats.TokenStats.CursedStriker);
		hero.m_skullBaseToken = Template(name + "CursedCharger", striker + 1, GameStats.TokenStats.CursedCharger);
		hero.m_skullBaseToken.m_isPlayerBaseSkull = true;
		hero.m_XPToken = Template(name + "XPToken", s_xpTokens[i], GameStats.TokenStats.Booster);
		hero.m_attackToken = Template(name + "Striker", striker, GameStats.TokenStats.HeroStriker);

		foreach (string clip in specialClips)
		{
			Make.Clip(go, clip, 1f);
		}
		foreach (string clip in new string[] { "idle", "run", "getHit", "getReady", "victory", "reviveNormal", "standToWeak", "death" })
		{
			Make.Clip(go, clip, 1f);
		}
		go.animation["run"].wrapMode = WrapMode.Loop;
		return hero;
	}

	/// <summary>
	/// The body renderer a character tints and dissolves, with its (blank) material.
	/// </summary>
	static MeshRenderer Body(Transform parent)
	{
		MeshRenderer body = Make.Add<MeshRenderer>("Body", parent);
		body.sharedMaterial = Material("Body");
		return body;
	}

	/// <summary>
	/// A token prefab the board dresses its pooled tokens with: its type, stat type and mesh.
	/// </summary>
	public static Token Template(string name, Token.TokenType type, GameStats.TokenStats stat)
	{
		Token token = Make.Prefab<Token>(name);
		token.m_type = type;
		token.m_tokenStatType = stat;
		token.m_mesh = new Mesh();
		token.m_mesh.name = name;
		return token;
	}

	/// <summary>
	/// The pooled token (GenericToken): the Token with its collider (tag Token), select clip, sounds,
	/// and the renderer child it moves.
	/// </summary>
	public static GameObject GenericToken(string name)
	{
		Token token = Make.Prefab<Token>(name);
		token.gameObject.tag = "Token";
		token.gameObject.AddComponent<SphereCollider>();
		token.gameObject.AddComponent<AudioSource>();
		Make.Clip(token.gameObject, "TokenSelect", 0.3f);
		token.m_audioGlassShatter = new AudioClip[] { Make.Sound("GlassShatter", 0.5f) };
		token.m_audioStoneShatter = new AudioClip[] { Make.Sound("StoneShatter", 0.5f) };
		token.m_renderer = Make.Add<MeshFilter>("TokenRenderer", token.transform);
		token.m_renderer.gameObject.AddComponent<MeshRenderer>().sharedMaterial = Material(name);
		token.m_renderer.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		return token.gameObject;
	}

	/// <summary>
	/// An enemy prefab of class T: its stats, clips (death ends the encounter), skull tokens and hexes.
	/// </summary>
	public static T Enemy<T>(string name, GameStats.EnemyStats type, int health, int damage, params Token[] hexes) where T : Enemy
	{
		T enemy = Make.Prefab<T>(name);
		enemy.m_enemyType = type;
		enemy.m_baseHealth = health;
		enemy.m_baseDamage = damage;
		enemy.m_attackToken = Template(name + "Skull", Token.TokenType.Enemy, GameStats.TokenStats.EnemyStriker);
		enemy.m_staticAttackToken = Template(name + "StaticSkull", Token.TokenType.Enemy, GameStats.TokenStats.EnemyStriker);
		enemy.m_staticAttackToken.m_canMove = false;
		enemy.m_specialTokenList = hexes;
		enemy.dissolveRenderer = Body(enemy.transform);
		enemy.subMeshes = new Renderer[0];
		enemy.m_hexParticles = new GameObject[0];
		enemy.m_getHit = new AudioClip[] { Make.Sound(name + "Hit", 0.5f) };
		enemy.m_audioHex = Make.Sound(name + "Hex", 0.5f);
		enemy.m_art = new MeshRenderer[0];
		enemy.m_endlessCharacters = new Animation[0];
		enemy.gameObject.AddComponent<AudioSource>();
		foreach (string clip in new string[] { "idle", "getReady", "getHit", "attack", "hex" })
		{
			Make.Clip(enemy.gameObject, clip, 1f);
		}
		Make.Clip(enemy.gameObject, "death", 2f, Make.Event(2f, "EndEncounter"));
		return enemy;
	}

	/// <summary>
	/// An enemy hex token: its special type, stat type and hit points.
	/// </summary>
	public static Token Hex(string name, Token.SpecialType special, GameStats.TokenStats stat, int hp)
	{
		Token hex = Template(name, Token.TokenType.EnemySpecial, stat);
		hex.m_specialType = special;
		hex.m_maxHP = hp;
		return hex;
	}

	/// <summary>
	/// The sphere that destroys, shatters or bombs the tokens it touches; its clip ends it. It is
	/// centred far under the board, so it reaches every token on it while its top stays below the
	/// tokens the camera's rays hit.
	/// </summary>
	public static GameObject DestroyCollider()
	{
		TokenDestroyCollider destroyer = Make.Prefab<TokenDestroyCollider>("TokenDestroyCollider");
		SphereCollider sphere = destroyer.gameObject.AddComponent<SphereCollider>();
		sphere.isTrigger = true;
		sphere.center = new Vector3(0f, -300f, 0f);
		sphere.radius = 300.2f;
		sphere.enabled = false;
		destroyer.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		Make.Clip(destroyer.gameObject, "TokenDestroy", 0.5f, Make.Event(0.5f, "DestroyComplete"));
		return destroyer.gameObject;
	}

	/// <summary>
	/// The damage and heal number: digit meshes ("0".."9", "+") in five slots; its clip ends it.
	/// </summary>
	public static GameObject DamageRoll()
	{
		DamageGUI roll = Make.Prefab<DamageGUI>("DamageRoll");
		roll.m_meshList = Meshes("", 10, "+");
		roll.m_numSlots = Slots("Digit", roll.transform, 5);
		Make.Clip(roll.gameObject, "DamageRoll", 1f, Make.Event(1f, "AnimDone"));
		return roll.gameObject;
	}

	/// <summary>
	/// The status text over a hero.
	/// </summary>
	public static GameObject StatusRoll()
	{
		StatusRoll roll = Make.Prefab<StatusRoll>("StatusRoll");
		roll.m_textMesh = roll.gameObject.AddComponent<TextMesh>();
		return roll.gameObject;
	}

	/// <summary>
	/// The combo multiplier popup ("x", digits, point).
	/// </summary>
	public static AttackModText ModText()
	{
		AttackModText text = Make.Add<AttackModText>("ModText", null);
		text.m_meshList = Meshes("", 10, "x", ".");
		text.m_numSlots = Slots("ModDigit", text.transform, 4);
		Make.Clip(text.gameObject, "ModRoll", 1f, Make.Event(1f, "AnimDone"));
		return text;
	}

	/// <summary>
	/// A blank particle prefab.
	/// </summary>
	public static GameObject Particle(string name)
	{
		return HeadlessPlayer.CreatePrefab(name);
	}

	/// <summary>
	/// count blank particle prefabs.
	/// </summary>
	public static GameObject[] Particles(string name, int count)
	{
		GameObject[] particles = new GameObject[count];
		for (int i = 0; i < count; i++)
		{
			particles[i] = Particle(name + i);
		}
		return particles;
	}

	/// <summary>
	/// The special ability of a class (0 to 3) at skill level 1 to 3, tagged as the code compares it:
	/// its window (timer bar, and the buttons the special takes) and what acts in it (the fighter's
	/// attacks, the reaper, the archer's target).
	/// </summary>
	static GameObject SpecialPrefab(int hero, int level)
	{
		string tag = s_classes[hero] + "Special0" + level;
		SpecialAbility special = Make.Prefab<SpecialAbility>(tag);
		special.gameObject.tag = tag;
		special.m_class = (Character.Class)hero;
		special.m_clearBoard = hero != 1;
		GameObject window = HeadlessPlayer.CreatePrefab(tag + "Window");
		Make.Object("Timer_Parent", window.transform);
		List<GameObject> objects = new List<GameObject> { window };
		int buttons = hero == 0 || (hero == 2 && level == 2) ? 1 : hero == 2 ? 4 : 0;
		for (int i = 0; i < buttons; i++)
		{
			SpecialClick click = Make.Add<SpecialClick>("SpecialButton" + i, window.transform);
			click.m_buttonNum = i;
		}
		if (hero == 0)
		{
			objects.Add(FighterAttacks(level));
		}
		else if (hero == 2 && level == 2)
		{
			HealerSpecial02 reaper = Make.Prefab<HealerSpecial02>("Reaper");
			reaper.transform.position = new Vector3(-4.27f, 0f, 0.5f);
			reaper.dissolveRenderer = Body(reaper.transform);
			reaper.subMeshes = new Renderer[0];
			Make.Clip(reaper.gameObject, "attack", 0.5f);
			Make.Clip(reaper.gameObject, "death", 1f);
			objects.Add(reaper.gameObject);
		}
		else if (hero == 3)
		{
			Target target = Make.Prefab<Target>("Target");
			target.m_targetType = level;
			target.m_hitParticle = Particle("TargetHitParticle");
			target.m_audioHit = Make.Sound("TargetHit", 0.5f);
			target.gameObject.AddComponent<SphereCollider>().isTrigger = true;
			target.transform.position = new Vector3(4f, 0f, 5f);
			objects.Add(target.gameObject);
		}
		special.m_specialObjects = objects.ToArray();
		return special.gameObject;
	}

	/// <summary>
	/// The fighter's special attacks: it jumps in, strikes in a loop (a window for the critical
	/// press, then the hit) and, for 01 and 03, jumps out when the timer ends.
	/// </summary>
	static GameObject FighterAttacks(int level)
	{
		GameObject go = HeadlessPlayer.CreatePrefab("FighterSpecialAttacks");
		go.AddComponent<CameraShake>();
		AnimationEvent[] strike = { Make.Event(0.05f, "AnimEvent_DoWindow", 0), Make.Event(0.1f, "AnimEvent_DoWindow", 1) };
		AnimationEvent[] jumpIn = { Make.Event(0.4f, "AnimEvent_Land"), Make.Event(0.5f, "AnimEvent_StartAttacking") };
		if (level == 1)
		{
			FighterSpecial01 attacks = go.AddComponent<FighterSpecial01>();
			attacks.m_landParticle = Particle("LandParticle");
			Make.Clip(go, "jumpIn", 0.5f, jumpIn);
			Make.Clip(go, "special01", 0.1f, strike);
			go.animation["special01"].wrapMode = WrapMode.Loop;
		}
		else if (level == 2)
		{
			go.AddComponent<FighterSpecial02>();
			Make.Clip(go, "special02", 1f, Make.Event(0.3f, "AnimEvent_DoWindow", 0), Make.Event(0.5f, "AnimEvent_DoWindow", 1),
				Make.Event(0.6f, "AnimEvent_DoDamage"), Make.Event(0.65f, "AnimEvent_CheckEnemy"));
			go.animation["special02"].wrapMode = WrapMode.Loop;
		}
		else
		{
			FighterSpecial03 attacks = go.AddComponent<FighterSpecial03>();
			attacks.m_landParticle = Particle("LandParticle");
			Make.Clip(go, "jumpIn", 0.5f, jumpIn);
			for (int i = 1; i <= 6; i++)
			{
				Make.Clip(go, "frenzyAttack0" + i, 0.5f, Make.Event(0.2f, "AnimEvent_DoWindow", 0), Make.Event(0.4f, "AnimEvent_DoWindow", 1), Make.Event(0.5f, "AnimEvent_StartAttacking"));
			}
		}
		if (level != 2)
		{
			Make.Clip(go, "jumpOut", 0.5f, Make.Event(0.5f, "EndSpecial"));
		}
		go.animation.playAutomatically = true;
		return go;
	}

	public static void Build()
	{
		Camera camera = MainCamera();
		GameObject manager = Make.Object("GameManager", null);
		GameManager game = manager.AddComponent<GameManager>();
		PuzzleManager puzzle = manager.AddComponent<PuzzleManager>();
		EncounterManager encounters = manager.AddComponent<EncounterManager>();
		PartyManager party = manager.AddComponent<PartyManager>();
		UIManager ui = manager.AddComponent<UIManager>();
		manager.AddComponent<AudioSource>();
		Clips(manager);

		game.m_partyManager = puzzle.m_partyManager = party;
		game.m_puzzleManager = party.m_puzzleManager = puzzle;
		game.m_encounterManager = puzzle.m_encounterManager = encounters;
		game.m_uiManager = ui;
		puzzle.m_gameManager = party.m_gameManager = game;
		game.m_inputManager = Make.Add<InputManager>("InputManager", null);
		game.m_settingsLoaderOBJ = Make.Prefab<SettingsLoader>("SettingsLoader").gameObject;

		AudioManager audio = Make.Add<AudioManager>("AudioManager", null);
		audio.m_BattleMusic = Make.Add<AudioSource>("BattleMusic", audio.transform);
		audio.m_BonusModeMusic = Make.Add<AudioSource>("BonusModeMusic", audio.transform);
		audio.m_BattleMusic.gameObject.tag = audio.m_BonusModeMusic.gameObject.tag = "music";
		audio.m_audioSources = Make.Object("SFX", audio.transform);
		audio.m_audioSources.AddComponent<AudioSource>();

		Tokens();

		Board(puzzle);
		Input(game);
		Party(party, ui);
		Plan(encounters);
		Hud(game, ui, camera);
		GameSceneMenus.Build(game, camera);
	}

	/// <summary>
	/// The camera over the board, looking down; orthographic, as every camera the start builds.
	/// </summary>
	public static Camera MainCamera()
	{
		Camera camera = Make.Add<Camera>("Main Camera", null);
		camera.gameObject.tag = "MainCamera";
		camera.transform.position = new Vector3(2.35f, 20f, 4.85f);
		camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		return camera;
	}

	/// <summary>
	/// The TokenManager with the particles it spawns for the tokens.
	/// </summary>
	public static TokenManager Tokens()
	{
		TokenManager tokens = Make.Add<TokenManager>("TokenManager", null);
		tokens.m_tokenDestroyParticle = Particle("TokenDestroyParticle");
		tokens.m_tokenCreateParticle = Particle("TokenCreateParticle");
		tokens.m_tokenStarburstParticle = Particle("TokenStarburstParticle");
		tokens.m_tokenSkullDestroyParticle = Particle("TokenSkullDestroyParticle");
		tokens.m_tokenArmorHitParticle = Particle("TokenArmorHitParticle");
		return tokens;
	}

	/// <summary>
	/// The clips played on the manager object, with the events the code continues in: the intro and
	/// the transitions (the party runs, the enemy comes, the banner, the encounter starts) and the
	/// attack combos (lines, multiplier, the attack, back to play).
	/// </summary>
	static void Clips(GameObject manager)
	{
		List<AnimationEvent> run = new List<AnimationEvent>();
		run.Add(Make.Event(0f, "AnimEvent_PlayTransitionEffect"));
		run.Add(Make.Event(0.05f, "StartRunning"));
		run.Add(Make.Event(0.1f, "StartTransition"));
		Make.Clip(manager, "IntroTransition", 3.5f, Arrive(run, true, 2f, "StartEncounter", 0));
		Make.Clip(manager, "SaveGameTransitionNormal", 3f, Arrive(run, true, -1f, "StartEncounter", 0));
		Make.Clip(manager, "EncounterTransition", 11.5f, Arrive(run, false, 10f, "ChangePuzzleState", (int)PuzzleManager.PuzzleState.NormalMode));
		run.Add(Make.Event(5f, "NextBG"));
		Make.Clip(manager, "BGTransition", 11.5f, Arrive(run, false, 10f, "ChangePuzzleState", (int)PuzzleManager.PuzzleState.NormalMode));
		Make.Clip(manager, "AttackCombo", 1f, Combo("AnimEventExecuteAttack"));
		Make.Clip(manager, "EnemyAttackCombo", 1f, Combo("AnimEventExecuteEnemyAttack"));
	}

	/// <summary>
	/// The arrival after the run (held from its start if hold): the enemy spawns at spawnAt (below 0:
	/// already there) and is checked for new tokens, the party stops, the banner, then the encounter
	/// starts and play goes on.
	/// </summary>
	static AnimationEvent[] Arrive(List<AnimationEvent> run, bool hold, float spawnAt, string start, int state)
	{
		List<AnimationEvent> events = new List<AnimationEvent>(run);
		float t = spawnAt < 0 ? 1.5f : spawnAt;
		if (hold)
		{
			events.Add(Make.Event(0.15f, "AnimEventHold", 0f));
		}
		if (spawnAt >= 0)
		{
			events.Add(Make.Event(t, "SpawnEnemies"));
			events.Add(Make.Event(t + 0.05f, "AnimEvent_CheckForNewTokens"));
		}
		events.Add(Make.Event(t + 0.5f, "StopRunning"));
		events.Add(Make.Event(t + 0.55f, "EndTransition"));
		events.Add(Make.Event(t + 1f, "BattleStartBanner"));
		events.Add(Make.Event(t + 1.45f, "AnimEventHold", 1f));
		events.Add(Make.Event(t + 1.5f, start, state));
		return events.ToArray();
	}

	static AnimationEvent[] Combo(string execute)
	{
		return new AnimationEvent[]
		{
			Make.Event(0.05f, "AnimEventDrawAttackComboLines"),
			Make.Event(0.1f, "AnimEventToggleModText", 0f),
			Make.Event(0.6f, execute),
			Make.Event(0.65f, "AnimEventRemoveAttackComboLines"),
			Make.Event(0.7f, "AnimEventHold", 1f)
		};
	}

	/// <summary>
	/// The board of a puzzle manager (PuzzleManager or TutorialPuzzleManager: their fields have one
	/// name): four spawn points on the right (row 0 on top, the party's order), the spacer, the end
	/// on the left with each row's end animation, the blank token, the combo art and sounds.
	/// </summary>
	public static void Stream(dynamic puzzle)
	{
		Transform[] spawns = new Transform[4];
		Transform[] ends = new Transform[4];
		for (int row = 0; row < 4; row++)
		{
			spawns[row] = Make.Place("TokenSpawn0" + row, new Vector3(10.7f, 0f, 6.35f - row));
			ends[row] = Make.Place("TokenEnd0" + row, new Vector3(-6f, 0f, 6.35f - row));
			ends[row].gameObject.AddComponent<MeshFilter>();
			ends[row].gameObject.AddComponent<MeshRenderer>();
			Make.Clip(ends[row].gameObject, "TokenEnd", 0.5f);
			Make.Clip(ends[row].gameObject, "TokenEnd_Enemy", 0.5f);
		}
		puzzle.m_tokenSpawns = spawns;
		puzzle.m_tokenEndAnims = ends;
		puzzle.m_tokenSpacer = Make.Place("TokenSpacer", spawns[0].position);
		puzzle.m_boardEnd = Make.Place("BoardEnd", new Vector3(-6f, 0f, 4.85f));
		puzzle.m_tokenDestroyCollider = DestroyCollider();
		puzzle.m_blankToken = Template("BlankToken", Token.TokenType.Blank, GameStats.TokenStats.NotTracked);
		puzzle.m_modText = ModText();
		puzzle.m_tokenEndMaterial = Material("TokenEnd");
		puzzle.m_glowLines_Dark = Material("GlowLinesDark");
		puzzle.m_attackComboBar = Make.Prefab<MeshRenderer>("AttackComboBar").gameObject;
		puzzle.m_tokenRing = Make.Prefab<MeshRenderer>("TokenRing").gameObject;
		puzzle.m_tokenRingDiamond = Make.Prefab<MeshRenderer>("TokenRingDiamond").gameObject;
		puzzle.m_strikerParticles = Particles("StrikerParticle", 5);
		puzzle.m_shatterParticles = Particles("ShatterParticle", 5);
		puzzle.m_audioAttackCombo = Make.Sound("AttackCombo", 1f);
		puzzle.m_audioAttackComboLarge = Make.Sound("AttackComboLarge", 1f);
		puzzle.m_audioStatusEffect = Make.Sound("StatusEffect", 1f);
		puzzle.m_audioSwapToken = new AudioClip[] { Make.Sound("SwapToken", 0.3f) };
		puzzle.m_audioCombo = new AudioClip[] { Make.Sound("Combo", 0.5f) };
		puzzle.m_audioEnemyStrike = new AudioClip[] { Make.Sound("EnemyStrike", 0.5f) };
		puzzle.m_audioElectric = new AudioClip[] { Make.Sound("Electric", 0.5f) };
	}

	/// <summary>
	/// The game's board: the stream, the enemy's place, the barrier, the garbage tokens, the super
	/// striker, the frozen mesh, the dark rings and the specials' UI.
	/// </summary>
	static void Board(PuzzleManager puzzle)
	{
		Stream(puzzle);
		puzzle.m_enemySpawns = new Transform[] { Make.Place("EnemySpawn", new Vector3(7f, 0f, 8.5f)) };
		puzzle.m_tokenMoveBarrier = Particle("TokenMoveBarrier");
		puzzle.m_garbageToken = Template("GarbageToken", Token.TokenType.EnemyBase, GameStats.TokenStats.EnemyCharger);
		puzzle.m_garbageStaticToken = Template("GarbageStaticToken", Token.TokenType.EnemyBase, GameStats.TokenStats.StaticCharger);
		puzzle.m_garbageStaticToken.m_canMove = false;
		puzzle.m_superStriker = Template("SuperStriker", Token.TokenType.PlayerSpecial, GameStats.TokenStats.SuperStriker).gameObject;
		puzzle.m_frozenMesh = new Mesh();
		puzzle.m_tokenRing_Dark = Material("TokenRingDark");
		puzzle.m_tokenRing_Diamond_Dark = Material("TokenRingDiamondDark");
		puzzle.m_tokenRing_Square_Dark = Material("TokenRingSquareDark");
		puzzle.m_tokenRingSquare = Make.Prefab<MeshRenderer>("TokenRingSquare").gameObject;
		puzzle.m_specialsUI = new GameObject[13];
		Transform specials = Make.Object("SpecialsUI", null).transform;
		for (int i = 0; i < 13; i++)
		{
			puzzle.m_specialsUI[i] = Make.Object("SpecialUI" + i, specials);
			puzzle.m_specialsUI[i].SetActive(false);
		}
		puzzle.m_audioArmorHit = Make.Sound("ArmorHit", 0.5f);
		puzzle.m_superStrikerCreate = Make.Sound("SuperStrikerCreate", 1f);
	}

	/// <summary>
	/// What a game manager (GameManager or TutorialManager: their fields have one name) draws the
	/// selection and hover with, its damage roll and destroy sphere, and its sounds.
	/// </summary>
	public static void Feedback(dynamic manager)
	{
		manager.m_tokenDestroyCollider = DestroyCollider();
		manager.m_damageRoll = DamageRoll();
		manager.m_fingerForce = Make.Place("FingerForce", Vector3.one * 20);
		Transform highlight = Make.Place("MouseHighlight", Vector3.one * 100);
		highlight.gameObject.AddComponent<MeshRenderer>();
		manager.m_mouseHighlight = highlight;
		manager.m_mouseSelectCircle = Material("SelectCircle");
		manager.m_mouseSelectDiamond = Material("SelectDiamond");
		manager.m_mouseSelectSquare = Material("SelectSquare");
		manager.m_mouseSelectHex = Material("SelectHex");
		manager.m_lineRenderer01 = Make.Add<LineRenderer>("Line01", null);
		manager.m_lineRenderer02 = Make.Add<LineRenderer>("Line02", null);
		manager.m_comboMat = Material("Combo");
		manager.m_swapMat = Material("Swap");
		Transform[] caps = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			caps[i] = Make.Place("LineCap0" + i, Vector3.one * 20);
			caps[i].gameObject.AddComponent<MeshRenderer>();
		}
		manager.m_lineCaps = caps;
		manager.m_audioDissolve = Make.Sound("Dissolve", 1f);
		manager.m_audioLevelUp = new AudioClip[] { Make.Sound("LevelUp", 1f) };
		manager.m_audioSelect = new AudioClip[] { Make.Sound("Select", 0.2f) };
	}

	/// <summary>
	/// The level-up animation of each hero, on the PartyManager or the TutorialManager.
	/// </summary>
	public static void LevelUps(dynamic owner)
	{
		owner.m_LVLUP_Fighter = Make.Clip(Make.Object("LVLUP_Fighter", null), "LevelUp", 1f);
		owner.m_LVLUP_Mage = Make.Clip(Make.Object("LVLUP_Mage", null), "LevelUp", 1f);
		owner.m_LVLUP_Healer = Make.Clip(Make.Object("LVLUP_Healer", null), "LevelUp", 1f);
		owner.m_LVLUP_Archer = Make.Clip(Make.Object("LVLUP_Archer", null), "LevelUp", 1f);
	}

	/// <summary>
	/// The game manager's feedback, its status roll and the sounds of the battles.
	/// </summary>
	static void Input(GameManager game)
	{
		Feedback(game);
		game.m_statusRoll = StatusRoll();
		game.m_audioTokenSelect = Make.Sound("TokenSelect", 0.2f);
		game.m_audioBattleStart = Make.Sound("BattleStart", 2f);
		game.m_audioBattleStartBoss = Make.Sound("BattleStartBoss", 2f);
		game.m_audioTransition = Make.Sound("Transition", 1f);
		game.m_audioDissolveBoss = Make.Sound("DissolveBoss", 1f);
	}

	/// <summary>
	/// The party: the hero prefabs at their places (left, over the board), the effects the party
	/// manager spawns, and the level-up animations.
	/// </summary>
	static void Party(PartyManager party, UIManager ui)
	{
		party.m_partyGO = HeroPrefabs();
		party.m_charSpawn = new Transform[4];
		ui.m_charDamageRoll = new Transform[4];
		for (int i = 0; i < 4; i++)
		{
			party.m_charSpawn[i] = Make.Place(s_classes[i] + "Spawn", new Vector3(-4.5f + 1.5f * i, 0f, 8.5f));
			ui.m_charDamageRoll[i] = Make.Place(s_classes[i] + "DamageRoll", new Vector3(-4.5f + 1.5f * i, 1f, 9.5f));
		}
		ParticleToggle runParticles = Make.Add<ParticleToggle>("RunParticles", null);
		runParticles.m_emitters = new ParticleEmitter[] { runParticles.gameObject.AddComponent<ParticleEmitter>() };
		runParticles.m_emitters[0].emit = false;
		party.m_runParticles = new ParticleToggle[] { runParticles };
		party.m_shield = Particle("Shield");
		party.m_wall = Particle("Wall");
		party.m_wall.AddComponent<Wall>();
		party.m_hitParticle = Particle("HitParticle");
		party.m_validWindowParticle = Particle("ValidWindowParticle");
		party.m_criticalHitParticle = Particle("CriticalHitParticle");
		party.m_reviveParticle = Particle("ReviveParticle");
		party.m_healParticle = Particle("HealParticle");
		party.m_shieldCreateParticle = Particle("ShieldCreateParticle");
		party.m_shieldChargeParticle = Particle("ShieldChargeParticle");
		party.m_shieldShatterParticle = Particle("ShieldShatterParticle");
		party.m_poisonDOTParticle = Particle("PoisonParticle");
		party.m_lifeStealDOTParticle = Particle("LifeStealParticle");
		party.m_audioRevive = Make.Sound("Revive", 1f);
		party.m_audioHeal = Make.Sound("Heal", 1f);
		party.m_audioShieldCreate = Make.Sound("ShieldCreate", 1f);
		party.m_audioShieldCharge = Make.Sound("ShieldCharge", 1f);
		party.m_audioRunning = Make.Sound("Running", 1f);
		party.m_audioKO = Make.Sound("KO", 1f);
		party.m_audioPoisonHit = Make.Sound("PoisonHit", 0.5f);
		party.m_audioLifeStealHit = Make.Sound("LifeStealHit", 0.5f);
		LevelUps(party);
	}

	/// <summary>
	/// The enemy prefabs, the game's and the main menu's bestiary's: the rat, the wolf, the boss,
	/// and Endless's Betrayed, four dark heroes that come back stronger instead of dying.
	/// </summary>
	public static Enemy[] EnemyPrefabs()
	{
		GiantRat rat = Enemy<GiantRat>("GiantRat", GameStats.EnemyStats.Skweek, 40, 10);
		Wolf wolf = Enemy<Wolf>("Wolf", GameStats.EnemyStats.NightEyes, 60, 12,
			Hex("PoisonHex", Token.SpecialType.Poison, GameStats.TokenStats.PoisonHex, 1));
		Lagomorph lagomorph = Enemy<Lagomorph>("Lagomorph", GameStats.EnemyStats.Lagomorph, 100, 15,
			Hex("BlindHex", Token.SpecialType.Blind, GameStats.TokenStats.BlindHex, 1),
			Hex("FreezeHex", Token.SpecialType.Freeze, GameStats.TokenStats.FreezeHex, 1));
		lagomorph.m_HardModeAttackHPMod = 1;
		lagomorph.m_HardModeHexHPMod = 1;
		Enemy betrayed = Enemy<Enemy>("Betrayed", GameStats.EnemyStats.Betrayed, 100, 10,
			Hex("RestoreHex", Token.SpecialType.Restore, GameStats.TokenStats.RestoreHex, 1));
		betrayed.m_endless = true;
		betrayed.m_endlessCharacters = new Animation[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject dark = Make.Object("Dark" + s_classes[i], betrayed.transform);
			Hero<Character>(dark, i);
			betrayed.m_endlessCharacters[i] = Make.Clip(dark, "attack", 0.6f);
		}
		return new Enemy[] { rat, wolf, lagomorph, betrayed };
	}

	/// <summary>
	/// The encounter plan: the rat from the first bank, the wolf from the second (with a new
	/// background), then the boss. Endless draws from the last bank: the Betrayed.
	/// </summary>
	static void Plan(EncounterManager encounters)
	{
		Enemy[] enemies = EnemyPrefabs();
		encounters.m_encounterList = new EncounterManager.NewEncounter[3];
		for (int i = 0; i < 3; i++)
		{
			encounters.m_encounterList[i] = new EncounterManager.NewEncounter();
			encounters.m_encounterList[i].encounterLevel = i + 1;
			encounters.m_encounterList[i].bossLevel = 1;
		}
		encounters.m_encounterList[1].changeBackground = true;
		encounters.m_encounterList[2].isBossFight = true;
		encounters.m_encounterBank = new EncounterManager.EncounterBank[3];
		encounters.m_bossEncounterBank = new EncounterManager.EncounterBank[1];
		GameObject[] banks =
		{
			Encounter("RatEncounter", enemies[0], null), Encounter("WolfEncounter", enemies[1], null),
			Encounter("BetrayedEncounter", enemies[3], "Boss"), Encounter("LagomorphEncounter", enemies[2], "Boss")
		};
		for (int i = 0; i < 4; i++)
		{
			EncounterManager.EncounterBank bank = new EncounterManager.EncounterBank();
			bank.encounters = new GameObject[] { banks[i] };
			if (i < 3)
			{
				encounters.m_encounterBank[i] = bank;
			}
			else
			{
				encounters.m_bossEncounterBank[0] = bank;
			}
		}
	}

	/// <summary>
	/// An encounter prefab with one enemy, scrolling at the speed its curves hold; a boss fight if
	/// bossLevel is given.
	/// </summary>
	static GameObject Encounter(string name, Enemy enemy, string bossLevel)
	{
		Encounter encounter = Make.Prefab<Encounter>(name);
		encounter.m_enemyList = new GameObject[] { enemy.gameObject };
		encounter.m_patternList = new Pattern[0];
		encounter.m_tokenSpeed = 1.4f;
		encounter.m_bossFightLevel = bossLevel;
		return encounter.gameObject;
	}

	/// <summary>
	/// The HUD: each hero's panel (health and energy bars, level digits, status icon, its three
	/// special buttons), the enemy's damage place and status icons, the battle banner and the combo
	/// portraits.
	/// </summary>
	static void Hud(GameManager game, UIManager ui, Camera camera)
	{
		Transform[] panels = HeroPanels(ui);
		ui.m_statusEffectRenderers = new Renderer[4];
		Button[][] buttons = new Button[4][];
		for (int i = 0; i < 4; i++)
		{
			string name = s_classes[i];
			ui.m_statusEffectRenderers[i] = Icon(name + "Status", panels[i]);
			buttons[i] = new Button[3];
			for (int level = 0; level < 3; level++)
			{
				Button button = Make.Add<Button>(name + "Special" + (level + 1), null);
				button.transform.position = new Vector3(-5f + 1.4f * (3 * i + level), 0f, 1.5f);
				button.gameObject.tag = "Button";
				button.gameObject.AddComponent<BoxCollider>();
				button.gameObject.AddComponent<MeshFilter>();
				button.gameObject.AddComponent<MeshRenderer>();
				Make.Clip(button.gameObject, "TokenStarBurst", 0.5f);
				button.m_class = (Character.Class)i;
				button.m_skillLevel = level + 1;
				button.m_minLevel = 1 + level;
				button.m_specialAbility = SpecialPrefab(i, level + 1);
				buttons[i][level] = button;
			}
		}
		ui.m_FighterSpecials = buttons[0];
		ui.m_MageSpecials = buttons[1];
		ui.m_HealerSpecials = buttons[2];
		ui.m_ArcherSpecials = buttons[3];
		ui.m_statusEffectMats = new Material[7];
		for (int i = 0; i < 7; i++)
		{
			ui.m_statusEffectMats[i] = Material(((Actor.StatusEffect)(i + 1)).ToString());
		}
		ui.m_enemyDamageRoll = new Transform[] { Make.Place("EnemyDamageRoll", new Vector3(7f, 1f, 9.5f)) };
		ui.m_skillActiveParticle = Particle("SkillActiveParticle");
		ui.m_skillActivateParticle = Particle("SkillActivateParticle");
		ui.m_audioSpecialUnlocked = Make.Sound("SpecialUnlocked", 1f);
		ui.m_audioSpecialActive = Make.Sound("SpecialActive", 1f);

		Transform enemyPanel = Make.Place("EnemyPanel", new Vector3(7f, 0f, 9.5f));
		game.m_poisonIcon_Enemy = Icon("EnemyPoison", enemyPanel);
		game.m_weakIcon_Enemy = Icon("EnemyWeak", enemyPanel);
		game.m_armorPierceIcon_Enemy = Icon("EnemyArmorPierce", enemyPanel);

		BattleStartBanner banner = Make.Add<BattleStartBanner>("BattleStartBanner", null);
		banner.gameObject.AddComponent<AudioSource>();
		banner.m_meshList = Meshes("", 10, "Boss");
		banner.m_numSlots = Slots("BannerDigit", banner.transform, 3);
		banner.m_miscMeshList = Slots("BannerText", banner.transform, 1);
		Make.Clip(banner.gameObject, "BattleStartBanner", 2f, Make.Event(2f, "AnimDone"));
		game.m_battleBanner = banner;

		AttackComboPortraits portraits = Make.Add<AttackComboPortraits>("AttackComboPortraits", null);
		Make.Clip(portraits.gameObject, "AttackComboPortraits", 1f);
		Make.Clip(portraits.gameObject, "AttackComboSlash", 0.5f);
		portraits.gameObject.AddComponent<CameraShake>().m_camera = camera.gameObject;
		portraits.m_BG = Make.Object("PortraitsBG", portraits.transform);
		portraits.m_BGWhite = Make.Object("PortraitsBGWhite", portraits.transform);
		portraits.m_portraits = new UISprite[4];
		for (int i = 0; i < 4; i++)
		{
			portraits.m_portraits[i] = Make.Add<UISprite>("Portrait" + i, portraits.transform);
			portraits.m_portraits[i].gameObject.SetActive(false);
		}
		portraits.m_BG.SetActive(false);
		portraits.m_BGWhite.SetActive(false);
		portraits.m_slash = Make.Prefab<MeshRenderer>("Slash").gameObject;
		portraits.m_slashMaterials = new Material[] { Material("SlashFighter"), Material("SlashMage"), Material("SlashHealer"), Material("SlashArcher") };
		portraits.m_audio = new AudioClip[] { Make.Sound("ComboPortraits", 1f) };
		portraits.m_slashAudio = new AudioClip[] { Make.Sound("Slash", 0.5f) };
	}

	/// <summary>
	/// Each hero's panel of the HUD (in the game and the tutorial): its health and energy bars, and
	/// its level digits in the level bounce.
	/// </summary>
	public static Transform[] HeroPanels(UIManager ui)
	{
		Transform[] panels = new Transform[4];
		ui.m_healthBars = new Transform[4];
		ui.m_energyBars = new Transform[4];
		ui.m_levelBounce = new Animation[4];
		ui.m_numberList = Meshes("", 10);
		ui.m_cursors2x = new Texture2D[0];
		MeshFilter[][] levels = new MeshFilter[4][];
		for (int i = 0; i < 4; i++)
		{
			string name = s_classes[i];
			panels[i] = Make.Place(name + "Panel", new Vector3(-4.5f + 1.5f * i, 0f, 9.5f));
			ui.m_healthBars[i] = Make.Object(name + "Health", panels[i]).transform;
			ui.m_energyBars[i] = Make.Object(name + "Energy", panels[i]).transform;
			ui.m_levelBounce[i] = Make.Clip(Make.Object(name + "Level", panels[i]), "LevelBounce", 0.5f);
			levels[i] = Slots(name + "LevelDigit", ui.m_levelBounce[i].transform, 2);
		}
		ui.m_numSlotsFighter = levels[0];
		ui.m_numSlotsMage = levels[1];
		ui.m_numSlotsHealer = levels[2];
		ui.m_numSlotsArcher = levels[3];
		return panels;
	}

	/// <summary>
	/// A status icon: hidden until a status shows it, bouncing when it does.
	/// </summary>
	static MeshRenderer Icon(string name, Transform parent)
	{
		MeshRenderer icon = Make.Add<MeshRenderer>(name, parent);
		icon.enabled = false;
		Make.Clip(icon.gameObject, "IconBounce", 0.5f);
		return icon;
	}

	/// <summary>
	/// A blank material of that name.
	/// </summary>
	public static Material Material(string name)
	{
		Material material = new Material((Shader)null);
		material.name = name;
		return material;
	}

	/// <summary>
	/// count blank meshes named prefix + index, then one named each extra.
	/// </summary>
	static Mesh[] Meshes(string prefix, int count, params string[] extra)
	{
		Mesh[] meshes = new Mesh[count + extra.Length];
		for (int i = 0; i < meshes.Length; i++)
		{
			meshes[i] = new Mesh();
			meshes[i].name = i < count ? prefix + i : extra[i - count];
		}
		return meshes;
	}

	/// <summary>
	/// count mesh slots (filter and renderer) under the parent.
	/// </summary>
	static MeshFilter[] Slots(string name, Transform parent, int count)
	{
		MeshFilter[] slots = new MeshFilter[count];
		for (int i = 0; i < count; i++)
		{
			slots[i] = Make.Add<MeshFilter>(name + i, parent);
			slots[i].gameObject.AddComponent<MeshRenderer>();
		}
		return slots;
	}

	public static void RegisterResources()
	{
		HeadlessPlayer.RegisterResource("GenericToken", GenericToken("GenericToken"));
		HeadlessPlayer.RegisterResource("GenericToken_ColorBlind", GenericToken("GenericToken_ColorBlind"));
		for (int hp = 1; hp <= 3; hp++)
		{
			HeadlessPlayer.RegisterResource("EnemyTokens/SkullToken_" + hp + "HP", Skull("SkullToken_" + hp + "HP", hp, true));
			HeadlessPlayer.RegisterResource("EnemyTokens/SkullTokenStatic_" + hp + "HP", Skull("SkullTokenStatic_" + hp + "HP", hp, false));
			for (int i = 0; i < s_hardTokens.Length; i++)
			{
				// Only Haste, Silence and Wall have a 1 HP hex.
				if (hp > 1 || s_hardTypes[i] == Token.SpecialType.Haste || s_hardTypes[i] == Token.SpecialType.Silence || s_hardTypes[i] == Token.SpecialType.Wall)
				{
					string name = s_hardTokens[i] + "Token_" + hp + "HP";
					HeadlessPlayer.RegisterResource("EnemyTokens/Specials/" + name, Hex(name, s_hardTypes[i], GameStats.TokenStats.ArmorPierceHex + i, hp).gameObject);
				}
			}
		}
	}

	static GameObject Skull(string name, int hp, bool canMove)
	{
		Token skull = Template(name, Token.TokenType.Enemy, hp > 1 ? GameStats.TokenStats.ArmoredStriker : GameStats.TokenStats.EnemyStriker);
		skull.m_maxHP = hp;
		skull.m_canMove = canMove;
		return skull.gameObject;
	}
}
