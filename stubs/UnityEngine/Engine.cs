// Part of the stand-in for the Unity engine (headless): the object registry, messages, activation,
// destruction, coroutines and scene loading. Internal: the game sees only Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The engine's state and the machinery behind the public API.</summary>
	internal static class Engine
	{
		internal static List<GameObject> s_objects = new List<GameObject>();
		internal static List<Object> s_pendingDestroy = new List<Object>();
		internal static List<Coroutine> s_coroutines = new List<Coroutine>();
		internal static List<KeyValuePair<string, Action>> s_scenes = new List<KeyValuePair<string, Action>>();
		internal static Dictionary<string, Object> s_resources = new Dictionary<string, Object>();
		internal static bool s_deferring;
		internal static int s_loadedLevel = -1;
		internal static string s_loadedLevelName = "";
		internal static int s_pendingLoad = -1;
		static int s_order;
		static Dictionary<Type, Dictionary<string, MethodInfo>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		internal static void Reset()
		{
			// What is forgotten compares equal to null, so singletons of an earlier run read as gone.
			foreach (GameObject go in s_objects)
			{
				go.m_destroyed = true;
				foreach (Component c in go.m_components)
				{
					c.m_destroyed = true;
				}
			}
			s_objects.Clear();
			s_pendingDestroy.Clear();
			s_coroutines.Clear();
			s_scenes.Clear();
			s_resources.Clear();
			s_deferring = false;
			s_loadedLevel = -1;
			s_loadedLevelName = "";
			s_pendingLoad = -1;
			s_order = 0;
		}

		internal static void Register(GameObject go)
		{
			go.m_order = s_order++;
			s_objects.Add(go);
		}

		/// <summary>A snapshot of the live scene objects (no prefabs) in creation order.</summary>
		internal static List<GameObject> SceneObjects()
		{
			List<GameObject> list = new List<GameObject>(s_objects.Count);
			foreach (GameObject go in s_objects)
			{
				if (!go.m_isAsset && !go.m_destroyed)
				{
					list.Add(go);
				}
			}
			return list;
		}

		internal static void CollectHierarchy(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform c in go.transform.m_children)
			{
				if (!c.m_gameObject.m_destroyed)
				{
					CollectHierarchy(c.m_gameObject, into);
				}
			}
		}

		internal static void MakeAsset(GameObject go)
		{
			List<GameObject> all = new List<GameObject>();
			CollectHierarchy(go, all);
			foreach (GameObject g in all)
			{
				g.m_isAsset = true;
			}
		}

		static bool Receives(GameObject go)
		{
			return (object)go != null && !go.m_isAsset && !go.m_destroyed && !s_deferring;
		}

		static bool IsEnabled(Component c)
		{
			Behaviour b = c as Behaviour;
			return (object)b == null || b.m_enabled;
		}

		// ---- components and activation ----

		internal static Component AddComponent(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = go;
			go.m_components.Add(c);
			if (Receives(go) && go.activeInHierarchy)
			{
				Wake(c);
			}
			return c;
		}

		/// <summary>Awake once, then OnEnable if enabled.</summary>
		internal static void Wake(Component c)
		{
			if (!c.m_awoken)
			{
				c.m_awoken = true;
				if (c is MonoBehaviour)
				{
					Invoke(c, "Awake", null);
				}
			}
			if (!c.m_destroyed && IsEnabled(c) && c.m_gameObject.activeInHierarchy)
			{
				Enable(c);
			}
		}

		static void Enable(Component c)
		{
			c.OnEngineEnable();
			if (c is MonoBehaviour)
			{
				Invoke(c, "OnEnable", null);
			}
		}

		static void Disable(Component c)
		{
			if (c is MonoBehaviour)
			{
				Invoke(c, "OnDisable", null);
			}
			c.OnEngineDisable();
		}

		/// <summary>go's own flag (or parent) changed: every object below that follows it flips.</summary>
		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			ActivationChangedSingle(go, nowActive);
			foreach (Transform child in new List<Transform>(go.transform.m_children))
			{
				if (child.m_gameObject.m_activeSelf && !child.m_gameObject.m_destroyed)
				{
					ActivationChanged(child.m_gameObject, nowActive);
				}
			}
		}

		internal static void ActivationChangedSingle(GameObject go, bool nowActive)
		{
			if (!Receives(go))
			{
				return;
			}
			List<Component> comps = new List<Component>(go.m_components);
			if (nowActive)
			{
				foreach (Component c in comps)
				{
					if (!c.m_destroyed && go.activeInHierarchy)
					{
						Wake(c);
					}
				}
			}
			else
			{
				StopCoroutines(go);
				foreach (Component c in comps)
				{
					if (!c.m_destroyed && c.m_awoken && IsEnabled(c))
					{
						Disable(c);
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			GameObject go = b.m_gameObject;
			if (!Receives(go) || !b.m_awoken || !go.activeInHierarchy)
			{
				return;
			}
			if (b.m_enabled)
			{
				Enable(b);
			}
			else
			{
				Disable(b);
			}
		}

		/// <summary>After a scene build: Awake then OnEnable for every new component of active objects.</summary>
		internal static void WakeAll()
		{
			foreach (GameObject go in SceneObjects())
			{
				foreach (Component c in new List<Component>(go.m_components))
				{
					if (!c.m_awoken && !c.m_destroyed && go.activeInHierarchy)
					{
						Wake(c);
					}
				}
			}
		}

		// ---- destruction ----

		internal static void ProcessDestroys()
		{
			while (s_pendingDestroy.Count > 0)
			{
				List<Object> list = new List<Object>(s_pendingDestroy);
				s_pendingDestroy.Clear();
				foreach (Object o in list)
				{
					DestroyNow(o);
				}
			}
		}

		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.m_destroyed)
			{
				return;
			}
			GameObject go = o as GameObject;
			if ((object)go != null)
			{
				List<GameObject> all = new List<GameObject>();
				CollectHierarchy(go, all);
				foreach (GameObject g in all)
				{
					bool messages = Receives(g);
					bool active = g.activeInHierarchy;
					foreach (Component c in new List<Component>(g.m_components))
					{
						if (messages && active && c.m_awoken && IsEnabled(c) && !c.m_destroyed)
						{
							Disable(c);
						}
						if (messages && c.m_awoken && c is MonoBehaviour && !c.m_destroyed)
						{
							Invoke(c, "OnDestroy", null);
						}
					}
				}
				foreach (GameObject g in all)
				{
					StopCoroutines(g);
					foreach (Component c in g.m_components)
					{
						c.m_destroyed = true;
					}
					g.m_destroyed = true;
					s_objects.Remove(g);
				}
				Transform parent = go.transform.m_parent;
				if ((object)parent != null)
				{
					parent.m_children.Remove(go.transform);
				}
				return;
			}
			Component comp = o as Component;
			if ((object)comp != null)
			{
				GameObject owner = comp.m_gameObject;
				if (Receives(owner) && owner.activeInHierarchy && comp.m_awoken && IsEnabled(comp))
				{
					Disable(comp);
				}
				if (Receives(owner) && comp.m_awoken && comp is MonoBehaviour)
				{
					Invoke(comp, "OnDestroy", null);
				}
				foreach (Coroutine co in s_coroutines)
				{
					if (co.m_owner == comp)
					{
						co.m_done = true;
					}
				}
				comp.m_destroyed = true;
				owner.m_components.Remove(comp);
			}
		}

		// ---- messages ----

		/// <summary>The method of that name (private too, base classes too) with at most one parameter.</summary>
		internal static MethodInfo FindMethod(Type type, string name)
		{
			Dictionary<string, MethodInfo> byName;
			if (!s_methods.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo>();
				s_methods[type] = byName;
			}
			MethodInfo found;
			if (byName.TryGetValue(name, out found))
			{
				return found;
			}
			for (Type t = type; t != null && t != typeof(object) && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
				}
			}
			byName[name] = found;
			return found;
		}

		/// <summary>Calls the method by name; an exception is logged with its stack and the caller goes on.</summary>
		internal static void Invoke(object target, string name, object arg)
		{
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m == null)
			{
				return;
			}
			object[] args = new object[m.GetParameters().Length];
			if (args.Length == 1)
			{
				args[0] = arg;
			}
			try
			{
				m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		/// <summary>SendMessage: every script of an active object that has the method.</summary>
		internal static void Send(GameObject go, string name, object arg)
		{
			if (go.m_destroyed || !go.activeInHierarchy)
			{
				return;
			}
			// A message that no script handles is dropped without a word in this stub, while
			// Unity's SendMessage, with its default options, logs a no-receiver error.
			foreach (Component c in new List<Component>(go.m_components))
			{
				if (c is MonoBehaviour && !c.m_destroyed)
				{
					Invoke(c, name, arg);
				}
			}
		}

		/// <summary>A per-frame message to every enabled, started script of active scene objects.</summary>
		internal static void CallAll(string name)
		{
			foreach (GameObject go in SceneObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in new List<Component>(go.m_components))
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null && mb.m_startDone && mb.m_enabled && !mb.m_destroyed && !go.m_destroyed
						&& go.activeInHierarchy && FindMethod(mb.GetType(), name) != null)
					{
						Invoke(mb, name, null);
					}
				}
			}
		}

		/// <summary>Start for every enabled script of an active object that has not started.</summary>
		internal static void RunStarts()
		{
			foreach (GameObject go in SceneObjects())
			{
				foreach (Component c in new List<Component>(go.m_components))
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null && !mb.m_startDone && mb.m_awoken && mb.m_enabled && !mb.m_destroyed
						&& !go.m_destroyed && go.activeInHierarchy)
					{
						mb.m_startDone = true;
						Invoke(mb, "Start", null);
					}
				}
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (owner.m_destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.m_owner = owner;
			co.m_routine = routine;
			s_coroutines.Add(co);
			Advance(co);
			return co;
		}

		/// <summary>Runs the coroutine to its next yield (the game yields only null: the next frame).</summary>
		static void Advance(Coroutine co)
		{
			co.m_frame = Time.frameCount;
			try
			{
				// Whatever the routine yields, such as a WaitForSeconds or a nested coroutine, is
				// ignored, and the routine resumes on the next frame. Unity waits on such values.
				co.m_done = !co.m_routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				co.m_done = true;
			}
		}

		internal static void ResumeCoroutines()
		{
			foreach (Coroutine co in new List<Coroutine>(s_coroutines))
			{
				if (co.m_done)
				{
					continue;
				}
				if (co.m_owner.m_destroyed || !co.m_owner.gameObject.activeInHierarchy)
				{
					co.m_done = true;
					continue;
				}
				if (co.m_frame != Time.frameCount)
				{
					Advance(co);
				}
			}
			s_coroutines.RemoveAll(c => c.m_done);
		}

		static void StopCoroutines(GameObject go)
		{
			foreach (Coroutine co in s_coroutines)
			{
				if ((object)co.m_owner.m_gameObject == go)
				{
					co.m_done = true;
				}
			}
		}

		// ---- scenes ----

		internal static int SceneIndex(string name)
		{
			for (int i = 0; i < s_scenes.Count; i++)
			{
				if (s_scenes[i].Key == name)
				{
					return i;
				}
			}
			return -1;
		}

		internal static void RequestLoad(int index, string asked)
		{
			if (index < 0 || index >= s_scenes.Count)
			{
				Debug.LogError("Level '" + asked + "' (" + index + ") couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			s_pendingLoad = index;
		}

		internal static void DoPendingLoad()
		{
			if (s_pendingLoad < 0)
			{
				return;
			}
			int index = s_pendingLoad;
			s_pendingLoad = -1;
			LoadNow(index);
		}

		/// <summary>Destroys the scene (not DontDestroyOnLoad), builds the next with messages deferred, then wakes it.</summary>
		internal static void LoadNow(int index)
		{
			foreach (GameObject go in SceneObjects())
			{
				if (!go.m_destroyed && (object)go.transform.m_parent == null && !go.m_dontDestroy)
				{
					DestroyNow(go);
				}
			}
			s_loadedLevel = index;
			s_loadedLevelName = s_scenes[index].Key;
			s_deferring = true;
			try
			{
				s_scenes[index].Value();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				s_deferring = false;
			}
			WakeAll();
		}
	}
}
