// Stand-in for the Unity engine: PlayerPrefs kept in a file under Application.persistentDataPath, and JsonUtility over System.Text.Json.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		internal static Dictionary<string, JsonElement> s_Loaded;
		static string s_Path;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (s_Loaded == null || s_Path != FilePath)
				{
					s_Path = FilePath;
					s_Loaded = File.Exists(s_Path)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(s_Path))
						: new Dictionary<string, JsonElement>();
				}
				return s_Loaded;
			}
		}

		static void Set(string key, object value)
		{
			Values[key] = JsonSerializer.SerializeToElement(value);
			// Every set writes the file at once in this stub; Unity writes PlayerPrefs to disk
			// only on Save or on quit.
			Save();
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int i) ? i : defaultValue; }
		/// <summary>
		/// A key set with SetInt is also read here by GetFloat because both are JSON numbers; Unity
		/// returns the default when the stored type differs.
		/// </summary>
		public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void Save()
		{
			if (s_Loaded == null) return;
			Directory.CreateDirectory(Path.GetDirectoryName(s_Path));
			File.WriteAllText(s_Path, JsonSerializer.Serialize(s_Loaded));
		}
	}

	public static class JsonUtility
	{
		/// <summary>
		/// System.Text.Json with IncludeFields writes public fields and properties but skips
		/// private SerializeField fields, whereas Unity does the opposite.
		/// </summary>
		static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true };
		static readonly JsonSerializerOptions s_Pretty = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint) { return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? s_Pretty : s_Options); }
		public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, s_Options); }
	}
}
