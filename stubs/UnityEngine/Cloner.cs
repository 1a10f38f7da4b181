// Part of the stand-in for the Unity engine (headless): Object.Instantiate's deep copy.
#pragma warning disable SYSLIB0050 // Unity's [Serializable] and [NonSerialized] are the rule here
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Copies a GameObject hierarchy: game scripts' public fields (others keep their initializers), every
	/// field of the stand-in's own components; references into the copied hierarchy are remapped into the copy.
	/// </summary>
	internal static class Cloner
	{
		static readonly Assembly s_standIn = typeof(Object).Assembly;

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if ((object)original == null || original.m_destroyed)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject srcRoot = original as GameObject ?? ((Component)original).m_gameObject;

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<GameObject> srcs = new List<GameObject>();
			Engine.CollectHierarchy(srcRoot, srcs);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			foreach (GameObject s in srcs)
			{
				GameObject d = new GameObject(s == srcRoot ? s.m_name + "(Clone)" : s.m_name, false);
				d.m_activeSelf = s.m_activeSelf;
				d.tag = s.tag;
				map[s] = d;
				map[s.transform] = d.transform;
				pairs.Add(new KeyValuePair<Component, Component>(s.transform, d.transform));
				Transform srcParent = s.transform.m_parent;
				if (s != srcRoot)
				{
					Transform p = (Transform)map[srcParent];
					d.transform.m_parent = p;
					p.m_children.Add(d.transform);
				}
				foreach (Component c in s.m_components)
				{
					if (c is Transform || c.m_destroyed)
					{
						continue;
					}
					Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
					nc.m_gameObject = d;
					d.m_components.Add(nc);
					map[c] = nc;
					pairs.Add(new KeyValuePair<Component, Component>(c, nc));
				}
			}
			foreach (KeyValuePair<Component, Component> p in pairs)
			{
				CopyFields(p.Key, p.Value, map, 0);
				p.Value.OnEngineCloned(p.Key);
			}
			GameObject root = (GameObject)map[srcRoot];
			if (position.HasValue)
			{
				root.transform.localPosition = position.Value;
				root.transform.localRotation = rotation.Value;
			}
			else
			{
				root.transform.localPosition = srcRoot.transform.position;
				root.transform.localRotation = srcRoot.transform.rotation;
			}
			if (!Engine.s_deferring)
			{
				foreach (GameObject s in srcs)
				{
					GameObject d = (GameObject)map[s];
					if (!d.m_destroyed && d.activeInHierarchy)
					{
						Engine.ActivationChangedSingle(d, true);
					}
				}
			}
			return (Object)map[original];
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool standIn = t.Assembly == s_standIn;
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
					{
						continue;
					}
					// Non-public fields of game scripts are skipped here even when marked
					// [SerializeField], while Unity's Instantiate copies such fields too.
					if (!standIn && !f.IsPublic)
					{
						continue;
					}
					bool ok;
					object v = CopyValue(f.GetValue(src), map, standIn, depth, out ok);
					if (ok)
					{
						f.SetValue(dst, v);
					}
				}
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map, bool standIn, int depth, out bool ok)
		{
			ok = true;
			// A null field stays null in this stub, while Unity's serializer puts a new instance
			// into a null field whose type is a custom [Serializable] class.
			if (v == null)
			{
				return null;
			}
			Object o = v as Object;
			if ((object)o != null)
			{
				object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type type = v.GetType();
			if (type.IsPrimitive || type.IsEnum || v is string || type.IsValueType)
			{
				return v;
			}
			Array arr = v as Array;
			if (arr != null)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++)
				{
					bool eok;
					object e = CopyValue(arr.GetValue(i), map, standIn, depth + 1, out eok);
					copy.SetValue(eok ? e : null, i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)v)
				{
					bool eok;
					object e = CopyValue(item, map, standIn, depth + 1, out eok);
					list.Add(eok ? e : null);
				}
				return list;
			}
			if ((type.Attributes & TypeAttributes.Serializable) != 0 && !type.FullName.StartsWith("System.") && depth < 7)
			{
				object copy = Activator.CreateInstance(type, true);
				CopyFields(v, copy, map, depth + 1);
				return copy;
			}
			// Not serialized by Unity: a game script keeps its initializer; the stand-in shares it.
			ok = standIn;
			return v;
		}
	}
}
