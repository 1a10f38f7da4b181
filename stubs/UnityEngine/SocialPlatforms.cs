// Part of the stand-in for the Unity engine (headless): Social and the achievement interface.
namespace UnityEngine.SocialPlatforms
{
	/// <summary>An achievement: id, progress in percent, completed at 100.</summary>
	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
	}

	/// <summary>The local achievement made by Social.CreateAchievement.</summary>
	internal sealed class Achievement : IAchievement
	{
		public string id { get; set; }
		public double percentCompleted { get; set; }
		public bool completed { get { return percentCompleted >= 100.0; } }
	}
}

namespace UnityEngine
{
	/// <summary>Social platform front (local only).</summary>
	public static class Social
	{
		public static SocialPlatforms.IAchievement CreateAchievement()
		{
			return new SocialPlatforms.Achievement();
		}
	}
}
