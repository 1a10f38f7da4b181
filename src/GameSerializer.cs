using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Key/value buffer for the save files. Values are put in with Save*, written out with
/// SerializeDataToFile and read back with DeserializeDataFromFile and Load*. A "file" is one
/// PlayerPrefs string under the file name, holding one "key=type:value" line per value (type i, f,
/// b or s). Keys are DHSave's constants and the only strings saved are puzzle state names, so
/// nothing needs escaping.
/// </summary>
public class GameSerializer
{
	private static GameSerializer m_instance;

	private Dictionary<string, object> m_data = new Dictionary<string, object>();

	public static GameSerializer Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new GameSerializer();
			}
			return m_instance;
		}
	}

	public void SaveInt(string name, int value)
	{
		m_data[name] = value;
	}

	public void SaveFloat(string name, float value)
	{
		m_data[name] = value;
	}

	public void SaveBool(string name, bool value)
	{
		m_data[name] = value;
	}

	public void SaveString(string name, string value)
	{
		m_data[name] = value;
	}

	/// <summary>
	/// A missing key, or one held as another type, gives 0; the Load* below likewise give 0, false
	/// and null.
	/// </summary>
	public int LoadInt(string name)
	{
		object value;
		if (m_data.TryGetValue(name, out value) && value is int)
		{
			return (int)value;
		}
		return 0;
	}

	public float LoadFloat(string name)
	{
		object value;
		if (m_data.TryGetValue(name, out value) && value is float)
		{
			return (float)value;
		}
		return 0f;
	}

	public bool LoadBool(string name)
	{
		object value;
		if (m_data.TryGetValue(name, out value) && value is bool)
		{
			return (bool)value;
		}
		return false;
	}

	public string LoadString(string name)
	{
		object value;
		if (m_data.TryGetValue(name, out value))
		{
			return value as string;
		}
		return null;
	}

	public void ClearSerializedData()
	{
		m_data.Clear();
	}

	/// <summary>
	/// Writes the whole buffer under the name, replacing what was there. The buffer is kept.
	/// </summary>
	public void SerializeDataToFile(string name)
	{
		StringBuilder text = new StringBuilder();
		foreach (KeyValuePair<string, object> pair in m_data)
		{
			string type;
			string value;
			if (pair.Value is int)
			{
				type = "i";
				value = ((int)pair.Value).ToString(CultureInfo.InvariantCulture);
			}
			else if (pair.Value is float)
			{
				type = "f";
				value = ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture);
			}
			else if (pair.Value is bool)
			{
				type = "b";
				value = ((bool)pair.Value) ? "1" : "0";
			}
			else
			{
				// A null string is not written, so it loads back as null.
				if (pair.Value == null)
				{
					continue;
				}
				type = "s";
				value = (string)pair.Value;
			}
			text.Append(pair.Key).Append('=').Append(type).Append(':').Append(value).Append('\n');
		}

		PlayerPrefs.SetString(name, text.ToString());
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Adds the values of the file to the buffer (a key already there takes the file's value).
	/// Nothing happens if there is no such file; a line that cannot be read is skipped.
	/// </summary>
	public void DeserializeDataFromFile(string name)
	{
		if (!PlayerPrefs.HasKey(name))
		{
			Debug.Log("GameSerializer: no saved data named " + name);
			return;
		}

		string[] lines = PlayerPrefs.GetString(name).Split('\n');
		foreach (string line in lines)
		{
			if (line.Length == 0)
			{
				continue;
			}

			int split = line.IndexOf('=');
			if (split < 0 || line.Length < split + 3 || line[split + 2] != ':')
			{
				Debug.Log("GameSerializer: skipped a bad line in " + name + ": " + line);
				continue;
			}

			string key = line.Substring(0, split);
			char type = line[split + 1];
			string value = line.Substring(split + 3);

			if (type == 'i')
			{
				int intValue;
				if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue))
				{
					m_data[key] = intValue;
				}
			}
			else if (type == 'f')
			{
				float floatValue;
				if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue))
				{
					m_data[key] = floatValue;
				}
			}
			else if (type == 'b')
			{
				m_data[key] = (value == "1");
			}
			else if (type == 's')
			{
				m_data[key] = value;
			}
			else
			{
				Debug.Log("GameSerializer: skipped a bad line in " + name + ": " + line);
			}
		}
	}

	public bool SerializedDataExists(string name)
	{
		return PlayerPrefs.HasKey(name);
	}

	public void DeleteSerializedDataFromFile(string name)
	{
		if (PlayerPrefs.HasKey(name))
		{
			PlayerPrefs.DeleteKey(name);
			PlayerPrefs.Save();
		}
	}
}
