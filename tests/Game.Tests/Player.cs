using System;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

// The engine stand-in is static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the start does, on a PlayerPrefs file of the test's own, and drives it with
/// the player's typed commands.
/// </summary>
public static class Player
{
	[DllImport("libc")]
	static extern int setenv(string name, string value, int overwrite);

	/// <summary>
	/// A fresh PlayerPrefs file (and Steam stand-in state beside it) for a test that starts anew.
	/// </summary>
	public static string NewPrefsFile()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		string file = Path.Combine(dir, "playerprefs.txt");
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", file);
		// The Steam stand-in is native code: it reads the process environment, not .NET's copy.
		setenv("PLAYERPREFS_FILE", file, 1);
		return file;
	}

	/// <summary>
	/// Starts the program on the current PlayerPrefs file (a new one unless keepPrefs) at build index 0.
	/// </summary>
	public static void Start(bool keepPrefs = false)
	{
		if (!keepPrefs || Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") == null)
		{
			NewPrefsFile();
		}
		HeadlessPlayer.Reset();
		Program.Register();
		HeadlessPlayer.Boot();
	}

	/// <summary>
	/// Starts (on a new PlayerPrefs file unless keepPrefs), taps the splash and runs until the main
	/// menu has loaded.
	/// </summary>
	public static void ToMenu(bool keepPrefs = false)
	{
		Start(keepPrefs);
		Type("tap 10 10");
		RunUntil(() => HeadlessPlayer.LoadedLevelName == "MainMenu01_PC");
	}

	/// <summary>
	/// From a start (the first play already made), types the given commands once the menu's buttons
	/// show ("click PlayButton" when none) and runs until the game scene has loaded.
	/// </summary>
	public static void ToGame(bool keepPrefs, params string[] inMenu)
	{
		ToMenu(keepPrefs);
		PlayerPrefs.SetInt("FirstPlay", 1);
		Type("wait 1.5");
		Type(inMenu.Length > 0 ? inMenu : new[] { "click PlayButton" });
		RunUntil(() => HeadlessPlayer.LoadedLevelName == "GameScene01_PC");
	}

	/// <summary>
	/// Runs frame by frame (at most ten minutes of game time) until the condition holds.
	/// </summary>
	public static void RunUntil(Func<bool> condition)
	{
		for (int i = 0; i < 36000 && !condition(); i++)
		{
			HeadlessPlayer.Step(1);
		}
		Assert.True(condition());
	}

	/// <summary>
	/// Runs typed commands, one a line, and returns their answers.
	/// </summary>
	public static string Type(params string[] commands)
	{
		string answers = "";
		foreach (string command in commands)
		{
			answers += HeadlessPlayer.Execute(command) + "\n";
		}
		return answers;
	}
}
