// Part of the stand-in for the Unity engine (headless): PlayerPrefs kept in a text file, written through.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Key/value preferences in the file $PLAYERPREFS_FILE (default
	/// $HOME/.config/headless-player/playerprefs.txt): one "type TAB key TAB value" a line (i, f or s),
	/// with backslash escapes; rewritten on every change.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values;

		internal static string FilePath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
				if (string.IsNullOrEmpty(path))
				{
					string home = Environment.GetEnvironmentVariable("HOME");
					if (string.IsNullOrEmpty(home))
					{
						home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
					}
					path = Path.Combine(home, ".config", "headless-player", "playerprefs.txt");
				}
				return path;
			}
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_values == null)
				{
					Reload();
				}
				return s_values;
			}
		}

		internal static void Reload()
		{
			s_values = new Dictionary<string, object>();
			string path = FilePath;
			if (!File.Exists(path))
			{
				return;
			}
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
				{
					continue;
				}
				string key = Unescape(parts[1]);
				string value = Unescape(parts[2]);
				if (parts[0] == "i")
				{
					s_values[key] = int.Parse(value, CultureInfo.InvariantCulture);
				}
				else if (parts[0] == "f")
				{
					s_values[key] = float.Parse(value, CultureInfo.InvariantCulture);
				}
				else
				{
					s_values[key] = value;
				}
			}
		}

		static void Write()
		{
			string path = FilePath;
			string dir = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(dir))
			{
				Directory.CreateDirectory(dir);
			}
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in s_values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string value = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture)
					: Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			string tmp = path + ".tmp";
			File.WriteAllText(tmp, sb.ToString(), new UTF8Encoding(false));
			File.Move(tmp, path, true);
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					i++;
					sb.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i] == 'r' ? '\r' : s[i]);
				}
				else
				{
					sb.Append(s[i]);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Unity keeps PlayerPrefs changes in memory until Save or a normal quit. Here each set
		/// rewrites the whole file at once through a temporary file, so Save has nothing left to
		/// do.
		/// </summary>
		static void Set(string key, object value)
		{
			Values[key] = value;
			Write();
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }

		public static int GetInt(string key)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : 0;
		}

		public static float GetFloat(string key)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is float ? (float)v : 0f;
		}

		public static string GetString(string key)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : "";
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
			{
				Write();
			}
		}

		/// <summary>Every change is already on disk.</summary>
		public static void Save()
		{
		}
	}
}
