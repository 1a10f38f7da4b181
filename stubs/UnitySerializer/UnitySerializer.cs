// Stands in for UnitySerializer (Mike Talbot's level save plug-in): the attributes that mark what
// it would save, its "restoring a level now" flags, and the helpers the game calls. Nothing here
// saves or restores a level (the game keeps its own saves in PlayerPrefs), so the flags stay false.

using System;
using UnityEngine;

/// <summary>
/// Marks a field or property for the level save.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class SerializeThis : Attribute
{
}

/// <summary>
/// Marks a class whose fields are all saved with the level.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
public class SerializeAll : Attribute
{
}

/// <summary>
/// The plug-in's level loader: no level is ever being restored.
/// </summary>
public static class LevelSerializer
{
	public static bool IsDeserializing
	{
		get
		{
			return false;
		}
	}
}

/// <summary>
/// The plug-in's identity of a saved object: it is never being restored.
/// </summary>
public class UniqueIdentifier : MonoBehaviour
{
	public bool IsDeserializing
	{
		get
		{
			return false;
		}
	}
}

/// <summary>
/// The plug-in's MonoBehaviour base class; nothing of its own is used.
/// </summary>
public class MonoBehaviourEx : MonoBehaviour
{
}

/// <summary>
/// Registers function types the plug-in can save delegates to; nothing is saved here, so nothing is kept.
/// </summary>
public static class DelegateSupport
{
	public static void RegisterFunctionType<TType, TReturns>()
	{
	}
}

/// <summary>
/// The plug-in's object helpers.
/// </summary>
public static class Radical
{
	/// <summary>
	/// The first descendant of parent named name, depth first, inactive ones too; null if none.
	/// </summary>
	public static GameObject FindChildIncludingDeactivated(Transform parent, string name)
	{
		foreach(Transform child in parent)
		{
			if(child.name == name)
			{
				return child.gameObject;
			}
			GameObject found = FindChildIncludingDeactivated(child, name);
			if(found != null)
			{
				return found;
			}
		}
		return null;
	}
}
