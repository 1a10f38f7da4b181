// Part of the stand-in for the Unity engine (headless): keyboard and mouse state set by the driver.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>The key codes the game names, and the left mouse button (Unity's names and values).</summary>
	public enum KeyCode
	{
		Escape = 27,
		B = 98,
		Q = 113,
		T = 116,
		Mouse0 = 323
	}

	/// <summary>Phase of a touch.</summary>
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	/// <summary>A touch (there are none here).</summary>
	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>Keys and mouse: held state set by the driver, Down/Up for the one frame they changed.</summary>
	public static class Input
	{
		static HashSet<KeyCode> s_wanted = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_now = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_before = new HashSet<KeyCode>();
		static Vector3 s_mouse;
		static Vector3 s_wantedMouse;

		public static Vector3 mousePosition { get { return s_mouse; } }
		public static int touchCount { get { return 0; } }

		public static Touch GetTouch(int index)
		{
			throw new System.IndexOutOfRangeException("Index out of bounds.");
		}

		public static bool GetKey(KeyCode key) { return s_now.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_now.Contains(key) && !s_before.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !s_now.Contains(key) && s_before.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		// ---- driver side ----

		internal static void SetKey(KeyCode key, bool down)
		{
			if (down)
			{
				s_wanted.Add(key);
			}
			else
			{
				s_wanted.Remove(key);
			}
		}

		internal static void SetMouse(Vector2 position)
		{
			s_wantedMouse = new Vector3(position.x, position.y, 0);
		}

		/// <summary>At the start of a frame: what the driver set becomes this frame's state.</summary>
		internal static void NextFrame()
		{
			s_before = s_now;
			s_now = new HashSet<KeyCode>(s_wanted);
			s_mouse = s_wantedMouse;
		}

		internal static void Reset()
		{
			s_wanted.Clear();
			s_now.Clear();
			s_before.Clear();
			s_mouse = Vector3.zero;
			s_wantedMouse = Vector3.zero;
		}
	}
}
