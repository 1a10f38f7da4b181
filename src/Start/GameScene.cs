using UnityEngine;

/// <summary>
/// GameScene01_PC built in code, and the resources the game loads by name.
/// </summary>
public static class GameScene
{
	public static void Build()
	{
	}

	public static void RegisterResources()
	{
	}
}
