using UnityEngine;

/// <summary>
/// The game scene's menus built in code: the pause panel (resume, options, bestiary, restart and
/// save-and-quit), the game-over/victory panel with its stat labels and buttons, and the wipe that
/// leads out through the loading scene. Called at the end of GameScene.Build.
/// </summary>
public static class GameSceneMenus
{
	public static void Build()
	{
	}
}
