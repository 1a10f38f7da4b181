using UnityEngine;

/// <summary>
/// The menu scenes built in code: the splash, the loading scene, the main menu, the tutorial prompt
/// and the intro video.
/// </summary>
public static class MenuScenes
{
	public static void BuildSplash()
	{
	}

	public static void BuildLoading()
	{
	}

	public static void BuildMainMenu()
	{
	}

	public static void BuildTutorialPrompt()
	{
	}

	public static void BuildIntroVideo()
	{
	}

	public static void RegisterResources()
	{
	}
}
