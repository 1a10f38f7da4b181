using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The tutorial (TutorialScene01_PC) through the start and the typed commands: the story's
/// messages and the interaction button, the puzzle lessons, the achievement, Back and Finish.
/// </summary>
public class TutorialTests
{
	static bool Shown(string name)
	{
		return HeadlessPlayer.Find(name).Count == 1;
	}

	/// <summary>
	/// Loads the tutorial and plays it as a player would until the condition holds (at most 300 s of
	/// play): Next when the interaction button offers it, else a click on a token the lesson asks
	/// for (XP token, striker, charger) at its screen point, then a second of play.
	/// </summary>
	static void PlayUntil(System.Func<bool> done)
	{
		Player.Start();
		Player.Type("load TutorialScene01_PC", "wait 3");
		for (int i = 0; i < 300 && !done(); i++)
		{
			if (Shown("Label") && HeadlessPlayer.Find("Label")[0].GetComponent<UILabel>().text == "Next")
			{
				Player.Type("click InteractionButton", "frames 20");
				continue;
			}
			if (TutorialManager.m_gameManager.acceptPuzzleInput && !Tap(i, t => t.isXPToken) && !Tap(i, t => t.isAttackToken && t.type != Token.TokenType.Enemy))
			{
				Tap(i, t => t.isBaseToken && t.m_canMove && !t.isPlayerBaseSkull);
			}
			Player.Type("wait 1");
		}
		Assert.True(done());
	}

	/// <summary>
	/// Clicks a token on the board of the kind asked for (the n-th, round), false when there is none.
	/// </summary>
	static bool Tap(int n, System.Predicate<Token> which)
	{
		List<Vector3> points = new List<Vector3>();
		foreach (GameObject go in HeadlessPlayer.Find("Token"))
		{
			Vector3 point = HeadlessPlayer.ScreenPoint(go);
			if (which(go.GetComponent<Token>()) && point.x > 150 && point.x < 1750)
			{
				points.Add(point);
			}
		}
		if (points.Count > 0)
		{
			HeadlessPlayer.Tap(points[n % points.Count].x, points[n % points.Count].y);
		}
		return points.Count > 0;
	}

	[Fact]
	public void OptionsTutorialButtonStartsTheStoryAndEachClickShowsTheNextMessage()
	{
		Player.Start();
		Player.Type("tap 10 10", "wait 6", "click MainMenuOptionsButton", "wait 2", "click OptionsTutorialButton", "wait 10");
		Assert.Equal("TutorialScene01_PC", HeadlessPlayer.LoadedLevelName);
		Assert.Equal(1, PlayerPrefs.GetInt("FirstPlay"));
		Assert.Equal(4, TutorialManager.m_gameManager.party.Count);
		Assert.True(Shown("00_Intro01"));

		Player.Type("wait 2");
		Assert.True(Shown("00_Intro01"));
		Assert.False(Shown("01_Intro02"));

		Assert.Contains("01_Intro02: 01_Intro02", Player.Type("click InteractionButton", "wait 1", "labels"));
		Assert.False(Shown("00_Intro01"));
		Assert.Equal(0, HeadlessPlayer.ErrorCount);
	}

	[Fact]
	public void ClickedStrikersMakeTheHeroesHitTheMonsterAndTheSkullsLessonFollows()
	{
		PlayUntil(() => TutorialManager.m_gameManager.tutorialPhase == TutorialManager.TutorialPhase.Skulls01);
		Assert.True(TutorialManager.m_gameManager.enemy.health < 400);
		Player.Type("frames 40");
		Assert.True(Shown("06_Skulls01"));
		Assert.False(Shown("05_Strikers01"));
	}

	/// <summary>
	/// Whether the Steam stand-in lists the basic-training achievement as earned.
	/// </summary>
	static bool BasicTrainingEarned()
	{
		bool earned = false;
		DalreDor.Instance.LoadAchievements(achievements => earned = System.Array.Exists(achievements, a => a.id == DHAchievements.BASICTRAINING));
		return earned;
	}

	/// <summary>
	/// Plays the whole tutorial until its last message shows: every message in order, the
	/// basic-training achievement earned; then taps Back or Finish at its screen point.
	/// </summary>
	static void PlayThroughAndTap(string leave)
	{
		List<string> shown = new List<string>();
		PlayUntil(() =>
		{
			foreach (GameObject message in TutorialManager.m_gameManager.m_messages)
			{
				if (message.activeSelf && !shown.Contains(message.name))
				{
					shown.Add(message.name);
				}
			}
			return Shown(leave);
		});
		Assert.Equal(System.Array.ConvertAll(TutorialManager.m_gameManager.m_messages, message => message.name), shown.ToArray());
		Assert.True(BasicTrainingEarned());
		Vector3 point = HeadlessPlayer.ScreenPoint(HeadlessPlayer.Find(leave)[0]);
		Player.Type("tap " + point.x + " " + point.y, "frames 2");
	}

	[Fact]
	public void FinishOfTheLastMessageLeavesToTheMainMenu()
	{
		PlayThroughAndTap("Finish");
		Player.RunUntil(() => HeadlessPlayer.LoadedLevelName == "MainMenu01_PC");
		Assert.Equal(0, HeadlessPlayer.ErrorCount);
	}

	[Fact]
	public void BackOfTheLastMessageLeavesToTheSplashAndTheStoreStillShowsItsOverlaysAndTakesTheScore()
	{
		PlayThroughAndTap("Back");
		Assert.Equal("SplashScreen_PC", HeadlessPlayer.LoadedLevelName);
		Player.Type("tap 10 10");
		Player.RunUntil(() => HeadlessPlayer.LoadedLevelName == "MainMenu01_PC");
		HeadlessPlayer.Logs.Clear();
		Player.Type("wait 1.5", "click MainMenuLeaderboardsButton", "click MainMenuAchievementsButton");
		Assert.Contains("Leaderboards overlay displayed!", HeadlessPlayer.Logs);
		Assert.Contains("Achievements overlay displayed!", HeadlessPlayer.Logs);
		Player.Type("click PlayButton");
		Player.RunUntil(() => HeadlessPlayer.LoadedLevelName == "GameScene01_PC");
		Player.Type("wait 4");
		EndOfRunTests.PartyFalls();
		Assert.Contains("score " + MenuManager.m_menuManager.score + " Battle Results Leaderboard", EndOfRunTests.Store());
		Assert.Equal(0, HeadlessPlayer.ErrorCount);
	}
}
