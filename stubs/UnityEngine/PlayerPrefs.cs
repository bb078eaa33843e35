// Plain stand-in for the Unity engine (not the engine): PlayerPrefs, kept in the file Host.prefsPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Keeps prefs in a dictionary loaded on first use from a tab-separated file of type, key and
	/// value, with backslash escapes. Every Set rewrites the whole file at once, unlike Unity,
	/// which writes prefs out on Save or quit.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return Values().TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key)
		{
			object v;
			return Values().TryGetValue(key, out v) && v is string ? (string)v : "";
		}

		public static void SetFloat(string key, float value) { Set(key, value); }

		public static void SetString(string key, string value) { Set(key, value); }

		// Read again from the file on next use.
		internal static void Forget() { values = null; }

		static void Set(string key, object value)
		{
			Values()[key] = value;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in values)
			{
				string v = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture) : (string)pair.Value;
				sb.Append(pair.Value is float ? "f\t" : "s\t").Append(Escape(pair.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(Host.prefsPath, sb.ToString());
		}

		static Dictionary<string, object> Values()
		{
			if (values != null)
				return values;
			values = new Dictionary<string, object>();
			if (File.Exists(Host.prefsPath))
				foreach (string line in File.ReadAllLines(Host.prefsPath))
				{
					string[] f = line.Split('\t');
					if (f.Length != 3)
						continue;
					string v = Unescape(f[2]);
					values[Unescape(f[1])] = f[0] == "f" ? (object)float.Parse(v, CultureInfo.InvariantCulture) : v;
				}
			return values;
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					c = n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n;
				}
				sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
