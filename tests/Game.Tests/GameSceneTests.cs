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
	/// Starts anew (the first play already made), goes from the main menu by its Play (or the given
	/// clicks) into the game scene, and runs the given seconds of it.
	/// </summary>
	static void ToGame(float seconds, params string[] menuClicks)
	{
		Player.Start();
		PlayerPrefs.SetInt("FirstPlay", 1);
		Player.Type("tap 10 10", "wait 3.5");
		foreach (string click in menuClicks.Length > 0 ? menuClicks : new[] { "PlayButton" })
		{
			Player.Type("click " + click);
		}
		for (int i = 0; i < 600 && HeadlessPlayer.LoadedLevelName != "GameScene01_PC"; i++)
		{
			HeadlessPlayer.Step(1);
		}
		Assert.Equal("GameScene01_PC", HeadlessPlayer.LoadedLevelName);
		HeadlessPlayer.Wait(seconds);
	}

	/// <summary>
	/// Just after a new column has come in, turns every token on the board blank, then lays the
	/// given fighter tokens along row 1 from the first column left of x 4; returns them.
	/// </summary>
	static Token[] Lay(params Token.TokenType[] types)
	{
		PuzzleBoard board = PuzzleManager.m_puzzleManager.puzzleBoard;
		int count = board.Tokens.Count;
		while (board.Tokens.Count == count)
		{
			HeadlessPlayer.Step(1);
		}
		Token middle = null;
		foreach (Token token in board.Tokens)
		{
			token.SetBlank();
			if (middle == null && token.transform.position.x < 4f && token.row == 1)
			{
				middle = token;
			}
		}
		Token[] laid = new Token[types.Length];
		for (int i = 0; i < types.Length; i++)
		{
			laid[i] = board.GetToken(middle.row, middle.col + i);
			if (types[i] != Token.TokenType.Blank)
			{
				Character hero = PartyManager.m_partyManager.partyList[0];
				laid[i].ReType(types[i] == Token.TokenType.FighterBase ? hero.baseToken : hero.attackToken, hero);
			}
		}
		return laid;
	}

	static string Point(Token token)
	{
		Vector3 p = HeadlessPlayer.ScreenPoint(token.gameObject);
		return p.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + p.y.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}

	static string Meshes(string slot, int count)
	{
		string text = "";
		for (int i = 0; i < count; i++)
		{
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
		Assert.Empty(HeadlessPlayer.Find("Token"));
		HeadlessPlayer.Wait(2.7f);
		Enemy rat = HeadlessPlayer.Find("GiantRat(Clone)")[0].GetComponent<Enemy>();
		Assert.Equal(40, rat.health);
		Assert.Equal("_23", Meshes("BannerDigit", 3));
		Assert.True(HeadlessPlayer.Find("Fighter(Clone)")[0].animation.IsPlaying("getReady"));
		HeadlessPlayer.Wait(2f);
		List<GameObject> tokens = HeadlessPlayer.Find("Token");
		Assert.NotEmpty(tokens);
		float x = tokens[0].transform.position.x;
		HeadlessPlayer.Wait(1f);
		Assert.Equal(x - 1.4f, tokens[0].transform.position.x, 1);
		Assert.Equal(0, HeadlessPlayer.ErrorCount);
	}

	[Fact]
	public void PressingAHeroTokenSelectsItAndDraggingOntoABlankSwapsThem()
	{
		ToGame(10f);
		Token[] laid = Lay(Token.TokenType.FighterBase, Token.TokenType.Blank);
		HeadlessPlayer.MouseDown(HeadlessPlayer.ScreenPoint(laid[0].gameObject));
		HeadlessPlayer.Step(1);
		Assert.Equal(new[] { laid[0] }, GameManager.m_gameManager.selectedTokens);
		HeadlessPlayer.MouseUp();
		HeadlessPlayer.Step(1);

		int col = laid[0].col;
		Player.Type("drag " + Point(laid[0]) + " " + Point(laid[1]));
		Assert.Equal(col + 1, laid[0].col);
		Assert.Equal(col, laid[1].col);
		Assert.Equal(Token.TokenType.FighterBase, laid[0].type);

		// a blank the path reaches, one row down and one column on, through the blank beside
		Token target = PuzzleManager.m_puzzleManager.puzzleBoard.GetToken(laid[0].row + 1, laid[0].col + 1);
		Player.Type("drag " + Point(laid[0]) + " " + Point(target));
		Assert.Equal(col + 2, laid[0].col);
		Assert.Equal(2, laid[0].row);
	}

	[Fact]
	public void ThreeChargersMakeAStrikerThreeStrikersASuperStrikerAndTappingAStrikerAttacks()
	{
		ToGame(10f);
		Token[] laid = Lay(Token.TokenType.FighterBase, Token.TokenType.FighterBase, Token.TokenType.FighterBase);
		Player.Type("tap " + Point(laid[2]));
		Assert.Equal(Token.TokenType.Fighter, laid[2].type);
		Assert.Equal(Token.TokenType.Blank, laid[0].type);
		Assert.Equal(Token.TokenType.Blank, laid[1].type);

		laid = Lay(Token.TokenType.Fighter, Token.TokenType.Fighter, Token.TokenType.Fighter);
		Player.Type("tap " + Point(laid[2]));
		Assert.Equal(Token.TokenType.PlayerSpecial, laid[2].type);

		laid = Lay(Token.TokenType.Fighter, Token.TokenType.Blank, Token.TokenType.FighterBase, Token.TokenType.FighterBase);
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
		string[][] clicks =
		{
			new[] { "PlayButton" }, new[] { "DifficultyButton", "PlayButton" },
			new[] { "DifficultyButton", "DifficultyButton", "PlayButton" }, new[] { "EndlessButton" }
		};
		string[] enemies = { "GiantRat(Clone)", "GiantRat(Clone)", "GiantRat(Clone)", "Betrayed(Clone)" };
		int[][] expected = { new[] { 40, 10, 25, 1 }, new[] { 60, 15, 37, 1 }, new[] { 60, 7, 25, 1 }, new[] { 100, 10, 25, 99 } };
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
}
