// Part of the stand-in for the Unity engine (headless): keyboard and mouse state set by the driver.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Key codes (Unity's names and values).</summary>
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Pause = 19,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadEnter = 271,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325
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
