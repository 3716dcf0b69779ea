// Stand-in for the Unity engine's PlayerPrefs, kept in a file in persistentDataPath so that it
// outlives a restart.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, string> Values {
			get {
				if (values == null || loadedFrom != File) Reload();
				return values;
			}
		}

		internal static void Reload()
		{
			loadedFrom = File;
			values = System.IO.File.Exists(loadedFrom)
				? JsonConvert.DeserializeObject<Dictionary<string, string>>(System.IO.File.ReadAllText(loadedFrom))
				: new Dictionary<string, string>();
		}

		static void Set(string key, string value)
		{
			Values[key] = value;
			// Every set writes the file at once here, while Unity keeps changes in memory until
			// Save or quit.
			Save();
		}

		public static void Save() { System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(Values)); }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }

		public static void SetString(string key, string value) { Set(key, value); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			string s;
			int v;
			return Values.TryGetValue(key, out s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string s;
			return Values.TryGetValue(key, out s) ? s : defaultValue;
		}
	}
}
