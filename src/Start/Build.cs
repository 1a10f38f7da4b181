using UnityEngine;

/// <summary>
/// What every scene builder of the start uses: objects under a parent, blank art, and animation
/// clips carrying the events that the game's code continues in.
/// </summary>
public static class Build
{
	/// <summary>
	/// A scene object (under a prefab, part of that prefab: add its components after this) with the given name.
	/// </summary>
	public static GameObject Object(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
			go.transform.localPosition = Vector3.zero;
		}
		return go;
	}

	/// <summary>
	/// A scene object of that name at that world position.
	/// </summary>
	public static Transform Place(string name, Vector3 position)
	{
		Transform place = Object(name, null).transform;
		place.position = position;
		return place;
	}

	/// <summary>
	/// A new object of that name holding component T.
	/// </summary>
	public static T Add<T>(string name, Transform parent) where T : Component
	{
		return Object(name, parent).AddComponent<T>();
	}

	/// <summary>
	/// A prefab (an asset, not in the scene) holding component T.
	/// </summary>
	public static T Prefab<T>(string name) where T : Component
	{
		return HeadlessPlayer.CreatePrefab(name).AddComponent<T>();
	}

	/// <summary>
	/// An NGUI label with its text.
	/// </summary>
	public static UILabel Label(string name, Transform parent, string text)
	{
		UILabel label = Add<UILabel>(name, parent);
		label.text = text;
		return label;
	}

	/// <summary>
	/// A blank sound of the given length.
	/// </summary>
	public static AudioClip Sound(string name, float length)
	{
		return new AudioClip(name, length);
	}

	/// <summary>
	/// Adds to the object's Animation (made if missing) a clip of that length with its events; the
	/// clip plays when the code plays it by name.
	/// </summary>
	public static Animation Clip(GameObject go, string name, float length, params AnimationEvent[] events)
	{
		Animation anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		anim.playAutomatically = false;
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		clip.length = length;
		foreach (AnimationEvent evt in events)
		{
			clip.AddEvent(evt);
		}
		anim.AddClip(clip, name);
		return anim;
	}

	/// <summary>
	/// An animation event calling the named method at that time, with an int, string or no parameter.
	/// </summary>
	public static AnimationEvent Event(float time, string function, object parameter = null)
	{
		AnimationEvent evt = new AnimationEvent();
		evt.time = time;
		evt.functionName = function;
		if (parameter is int)
		{
			evt.intParameter = (int)parameter;
		}
		else if (parameter is string)
		{
			evt.stringParameter = (string)parameter;
		}
		else if (parameter is float)
		{
			evt.floatParameter = (float)parameter;
		}
		return evt;
	}
}
