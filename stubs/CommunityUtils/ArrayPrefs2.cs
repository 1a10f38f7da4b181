// Stands in for ArrayPrefs2 (the Unify community script): int and bool arrays kept in PlayerPrefs
// under one key each, as comma-separated numbers in a string ("3,0,1"; bools as 1 and 0).

using System;
using UnityEngine;

/// <summary>
/// Int and bool arrays stored in PlayerPrefs. A key that is not there reads as an empty array,
/// or as defaultSize copies of defaultValue where those are given; a stored array is returned as
/// stored, whatever its length.
/// </summary>
public static class ArrayPrefs2
{
	public static bool SetIntArray(string key, int[] intArray)
	{
		PlayerPrefs.SetString(key, string.Join(",", intArray));
		return true;
	}

	public static bool SetBoolArray(string key, bool[] boolArray)
	{
		return SetIntArray(key, Array.ConvertAll(boolArray, b => b ? 1 : 0));
	}

	public static int[] GetIntArray(string key, int defaultValue, int defaultSize)
	{
		if(PlayerPrefs.HasKey(key))
		{
			return GetIntArray(key);
		}
		int[] values = new int[defaultSize];
		for(int i = 0; i < defaultSize; i++)
		{
			values[i] = defaultValue;
		}
		return values;
	}

	public static bool[] GetBoolArray(string key)
	{
		return Array.ConvertAll(GetIntArray(key), i => i != 0);
	}

	public static bool[] GetBoolArray(string key, bool defaultValue, int defaultSize)
	{
		return Array.ConvertAll(GetIntArray(key, defaultValue ? 1 : 0, defaultSize), i => i != 0);
	}

	/// <summary>
	/// The stored array, or an empty one if the key is not there or does not hold an array.
	/// </summary>
	private static int[] GetIntArray(string key)
	{
		string stored = PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : "";
		if(string.IsNullOrEmpty(stored))
		{
			return new int[0];
		}
		string[] parts = stored.Split(',');
		int[] values = new int[parts.Length];
		for(int i = 0; i < parts.Length; i++)
		{
			if(!int.TryParse(parts[i], out values[i]))
			{
				Debug.LogError("ArrayPrefs2: " + key + " does not hold an array");
				return new int[0];
			}
		}
		return values;
	}
}
