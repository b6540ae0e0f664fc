// Stand-in for UnityEngine's PlayerPrefs (Unity 4 API): a key/value store in PlayerPrefs.txt beside the data folder.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Each SetInt, SetString and DeleteKey rewrites the whole file at once. Unity instead keeps
	/// changes in memory until PlayerPrefs.Save or quit, and stores them in the registry or a
	/// plist. There is no Save, GetFloat or SetFloat.
	/// </summary>
	public static class PlayerPrefs
	{
		// Values are int, float or string; a getter of another type gives its default, as in Unity.
		static Dictionary<string, object> values;
		static string loadedFile;

		public static int GetInt(string key, int defaultValue = 0)
		{
			object value;
			return Store().TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object value;
			return Store().TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static void SetString(string key, string value)
		{
			Set(key, value);
		}

		public static bool HasKey(string key)
		{
			return Store().ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Store().Remove(key);
			Write();
		}

		static string FilePath()
		{
			return Path.GetFullPath(Path.Combine(Application.dataPath, "..", "PlayerPrefs.txt"));
		}

		static void Set(string key, object value)
		{
			Store()[key] = value;
			Write();
		}

		// Reads the file on first use and again whenever Application.dataPath points elsewhere.
		static Dictionary<string, object> Store()
		{
			string file = FilePath();
			if (values != null && file == loadedFile)
				return values;
			values = new Dictionary<string, object>();
			loadedFile = file;
			if (!File.Exists(file))
				return values;
			foreach (string line in File.ReadAllLines(file))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
					continue;
				string key = Unescape(parts[1]);
				string text = Unescape(parts[2]);
				if (parts[0] == "int")
					values[key] = int.Parse(text, CultureInfo.InvariantCulture);
				else if (parts[0] == "float")
					values[key] = float.Parse(text, CultureInfo.InvariantCulture);
				else
					values[key] = text;
			}
			return values;
		}

		// One line per key: type, key and value separated by tabs.
		static void Write()
		{
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in values)
			{
				string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
				string value = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				text.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			Directory.CreateDirectory(Path.GetDirectoryName(loadedFile));
			File.WriteAllText(loadedFile, text.ToString());
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder result = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length)
				{
					result.Append(s[i]);
					continue;
				}
				i++;
				result.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i] == 'r' ? '\r' : s[i]);
			}
			return result.ToString();
		}
	}
}
