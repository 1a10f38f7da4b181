using UnityEngine;

/// <summary>
/// TutorialScene01_PC built in code.
/// </summary>
public static class TutorialScene
{
	public static void Build()
	{
	}
}
