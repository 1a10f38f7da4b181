// Part of the stand-in for the Unity engine (headless): the player that runs frames and the typed commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Drives the engine: scenes and resources registered by the start, frames of 1/60 s, input, and the
	/// typed commands (frames, wait, click, slide, key, tap, drag, find, show, labels, load, quit).
	/// </summary>
	public static class HeadlessPlayer
	{
		static GameObject s_mouseOver;

		/// <summary>Every Debug.Log/LogWarning/LogError line and logged exception, in order.</summary>
		public static List<string> Logs = new List<string>();

		public static int ErrorCount { get; private set; }
		public static bool HasQuit { get { return Application.s_quit; } }
		public static string LoadedLevelName { get { return Engine.s_loadedLevelName; } }
		public static int LoadedLevel { get { return Engine.s_loadedLevel; } }

		internal static void WriteLog(string line, bool error)
		{
			Logs.Add(line);
			if (error)
			{
				ErrorCount++;
			}
			Console.WriteLine(line);
		}

		/// <summary>Forgets every object, scene, resource, time, input, logs; reloads PlayerPrefs.</summary>
		public static void Reset()
		{
			Engine.Reset();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Physics.Reset();
			Random.seed = 0;
			Application.s_quit = false;
			AudioListener.volume = 1f;
			s_mouseOver = null;
			Logs.Clear();
			ErrorCount = 0;
			PlayerPrefs.Reload();
		}

		/// <summary>Build index = order of registration.</summary>
		public static void RegisterScene(string name, Action build)
		{
			Engine.s_scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		public static void RegisterResource(string name, Object asset)
		{
			Engine.s_resources[name] = asset;
		}

		/// <summary>An asset GameObject: out of the scene, no messages; Instantiate copies it in.</summary>
		public static GameObject CreatePrefab(string name)
		{
			return new GameObject(name, true);
		}

		/// <summary>Loads build index 0 and runs one frame.</summary>
		public static void Boot()
		{
			if (Engine.s_scenes.Count == 0)
			{
				throw new InvalidOperationException("No scene registered");
			}
			Engine.LoadNow(0);
			Step(1);
		}

		public static void Step(int frames)
		{
			for (int i = 0; i < frames && !HasQuit; i++)
			{
				Frame();
			}
		}

		public static void Wait(float seconds)
		{
			Step((int)Math.Round(seconds * 60f));
		}

		/// <summary>One frame, in Unity's order.</summary>
		static void Frame()
		{
			Time.Advance();
			Input.NextFrame();
			if (Time.deltaTime > 0)
			{
				// FixedUpdate and the physics step run exactly once per frame here, over that
				// frame's deltaTime, and are skipped when it is zero, whereas Unity runs
				// FixedUpdate on a fixed timestep (0.02 s by default), so it may run several times
				// or not at all in one frame.
				Engine.CallAll("FixedUpdate");
				Physics.Step(Time.deltaTime);
			}
			MouseMessages();
			Engine.RunStarts();
			Engine.CallAll("Update");
			Engine.ResumeCoroutines();
			foreach (Animation a in Object.FindObjectsOfType(typeof(Animation)))
			{
				if (a.enabled && !a.m_destroyed)
				{
					a.Advance(Time.deltaTime);
				}
			}
			Engine.CallAll("LateUpdate");
			Engine.CallAll("OnGUI");
			Engine.ProcessDestroys();
			Engine.DoPendingLoad();
		}

		/// <summary>OnMouseEnter/Over/Exit on the collider under the mouse (ray from Camera.main).</summary>
		static void MouseMessages()
		{
			// Only OnMouseEnter, OnMouseOver and OnMouseExit are sent here; Unity also sends
			// OnMouseDown, OnMouseDrag, OnMouseUp and OnMouseUpAsButton from the mouse button, and
			// none of these reach scripts in this stub.
			GameObject hit = null;
			Camera cam = Camera.main;
			RaycastHit info;
			if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out info))
			{
				hit = info.collider.gameObject;
			}
			if (s_mouseOver != hit)
			{
				if (s_mouseOver != null)
				{
					Engine.Send(s_mouseOver, "OnMouseExit", null);
				}
				if (hit != null)
				{
					Engine.Send(hit, "OnMouseEnter", null);
				}
				s_mouseOver = hit;
			}
			if (hit != null)
			{
				Engine.Send(hit, "OnMouseOver", null);
			}
		}

		// ---- input ----

		public static void MouseDown(Vector2 position)
		{
			Input.SetMouse(position);
			Input.SetKey(KeyCode.Mouse0, true);
		}

		public static void MouseMove(Vector2 position)
		{
			Input.SetMouse(position);
		}

		public static void MouseUp()
		{
			Input.SetKey(KeyCode.Mouse0, false);
		}

		/// <summary>Mouse at the point, button down a frame, up the next.</summary>
		public static void Tap(float x, float y)
		{
			MouseDown(new Vector2(x, y));
			Step(1);
			MouseUp();
			Step(1);
		}

		/// <summary>Down at 1 (a frame), moves over 10 frames to 2, up (a frame).</summary>
		public static void Drag(float x1, float y1, float x2, float y2)
		{
			MouseDown(new Vector2(x1, y1));
			Step(1);
			for (int i = 1; i <= 10; i++)
			{
				float t = i / 10f;
				MouseMove(new Vector2(x1 + (x2 - x1) * t, y1 + (y2 - y1) * t));
				Step(1);
			}
			MouseUp();
			Step(1);
		}

		/// <summary>Down one frame, up the next.</summary>
		public static void Key(KeyCode key)
		{
			Input.SetKey(key, true);
			Step(1);
			Input.SetKey(key, false);
			Step(1);
		}

		/// <summary>NGUI: OnPress(true), OnPress(false), OnClick on the active object of that name, then a frame.</summary>
		public static bool Click(string name)
		{
			GameObject go = FindByName(name);
			if (go == null)
			{
				return false;
			}
			Engine.Send(go, "OnPress", true);
			Engine.Send(go, "OnPress", false);
			Engine.Send(go, "OnClick", null);
			Step(1);
			return true;
		}

		/// <summary>Sets sliderValue of the object's UISlider, then a frame.</summary>
		public static bool Slide(string name, float value)
		{
			GameObject go = FindByName(name);
			UISlider slider = go != null ? go.GetComponent<UISlider>() : null;
			if (slider == null)
			{
				return false;
			}
			slider.sliderValue = value;
			Step(1);
			return true;
		}

		/// <summary>Active scene objects with that name or tag.</summary>
		public static List<GameObject> Find(string nameOrTag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.activeInHierarchy && (go.name == nameOrTag || go.tag == nameOrTag))
				{
					list.Add(go);
				}
			}
			return list;
		}

		/// <summary>Camera.main.WorldToScreenPoint of the object (its position if there is no main camera).</summary>
		public static Vector3 ScreenPoint(GameObject go)
		{
			Camera cam = Camera.main;
			return cam != null ? cam.WorldToScreenPoint(go.transform.position) : go.transform.position;
		}

		static GameObject FindByName(string name)
		{
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.activeInHierarchy && go.name == name)
				{
					return go;
				}
			}
			return null;
		}

		// ---- typed commands ----

		/// <summary>The loop of the start: one command a line, each answer printed; ends on quit or end of input.</summary>
		public static void Run(TextReader input, TextWriter output)
		{
			string line;
			while (!HasQuit && (line = input.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0)
				{
					continue;
				}
				output.WriteLine(Execute(line));
				output.Flush();
			}
		}

		/// <summary>One typed command; returns the answer.</summary>
		public static string Execute(string line)
		{
			line = line.Trim();
			int space = line.IndexOf(' ');
			string cmd = space < 0 ? line : line.Substring(0, space);
			string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
			string[] args = rest.Length == 0 ? new string[0] : rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			try
			{
				switch (cmd)
				{
					case "frames":
						{
							int n;
							if (args.Length != 1 || !int.TryParse(args[0], out n) || n < 0)
							{
								return "usage: frames N";
							}
							Step(n);
							return Status("ran " + n + " frames");
						}
					case "wait":
						{
							float s;
							if (args.Length != 1 || !TryFloat(args[0], out s) || s < 0)
							{
								return "usage: wait SECONDS";
							}
							Wait(s);
							return Status("waited " + args[0] + " s");
						}
					case "click":
						if (rest.Length == 0)
						{
							return "usage: click NAME";
						}
						return Click(rest) ? Status("clicked " + rest) : "no active object named " + rest;
					case "slide":
						{
							float v;
							int cut = rest.LastIndexOf(' ');
							if (cut < 0 || !TryFloat(rest.Substring(cut + 1), out v))
							{
								return "usage: slide NAME VALUE";
							}
							string name = rest.Substring(0, cut).Trim();
							GameObject go = FindByName(name);
							if (go == null)
							{
								return "no active object named " + name;
							}
							if (!Slide(name, v))
							{
								return "no slider on " + name;
							}
							return Status("slid " + name + " to " + v.ToString(CultureInfo.InvariantCulture));
						}
					case "key":
						{
							KeyCode key;
							if (args.Length != 1 || !Enum.TryParse(rest, true, out key) || !Enum.IsDefined(typeof(KeyCode), key))
							{
								return "unknown key: " + rest;
							}
							Key(key);
							return Status("pressed " + key);
						}
					case "tap":
						{
							float x, y;
							if (args.Length != 2 || !TryFloat(args[0], out x) || !TryFloat(args[1], out y))
							{
								return "usage: tap X Y";
							}
							Tap(x, y);
							return Status("tapped " + Fmt(x) + " " + Fmt(y));
						}
					case "drag":
						{
							float x1, y1, x2, y2;
							if (args.Length != 4 || !TryFloat(args[0], out x1) || !TryFloat(args[1], out y1) || !TryFloat(args[2], out x2) || !TryFloat(args[3], out y2))
							{
								return "usage: drag X1 Y1 X2 Y2";
							}
							Drag(x1, y1, x2, y2);
							return Status("dragged");
						}
					case "find":
						return FindCommand(rest);
					case "show":
						return ShowCommand(rest);
					case "labels":
						return LabelsCommand();
					case "load":
						return LoadCommand(rest);
					case "quit":
						Application.Quit();
						return "bye";
					default:
						return "unknown command: " + line;
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return "error: " + e.Message;
			}
		}

		static bool TryFloat(string s, out float f)
		{
			return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);
		}

		static string Fmt(float f)
		{
			return f.ToString("0.##", CultureInfo.InvariantCulture);
		}

		static string Status(string what)
		{
			return what + " (scene " + LoadedLevelName + ", time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + ")";
		}

		static string FindCommand(string nameOrTag)
		{
			if (nameOrTag.Length == 0)
			{
				return "usage: find NAME|TAG";
			}
			List<GameObject> found = Find(nameOrTag);
			if (found.Count == 0)
			{
				return "no active object named or tagged " + nameOrTag;
			}
			StringBuilder sb = new StringBuilder();
			foreach (GameObject go in found)
			{
				Vector3 p = ScreenPoint(go);
				if (sb.Length > 0)
				{
					sb.Append('\n');
				}
				sb.Append(go.name).Append(" [").Append(go.tag).Append("] at ").Append(Fmt(p.x)).Append(' ').Append(Fmt(p.y));
				// What the screen shows of it: the mesh of the object or of its renderer child.
				foreach (MeshFilter filter in go.GetComponentsInChildren<MeshFilter>())
				{
					if (filter.sharedMesh != null)
					{
						sb.Append(" shows ").Append(filter.sharedMesh.name);
						break;
					}
				}
			}
			return sb.ToString();
		}

		static string ShowCommand(string name)
		{
			if (name.Length == 0)
			{
				return "usage: show NAME";
			}
			GameObject go = FindByName(name);
			if (go == null)
			{
				return "no active object named " + name;
			}
			StringBuilder sb = new StringBuilder();
			sb.Append(go.name).Append(" tag=").Append(go.tag).Append(" position=").Append(go.transform.position);
			foreach (Component c in new List<Component>(go.m_components))
			{
				sb.Append('\n').Append(c.GetType().Name).Append(':');
				if (c is Behaviour)
				{
					sb.Append("\n  enabled = ").Append(((Behaviour)c).enabled);
				}
				for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public))
					{
						sb.Append("\n  ").Append(f.Name).Append(" = ").Append(Describe(() => f.GetValue(c)));
					}
					foreach (PropertyInfo p in t.GetProperties(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public))
					{
						if (!p.CanRead || p.GetIndexParameters().Length > 0 || p.GetGetMethod() == null
							|| (t.Assembly == typeof(Object).Assembly && (p.Name == "material" || p.Name == "materials" || p.Name == "mesh")))
						{
							continue;
						}
						sb.Append("\n  ").Append(p.Name).Append(" = ").Append(Describe(() => p.GetValue(c)));
					}
				}
			}
			return sb.ToString();
		}

		static string Describe(Func<object> get)
		{
			try
			{
				return Format(get(), 0);
			}
			catch (Exception e)
			{
				Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
				return "<" + inner.GetType().Name + ">";
			}
		}

		static string Format(object v, int depth)
		{
			if (v == null)
			{
				return "null";
			}
			Object o = v as Object;
			if ((object)o != null)
			{
				return o ? "\"" + o.name + "\" (" + o.GetType().Name + ")" : "null";
			}
			if (v is string)
			{
				return "\"" + ((string)v).Replace("\n", "\\n") + "\"";
			}
			if (v is float)
			{
				return ((float)v).ToString(CultureInfo.InvariantCulture);
			}
			IEnumerable e = v as IEnumerable;
			if (e != null && depth == 0)
			{
				List<string> items = new List<string>();
				int count = 0;
				foreach (object item in e)
				{
					if (count++ < 10)
					{
						items.Add(Format(item, depth + 1));
					}
				}
				return "[" + string.Join(", ", items) + (count > 10 ? ", ... (" + count + ")" : "") + "]";
			}
			return Convert.ToString(v, CultureInfo.InvariantCulture);
		}

		static string LabelsCommand()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.m_components)
				{
					string text;
					if (c is TextMesh)
					{
						text = ((TextMesh)c).text;
					}
					else if (go.GetComponent<UILabel>() == c)
					{
						text = ((UILabel)c).text;
					}
					else
					{
						continue;
					}
					if (sb.Length > 0)
					{
						sb.Append('\n');
					}
					sb.Append(go.name).Append(": ").Append(text.Replace("\n", "\\n"));
				}
			}
			return sb.Length > 0 ? sb.ToString() : "no labels";
		}

		/// <summary>Loads the scene (by name or build index) at the end of a frame, then runs one more frame.</summary>
		static string LoadCommand(string scene)
		{
			int index = Engine.SceneIndex(scene);
			int asIndex;
			if (index < 0 && int.TryParse(scene, out asIndex) && asIndex >= 0 && asIndex < Engine.s_scenes.Count)
			{
				index = asIndex;
			}
			if (index < 0)
			{
				return "unknown scene: " + scene;
			}
			Application.LoadLevel(index);
			Step(2);
			return Status("loaded " + Engine.s_scenes[index].Key);
		}
	}
}
