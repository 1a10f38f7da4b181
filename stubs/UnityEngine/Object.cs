// Part of the stand-in for the Unity engine (headless): Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Base of everything the engine owns; a destroyed object compares equal to null.</summary>
	public class Object
	{
		[NonSerialized] internal bool m_destroyed;
		[NonSerialized] internal string m_name = "";

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		internal Object ShallowCopy()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_destroyed = false;
			return copy;
		}

		static bool IsNull(Object o)
		{
			return (object)o == null || o.m_destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a);
			bool bNull = IsNull(b);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
			{
				return false;
			}
			return this == (Object)other;
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		/// <summary>Destroys at the end of the frame (a GameObject with its children).</summary>
		public static void Destroy(Object obj)
		{
			if ((object)obj != null && !obj.m_destroyed)
			{
				Engine.s_pendingDestroy.Add(obj);
			}
		}

		/// <summary>
		/// Unity also accepts a Component and keeps its whole GameObject alive. Here any argument
		/// that is not a GameObject fails the cast and throws.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			((GameObject)target).transform.root.gameObject.m_dontDestroy = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>Objects of active scene GameObjects only; the array has the element type asked.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			// Only components are gathered, so asking for typeof(GameObject) gives an empty array
			// here, whereas Unity returns the active GameObjects.
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.m_components)
				{
					if (type.IsInstanceOfType(c) && !c.m_destroyed)
					{
						found.Add(c);
					}
				}
			}
			Array arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
			{
				arr.SetValue(found[i], i);
			}
			return (Object[])arr;
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Instantiate(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, position, rotation);
		}
	}

	/// <summary>An entity of the scene: a name, a tag, active state, components and a Transform.</summary>
	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_isAsset;
		internal bool m_dontDestroy;
		internal int m_order;
		string m_tag = "Untagged";
		Transform m_transform;

		public GameObject(string name) : this(name, false)
		{
		}

		internal GameObject(string name, bool isAsset)
		{
			m_name = name;
			m_isAsset = isAsset;
			Engine.Register(this);
			m_transform = (Transform)Engine.AddComponent(this, typeof(Transform));
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_transform; } }

		public string tag
		{
			get { return m_tag; }
			// Any string is accepted here, unlike Unity, which throws when the tag is not defined
			// in the project's tag list.
			set { m_tag = value; }
		}

		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_transform; (object)t != null; t = t.m_parent)
				{
					if (!t.m_gameObject.m_activeSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>Unity 3 style: reads activeInHierarchy, sets like SetActive.</summary>
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value)
			{
				return;
			}
			bool before = activeInHierarchy;
			m_activeSelf = value;
			if (before != activeInHierarchy)
			{
				Engine.ActivationChanged(this, !before);
			}
		}

		public void SetActiveRecursively(bool state)
		{
			List<GameObject> all = new List<GameObject>();
			Engine.CollectHierarchy(this, all);
			Dictionary<GameObject, bool> wasActive = new Dictionary<GameObject, bool>();
			foreach (GameObject go in all)
			{
				wasActive[go] = go.activeInHierarchy;
			}
			foreach (GameObject go in all)
			{
				go.m_activeSelf = state;
			}
			foreach (GameObject go in all)
			{
				if (wasActive[go] != go.activeInHierarchy)
				{
					Engine.ActivationChangedSingle(go, state);
				}
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)Engine.AddComponent(this, typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
			{
				if (type.IsInstanceOfType(c) && !c.m_destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		/// <summary>By the class name (or a base class name) of the component.</summary>
		public Component GetComponent(string type)
		{
			foreach (Component c in m_components)
			{
				for (Type t = c.GetType(); t != null; t = t.BaseType)
				{
					if (t.Name == type && !c.m_destroyed)
					{
						return c;
					}
				}
			}
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (Component c in m_components)
			{
				if (c is T && !c.m_destroyed)
				{
					list.Add((T)c);
				}
			}
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>Of the active objects of the hierarchy.</summary>
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> list = new List<T>();
			List<GameObject> all = new List<GameObject>();
			Engine.CollectHierarchy(this, all);
			foreach (GameObject go in all)
			{
				if (go.activeInHierarchy)
				{
					list.AddRange(go.GetComponents<T>());
				}
			}
			return list.ToArray();
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		/// <summary>No receiver is required.</summary>
		public void SendMessage(string methodName, object value)
		{
			// Unity's two-argument SendMessage requires a receiver by default and logs an error
			// when no script on the object answers.
			Engine.Send(this, methodName, value);
		}
	}

	/// <summary>A part attached to a GameObject.</summary>
	public class Component : Object
	{
		[NonSerialized] internal GameObject m_gameObject;
		[NonSerialized] internal bool m_awoken;
		[NonSerialized] internal bool m_startDone;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }

		public override string name
		{
			get { return m_gameObject != null ? m_gameObject.name : m_name; }
			set { if ((object)m_gameObject != null) m_gameObject.name = value; }
		}

		public string tag { get { return m_gameObject.tag; } }

		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return m_gameObject.GetComponentsInChildren<T>(); }

		public Animation animation { get { return m_gameObject.animation; } }
		public Renderer renderer { get { return m_gameObject.renderer; } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		/// <summary>Engine hooks of the stand-in's own components (not messages).</summary>
		internal virtual void OnEngineEnable()
		{
		}

		internal virtual void OnEngineDisable()
		{
		}

		/// <summary>After Instantiate copied the fields: fix what must not be shared.</summary>
		internal virtual void OnEngineCloned(Component source)
		{
		}
	}

	/// <summary>A component that can be enabled and disabled.</summary>
	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
				{
					return;
				}
				m_enabled = value;
				Engine.EnabledChanged(this);
			}
		}
	}

	/// <summary>Base of game scripts: messages by reflection and coroutines.</summary>
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			System.Reflection.MethodInfo m = Engine.FindMethod(GetType(), methodName);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, new object[0]));
		}
	}

	/// <summary>A running coroutine: its enumerator, resumed once a frame.</summary>
	public sealed class Coroutine
	{
		internal IEnumerator m_routine;
		internal MonoBehaviour m_owner;
		internal int m_frame;
		internal bool m_done;
	}

	/// <summary>Attribute: hide a field in the inspector (no effect here).</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	/// <summary>Attribute: place in the component menu (no effect here).</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}

	/// <summary>A reference to an engine-internal object (AnimationState); null-like when gone.</summary>
	public class TrackedReference
	{
		public static implicit operator bool(TrackedReference r)
		{
			return (object)r != null;
		}

		public static bool operator ==(TrackedReference a, TrackedReference b)
		{
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(TrackedReference a, TrackedReference b)
		{
			return !ReferenceEquals(a, b);
		}

		public override bool Equals(object o)
		{
			return ReferenceEquals(this, o);
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}
	}

	/// <summary>A data asset made in code.</summary>
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)Activator.CreateInstance(typeof(T), true);
		}
	}
}
