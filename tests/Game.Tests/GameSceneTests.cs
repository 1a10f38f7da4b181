/*
 * Plays GameScene01_PC headlessly: each test starts fresh through Player.ToGame, advances by
 * frames or seconds through HeadlessPlayer, and checks state through the managers' static
 * instances. Board tests share one pattern: Lay waits for a new column, blanks every token and
 * retypes a run of tokens in row 1. Point then turns a token's placement into the screen
 * coordinates that the typed tap and drag commands take. RunUntil steps frame by frame while
 * blanking every token it was not told to keep, so only the laid tokens can act. Meshes reads the
 * digit displays from the mesh names in their numbered slots.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// GameScene01_PC through the start and the player: a run begins from the main menu's Play, and
/// the board is played with presses, drags and taps at the tokens' screen points.
/// </summary>
public class GameSceneTests
{
	/// <summary>
	/// From a new start, Play in the main menu (or the given clicks), then the given seconds of the
	/// game scene.
	/// </summary>
	static void ToGame(float seconds, params string[] menuClicks)
	{
		// Each menu click becomes a typed "click" command, and no clicks gives an empty array.
		// False goes where EndOfRunTests passes its keepPrefs flag.
		Player.ToGame(false, System.Array.ConvertAll(menuClicks, click => "click " + click));
		HeadlessPlayer.Wait(seconds);
	}

	/// <summary>
	/// Just after a new column has come in, turns every token on the board blank, then lays tokens
	/// like the given ones (null: blank) for their owner along row 1 (the mage's) from its first
	/// touchable column left of x 8; returns them.
	/// </summary>
	static Token[] Lay(Actor owner, params Token[] templates)
	{
		PuzzleBoard board = PuzzleManager.m_puzzleManager.puzzleBoard;
		int count = board.Tokens.Count;
		// Steps single frames until the token count differs from the count on entry; that change
		// is the sign that a column has arrived.
		while (board.Tokens.Count == count)
		{
			HeadlessPlayer.Step(1);
		}
		Token first = null;
		foreach (Token token in board.Tokens)
		{
			// Every token is blanked first, including the ones retyped below, so the laid run is
			// all that can match or act.
			token.SetBlank();
			// The first token in board order that is in row 1, left of world x 8 and has an
			// enabled collider. If none qualifies, first stays null and the GetToken call below
			// throws.
			if (first == null && token.transform.position.x < 8f && token.row == 1 && token.collider.enabled)
			{
				first = token;
			}
		}
		Token[] laid = new Token[templates.Length];
		for (int i = 0; i < templates.Length; i++)
		{
			// The run takes consecutive columns of first's row: with first at column 3 and three
			// templates, the tokens are at columns 3, 4 and 5.
			laid[i] = board.GetToken(first.row, first.col + i);
			// A null template leaves its slot blank, which makes a gap in the run.
			if (templates[i] != null)
			{
				// The owner may be a hero or an Enemy; the rat's attack and poison tokens are laid
				// this way below.
				laid[i].ReType(templates[i], owner);
			}
		}
		return laid;
	}

	static Character Hero(int place)
	{
		// In these tests place 0 is used as the fighter and place 1 as the mage.
		return PartyManager.m_partyManager.partyList[place];
	}

	static string Point(Component component)
	{
		Vector3 p = HeadlessPlayer.ScreenPoint(component.gameObject);
		// The invariant culture keeps "." as the decimal point on any locale. A point at 512.5,
		// 300 gives "512.5 300", the form that tap and drag commands take.
		return p.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + p.y.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}

	static string Meshes(string slot, int count)
	{
		string text = "";
		for (int i = 0; i < count; i++)
		{
			// Reads the first object named slot plus index, such as BannerDigit0. A slot with no
			// mesh counts as "_", so "_23" means an empty slot 0 followed by meshes named 2 and 3.
			Mesh mesh = HeadlessPlayer.Find(slot + i)[0].GetComponent<MeshFilter>().sharedMesh;
			text += mesh != null ? mesh.name : "_";
		}
		return text;
	}

	[Fact]
	public void PlayStartsARunThePartyRunsInTheEnemyComesTheBannerShowsAndTokensScrollIn()
	{
		ToGame(0.5f);
		Assert.True(PlayerPrefs.HasKey("Seed"));
		Assert.True(HeadlessPlayer.Find("Fighter(Clone)")[0].animation.IsPlaying("run"));
		// After half a second the board has no tokens yet.
		Assert.Empty(HeadlessPlayer.Find("Token"));
		HeadlessPlayer.Wait(2.7f);
		Enemy rat = HeadlessPlayer.Find("GiantRat(Clone)")[0].GetComponent<Enemy>();
		Assert.Equal(40, rat.health);
		Assert.Equal("_23", Meshes("BannerDigit", 3));
		Assert.True(HeadlessPlayer.Find("Fighter(Clone)")[0].animation.IsPlaying("getReady"));
		HeadlessPlayer.Wait(2f);
		List<GameObject> tokens = HeadlessPlayer.Find("Token");
		Assert.NotEmpty(tokens);
		List<GameObject> shown = tokens.FindAll(go => go.GetComponent<Token>().type != Token.TokenType.Blank);
		string found = Player.Type("find Token");
		// Split gives one more piece than there are " shows " matches, so Length - 1 counts them;
		// it must equal the number of tokens that are not blank.
		Assert.Equal(shown.Count, found.Split(" shows ").Length - 1);
		Assert.Contains(" shows " + shown[0].GetComponent<Token>().m_mesh.name + "\n", found);
		float x = tokens[0].transform.position.x;
		HeadlessPlayer.Wait(1f);
		// One second later the token has moved 1.4 units left, the Normal speed in the difficulty
		// test, checked to one decimal place.
		Assert.Equal(x - 1.4f, tokens[0].transform.position.x, 1);
		Assert.Equal(0, HeadlessPlayer.ErrorCount);
	}

	[Fact]
	public void PressingAHeroTokenSelectsItAndDraggingOntoABlankSwapsThem()
	{
		ToGame(10f);
		Character fighter = Hero(0);
		Token[] laid = Lay(fighter, fighter.baseToken, null);
		// The press and the release come in separate frames, so the selection is checked while the
		// mouse is still down.
		HeadlessPlayer.MouseDown(HeadlessPlayer.ScreenPoint(laid[0].gameObject));
		HeadlessPlayer.Step(1);
		Assert.Equal(new[] { laid[0] }, GameManager.m_gameManager.selectedTokens);
		HeadlessPlayer.MouseUp();
		HeadlessPlayer.Step(1);

		int col = laid[0].col;
		Player.Type("drag " + Point(laid[0]) + " " + Point(laid[1]));
		// Dragging onto the blank beside it swaps the two tokens' columns, and the hero token
		// keeps its type.
		Assert.Equal(col + 1, laid[0].col);
		Assert.Equal(col, laid[1].col);
		Assert.Equal(Token.TokenType.FighterBase, laid[0].type);

		// a blank the path reaches, one row down and one column on, through the blank beside
		Token target = PuzzleManager.m_puzzleManager.puzzleBoard.GetToken(laid[0].row + 1, laid[0].col + 1);
		Player.Type("drag " + Point(laid[0]) + " " + Point(target));
		Assert.Equal(col + 2, laid[0].col);
		// Lay uses row 1, so one row down is row 2.
		Assert.Equal(2, laid[0].row);
	}

	[Fact]
	public void ThreeChargersMakeAStrikerThreeStrikersASuperStrikerAndTappingAStrikerAttacks()
	{
		ToGame(10f);
		Character fighter = Hero(0);
		Token[] laid = Lay(fighter, fighter.baseToken, fighter.baseToken, fighter.baseToken);
		// Tapping the last of three base tokens turns it into a Fighter token and blanks the other
		// two.
		Player.Type("tap " + Point(laid[2]));
		Assert.Equal(Token.TokenType.Fighter, laid[2].type);
		Assert.Equal(Token.TokenType.Blank, laid[0].type);
		Assert.Equal(Token.TokenType.Blank, laid[1].type);

		laid = Lay(fighter, fighter.attackToken, fighter.attackToken, fighter.attackToken);
		Player.Type("tap " + Point(laid[2]));
		Assert.Equal(Token.TokenType.PlayerSpecial, laid[2].type);

		// An attack token, a gap, then two base tokens; tapping the attack token starts the combo
		// with 1 combo point.
		laid = Lay(fighter, fighter.attackToken, null, fighter.baseToken, fighter.baseToken);
		Player.Type("tap " + Point(laid[0]));
		Assert.True(GameManager.m_gameManager.animation.IsPlaying("AttackCombo"));
		Assert.Equal(1, GameManager.m_gameManager.totalComboPoints);
		HeadlessPlayer.Step(10);
		Assert.Equal("x1.2", Meshes("ModDigit", 4));
		HeadlessPlayer.Wait(1f);
		Assert.Equal(Token.TokenType.Blank, laid[2].type);
		Assert.Equal(GameManager.GameState.Active, GameManager.m_gameManager.gameState);
	}

	[Fact]
	public void NormalHardEasyAndEndlessStartWithTheModifiersOfTheirDifficulty()
	{
		// Index i is also the expected Difficulty value: no clicks gives 0, one Difficulty click
		// gives 1, two clicks give 2, and Endless gives 3.
		string[][] clicks =
		{
			new string[0], new[] { "DifficultyButton", "PlayButton" },
			new[] { "DifficultyButton", "DifficultyButton", "PlayButton" }, new[] { "EndlessButton" }
		};
		string[] enemies = { "GiantRat(Clone)", "GiantRat(Clone)", "GiantRat(Clone)", "Betrayed(Clone)" };
		// Each row holds enemy health, enemy base damage, fighter max energy and fighter level.
		// Hard raises the rat to 60 health and 15 damage, and Endless starts the fighter at level
		// 99.
		int[][] expected = { new[] { 40, 10, 25, 1 }, new[] { 60, 15, 37, 1 }, new[] { 60, 7, 25, 1 }, new[] { 100, 10, 25, 99 } };
		// Easy's 1.05 is three quarters of the 1.4 used by the other modes.
		float[] speeds = { 1.4f, 1.4f, 1.05f, 1.4f };
		for (int i = 0; i < 4; i++)
		{
			ToGame(2.5f, clicks[i]);
			Assert.Equal((SettingsLoader.Difficulty)i, SettingsLoader.m_settingsLoader.m_difficulty);
			Enemy enemy = HeadlessPlayer.Find(enemies[i])[0].GetComponent<Enemy>();
			Character fighter = PartyManager.m_partyManager.partyList[0];
			Assert.Equal(expected[i], new[] { enemy.health, enemy.baseDamage, fighter.maxEnergy, fighter.level });
			Assert.Equal(speeds[i], EncounterManager.m_encounterManager.GetSpeed(), 3);
		}
	}

	/// <summary>
	/// Runs frame by frame (at most 10 s) until the condition holds, keeping the board blank but
	/// for the given tokens.
	/// </summary>
	static void RunUntil(System.Func<bool> condition, params Token[] keep)
	{
		// Gives up after 600 frames even if the condition never held; the Assert after the loop
		// then fails.
		for (int i = 0; i < 600 && !condition(); i++)
		{
			foreach (Token token in PuzzleManager.m_puzzleManager.puzzleBoard.Tokens)
			{
				// With an empty keep every token that is not blank is cleared. This happens before
				// each step, so tokens that scroll in cannot act.
				if (token.type != Token.TokenType.Blank && System.Array.IndexOf(keep, token) < 0)
				{
					token.SetBlank();
				}
			}
			HeadlessPlayer.Step(1);
		}
		Assert.True(condition());
	}

	[Fact]
	public void AStrikersAttackEndsInTheHerosBlowThatShowsItsDamageAndAFourHeroComboReportsItsAchievement()
	{
		ToGame(10f);
		Enemy rat = HeadlessPlayer.Find("GiantRat(Clone)")[0].GetComponent<Enemy>();
		Character fighter = Hero(0);
		Token[] laid = Lay(fighter, fighter.attackToken, null, fighter.baseToken, fighter.baseToken);
		// After 0.7 s the attack animation is playing and the rat is still at 40; 0.3 s later the
		// blow has landed, taking 40 to 27 and showing 13.
		Player.Type("tap " + Point(laid[0]), "wait 0.7");
		Assert.True(fighter.animation.IsPlaying("attack"));
		Assert.Equal(40, rat.health);
		HeadlessPlayer.Wait(0.3f);
		Assert.Equal(40 - 13, rat.health);
		Assert.Equal("13", Meshes("Digit", 2));

		laid = Lay(fighter, fighter.attackToken, Hero(1).attackToken, Hero(2).attackToken, Hero(3).attackToken);
		for (int i = 1; i < 4; i++)
		{
			// The tokens of heroes 1 to 3 are given their heroes explicitly as myChar.
			laid[i].myChar = Hero(i);
		}
		Player.Type("tap " + Point(laid[0]));
		string[] earned = null;
		// The asserts read earned right after this call, so they rely on the callback having run
		// before LoadAchievements returns.
		DalreDor.Instance.LoadAchievements(achievements => earned = System.Array.ConvertAll(achievements, a => a.id));
		Assert.Contains(DHAchievements.QUADTECH, earned);
		Assert.DoesNotContain(DHAchievements.CRITICALHIT, earned);
	}

	[Fact]
	public void EnemyTokensAtTheEndStrikeTheirRowsHeroHexesShowTheirStatusAndAHeroAtNoHealthIsKnockedOut()
	{
		ToGame(13f);
		Enemy rat = HeadlessPlayer.Find("GiantRat(Clone)")[0].GetComponent<Enemy>();
		Character mage = Hero(1);
		Token poison = ((GameObject)Resources.Load("EnemyTokens/Specials/PoisonToken_2HP")).GetComponent<Token>();
		Token[] laid = Lay(rat, rat.attackToken, poison);
		// The rat's attack token strikes row 1, the mage's, where Lay put it.
		RunUntil(() => laid[0].type == Token.TokenType.Blank, laid);
		Assert.Equal(mage.maxHealth - 10, mage.health);
		Assert.Equal(10, GameManager.m_gameManager.damageTaken);
		// The bar's x scale runs from 0.1 at no health to 15.215 at full. With a maxHealth of 100,
		// 90 health gives 0.1 + 15.115 × 0.9 = 13.7035.
		Assert.Equal(Mathf.Lerp(0.1f, 15.215f, (mage.maxHealth - 10f) / mage.maxHealth), HeadlessPlayer.Find("MageHealth")[0].transform.localScale.x, 3);

		RunUntil(() => mage.currentStatus == Actor.StatusEffect.Poison, laid);
		MeshRenderer icon = HeadlessPlayer.Find("MageStatus")[0].GetComponent<MeshRenderer>();
		Assert.True(icon.enabled);
		Assert.Equal("Poison", icon.sharedMaterial.name);
		Assert.Contains("StatusRoll(Clone): POISON", Player.Type("labels"));

		// At 5 health the next 10-damage strike knocks the mage out. damageTaken rises only from
		// 10 to 15, so it counts only the health actually lost.
		mage.health = 5;
		laid = Lay(rat, rat.attackToken);
		RunUntil(() => !mage.isAlive, laid);
		Assert.Contains(mage, PartyManager.m_partyManager.koPartyList);
		Assert.Equal(15, GameManager.m_gameManager.damageTaken);
	}

	[Fact]
	public void EnergyLightsASpecialButtonAndTappingItRunsTheSpecialToItsEndWithItsEffect()
	{
		ToGame(10f);
		Enemy rat = HeadlessPlayer.Find("GiantRat(Clone)")[0].GetComponent<Enemy>();
		Button fighterSpecial = HeadlessPlayer.Find("FighterSpecial1")[0].GetComponent<Button>();
		Assert.Equal(Button.ButtonState.Active, fighterSpecial.state);
		Player.Type("tap " + Point(fighterSpecial));
		Assert.Equal("FighterSpecial01(Clone)", PuzzleManager.m_puzzleManager.currentSpecial.name);
		Assert.Equal(Button.ButtonState.Inactive, fighterSpecial.state);
		// No tokens are kept here, so the special plays out on a blank board.
		RunUntil(() => PuzzleManager.m_puzzleManager.puzzleState == PuzzleManager.PuzzleState.NormalMode);
		Assert.True(rat.health < 40);

		// the archer's arrow, swiped from the archer at the target, weakens the enemy
		Player.Type("tap " + Point(HeadlessPlayer.Find("ArcherSpecial1")[0].transform));
		GameObject target = HeadlessPlayer.Find("Target(Clone)")[0];
		Player.Type("drag " + Point(HeadlessPlayer.Find("ArcherSpawn")[0].transform) + " " + Point(target.transform), "wait 0.5");
		Assert.True(rat.weakState);
		Assert.True(HeadlessPlayer.Find("EnemyWeak")[0].GetComponent<MeshRenderer>().enabled);
		RunUntil(() => PuzzleManager.m_puzzleManager.puzzleState == PuzzleManager.PuzzleState.NormalMode);

		Character fighter = Hero(0);
		// With energy one short of full, a single attack from a tapped attack token is enough to
		// light the special button again.
		fighter.currentEnergy = fighter.maxEnergy - 1;
		HeadlessPlayer.Wait(2.5f);
		Token[] laid = Lay(fighter, fighter.attackToken);
		Player.Type("tap " + Point(laid[0]));
		Assert.Equal(Button.ButtonState.Active, fighterSpecial.state);
	}

	[Fact]
	public void AKilledEnemyIsUnlockedBonusXPLevelsAHeroAndTheTransitionBringsTheNextEnemyBackgroundAndRunes()
	{
		ToGame(10f);
		Enemy rat = HeadlessPlayer.Find("GiantRat(Clone)")[0].GetComponent<Enemy>();
		Character fighter = Hero(0);
		// At 1 health one attack kills the rat, and the board goes to bonus mode.
		rat.health = 1;
		Token[] laid = Lay(fighter, fighter.attackToken);
		Player.Type("tap " + Point(laid[0]));
		RunUntil(() => PuzzleManager.m_puzzleManager.puzzleState == PuzzleManager.PuzzleState.BonusMode);
		Assert.True(GameStats.IsEnemyUnlocked(GameStats.EnemyStats.Skweek));
		Assert.Equal(1, PuzzleManager.m_puzzleManager.encounterNum);
		Assert.True(GameManager.m_gameManager.animation.IsPlaying("BGTransition"));

		HeadlessPlayer.Wait(2.5f);
		// Tapping the last of three XP tokens raises the fighter to level 2. That shows "02" and
		// lights the fighter's second special.
		laid = Lay(fighter, fighter.XPToken, fighter.XPToken, fighter.XPToken);
		Player.Type("tap " + Point(laid[2]));
		Assert.Equal(2, fighter.level);
		Assert.Equal("02", Meshes("FighterLevelDigit", 2));
		Assert.Equal(Button.ButtonState.Active, HeadlessPlayer.Find("FighterSpecial2")[0].GetComponent<Button>().state);

		RunUntil(() => GameManager.m_gameManager.gameState == GameManager.GameState.NewToken);
		// The next encounter brings the mountain background and the wolf, and it unlocks the
		// poison hex shown on the new-rune panel. Escape closes that panel, and after 2 s play is
		// back in normal mode.
		Assert.Single(HeadlessPlayer.Find("Standalone/BG_Mountains_PC(Clone)"));
		Assert.Single(HeadlessPlayer.Find("Wolf(Clone)"));
		Assert.True(GameStats.IsTokenUnlocked(GameStats.TokenStats.PoisonHex));
		Assert.Single(HeadlessPlayer.Find("NewTokenPanel"));
		Player.Type("key Escape", "wait 2");
		Assert.Equal(PuzzleManager.PuzzleState.NormalMode, PuzzleManager.m_puzzleManager.puzzleState);
		Assert.Equal(GameManager.GameState.Active, GameManager.m_gameManager.gameState);
	}

	[Fact]
	public void InEndlessTheEnemyComesBackStrongerInsteadOfDyingAndTheEncounterCountRises()
	{
		ToGame(2.5f, "EndlessButton");
		Player.Type("key Escape", "wait 6");
		Enemy betrayed = HeadlessPlayer.Find("Betrayed(Clone)")[0].GetComponent<Enemy>();
		// At 1 health the Betrayed should fall to the attack. Instead it comes back with 200
		// health and 20 damage, double the 100 and 10 it starts with in Endless, and the encounter
		// count goes to 1.
		betrayed.health = 1;
		Character fighter = Hero(0);
		Token[] laid = Lay(fighter, fighter.attackToken);
		Player.Type("tap " + Point(laid[0]), "wait 1");
		Assert.True(betrayed.IsAlive());
		Assert.Equal(1, PuzzleManager.m_puzzleManager.encounterNum);
		Assert.Equal(new[] { 200, 20 }, new[] { betrayed.health, betrayed.baseDamage });
		Assert.Equal(PuzzleManager.PuzzleState.NoTokens, PuzzleManager.m_puzzleManager.puzzleState);
		Player.Type("wait 1");
		// The banner shows the encounter count in its first digit slot, with the second slot
		// empty.
		Assert.Equal("1_", Meshes("BannerDigit", 2));
		Player.Type("wait 1.6");
		Assert.Equal(PuzzleManager.PuzzleState.NormalMode, PuzzleManager.m_puzzleManager.puzzleState);
	}
}
