using System;
using UnityEngine;

/// <summary>
/// The start: does what Unity's build and scenes did. It registers, in build order, every scene the
/// code loads (each one built in code with the real classes) and the resources loaded by name, then
/// runs the headless player on the typed commands of standard input.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		Register();
		HeadlessPlayer.Boot();
		HeadlessPlayer.Run(Console.In, Console.Out);
		return 0;
	}

	/// <summary>
	/// Registers the scenes in build order, as the game's level codes number them (MenuManager,
	/// LoadLevelButton, TutorialManager): 0 the splash, 1 the main menu, 2 the game scene, 3 the
	/// tutorial, 6 the intro video; the loading scene and the tutorial prompt, loaded by name, fill 4
	/// and 5. Then the resources. Tests call it after HeadlessPlayer.Reset.
	/// </summary>
	public static void Register()
	{
		HeadlessPlayer.RegisterScene("SplashScreen_PC", MenuScenes.BuildSplash);
		HeadlessPlayer.RegisterScene("MainMenu01_PC", MenuScenes.BuildMainMenu);
		HeadlessPlayer.RegisterScene("GameScene01_PC", GameScene.Build);
		HeadlessPlayer.RegisterScene("TutorialScene01_PC", TutorialScene.Build);
		HeadlessPlayer.RegisterScene("LoadingScene01_PC", MenuScenes.BuildLoading);
		HeadlessPlayer.RegisterScene("TutorialPrompt_PC", MenuScenes.BuildTutorialPrompt);
		HeadlessPlayer.RegisterScene("IntroVideo_PC", MenuScenes.BuildIntroVideo);
		MenuScenes.RegisterResources();
		GameScene.RegisterResources();
	}
}
