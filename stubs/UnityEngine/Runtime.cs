// Part of the stand-in for the Unity engine (headless): Time, Random, Debug, Application, Screen, Resources.
using System;

namespace UnityEngine
{
	/// <summary>Simulated time: each frame is 1/60 s (scaled by timeScale for deltaTime and time).</summary>
	public static class Time
	{
		internal const float FrameTime = 1f / 60f;
		static float s_deltaTime;
		static float s_time;
		static float s_realtime;
		static int s_frameCount;

		public static float timeScale = 1f;

		public static float deltaTime { get { return s_deltaTime; } }
		public static float time { get { return s_time; } }
		public static float realtimeSinceStartup { get { return s_realtime; } }
		public static int frameCount { get { return s_frameCount; } }

		internal static void Reset()
		{
			s_deltaTime = 0;
			s_time = 0;
			s_realtime = 0;
			s_frameCount = 0;
			timeScale = 1f;
		}

		internal static void Advance()
		{
			s_frameCount++;
			s_realtime += FrameTime;
			s_deltaTime = FrameTime * timeScale;
			s_time += s_deltaTime;
		}
	}

	/// <summary>Deterministic random numbers (xorshift128), seedable.</summary>
	public static class Random
	{
		static uint s_x, s_y, s_z, s_w;

		static Random()
		{
			seed = 0;
		}

		public static int seed
		{
			set
			{
				s_x = (uint)value;
				s_y = s_x * 1812433253u + 1;
				s_z = s_y * 1812433253u + 1;
				s_w = s_z * 1812433253u + 1;
			}
		}

		static uint Next()
		{
			uint t = s_x ^ (s_x << 11);
			s_x = s_y;
			s_y = s_z;
			s_z = s_w;
			s_w = s_w ^ (s_w >> 19) ^ t ^ (t >> 8);
			return s_w;
		}

		/// <summary>In [0, 1], both ends included.</summary>
		public static float value { get { return (Next() & 0x7FFFFF) / (float)0x7FFFFF; } }

		/// <summary>Max inclusive.</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		/// <summary>Max exclusive (min when max &lt;= min).</summary>
		public static int Range(int min, int max)
		{
			if (max <= min)
			{
				return min;
			}
			return min + (int)(Next() % (uint)(max - min));
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f)
					{
						return v;
					}
				}
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = insideUnitSphere;
					if (v.sqrMagnitude > 1e-4f)
					{
						return v.normalized;
					}
				}
			}
		}
	}

	/// <summary>Logging: to HeadlessPlayer.Output and HeadlessPlayer.Logs.</summary>
	public static class Debug
	{
		public static void Log(object message)
		{
			HeadlessPlayer.WriteLog(Text(message), false);
		}

		public static void LogWarning(object message)
		{
			HeadlessPlayer.WriteLog("Warning: " + Text(message), false);
		}

		public static void LogError(object message)
		{
			HeadlessPlayer.WriteLog("Error: " + Text(message), true);
		}

		public static void LogException(Exception exception)
		{
			HeadlessPlayer.WriteLog("Exception: " + exception, true);
		}

		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}
	}

	/// <summary>Platforms the game tests for.</summary>
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		LinuxPlayer = 13
	}

	/// <summary>Network reachability.</summary>
	public enum NetworkReachability
	{
		NotReachable
	}

	/// <summary>Level loading, quitting, platform.</summary>
	public static class Application
	{
		internal static bool s_quit;

		public static int targetFrameRate = -1;

		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		/// <summary>No network here; the game samples it only on iOS.</summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }

		/// <summary>Loads at the end of this frame.</summary>
		public static void LoadLevel(int index)
		{
			Engine.RequestLoad(index, index.ToString());
		}

		public static void LoadLevel(string name)
		{
			Engine.RequestLoad(Engine.SceneIndex(name), name);
		}

		/// <summary>Loads at the end of this frame, as LoadLevel.</summary>
		public static void LoadLevelAsync(string name)
		{
			LoadLevel(name);
		}

		public static void Quit()
		{
			s_quit = true;
		}
	}

	/// <summary>A screen resolution.</summary>
	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;
	}

	/// <summary>The screen: 1920x1080 unless SetResolution.</summary>
	public static class Screen
	{
		static int s_width = 1920;
		static int s_height = 1080;

		public static bool showCursor = true;
		public static bool fullScreen;

		public static int width { get { return s_width; } }
		public static int height { get { return s_height; } }

		public static Resolution currentResolution
		{
			get
			{
				Resolution r;
				r.width = 1920;
				r.height = 1080;
				r.refreshRate = 60;
				return r;
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			s_width = width;
			s_height = height;
			fullScreen = fullscreen;
		}

		internal static void Reset()
		{
			s_width = 1920;
			s_height = 1080;
			fullScreen = false;
		}
	}

	/// <summary>Assets the start registered by name.</summary>
	public static class Resources
	{
		public static Object Load(string path)
		{
			Object o;
			if (Engine.s_resources.TryGetValue(path, out o) && o)
			{
				return o;
			}
			return null;
		}

		public static void UnloadUnusedAssets()
		{
		}
	}
}
