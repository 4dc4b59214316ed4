// Stand-in for Unity: UnityEngine.PlayerPrefs. The values live in the file PlayerPrefs.json under
// Application.persistentDataPath: read at first use, written on every Set, Delete and Save.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_values != null) return s_values;
				s_values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)))
					{
						JsonElement e = kv.Value;
						if (e.ValueKind == JsonValueKind.String) s_values[kv.Key] = e.GetString();
						else if (e.TryGetInt32(out int i) && !e.GetRawText().Contains(".")) s_values[kv.Key] = i;
						else s_values[kv.Key] = e.GetSingle();
					}
				return s_values;
			}
		}

		// Floats are written with a decimal point so that they read back as floats.
		public static void Save()
		{
			var sb = new System.Text.StringBuilder("{");
			foreach (var kv in Values)
			{
				if (sb.Length > 1) sb.Append(',');
				sb.Append('\n').Append(JsonSerializer.Serialize(kv.Key)).Append(": ");
				if (kv.Value is float f) sb.Append(f.ToString("0.0#########", System.Globalization.CultureInfo.InvariantCulture));
				else sb.Append(JsonSerializer.Serialize(kv.Value));
			}
			File.WriteAllText(FilePath, sb.Append("\n}\n").ToString());
		}

		/// <summary>
		/// Each Set saves to the file at once in this stub, while Unity writes to disk only on Save
		/// or on quit.
		/// </summary>
		public static void SetInt(string key, int value) { Values[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Values[key] = value; Save(); }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }

		internal static void Reset() { s_values = null; }
	}
}
