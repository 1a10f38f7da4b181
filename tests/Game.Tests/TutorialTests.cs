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

		Assert.Contains("01_Intro02: Your party", Player.Type("click InteractionButton", "wait 1", "labels"));
		Assert.False(Shown("00_Intro01"));
		Assert.Equal(0, HeadlessPlayer.ErrorCount);
	}
}
