// Stand-in for UnityEngine.PlayerPrefs: kept as a JSON file in the data folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;
		static string FilePath => Path.Combine(Application.dataPath, "PlayerPrefs.json");

		internal static void Reload() => s_Values = null;
		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values != null) return s_Values;
				s_Values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					try
					{
						using var doc = JsonDocument.Parse(File.ReadAllText(FilePath));
						foreach (var p in doc.RootElement.EnumerateObject())
							foreach (var v in p.Value.EnumerateObject())
								s_Values[p.Name] = v.Name == "i" ? v.Value.GetInt32() : v.Name == "f" ? v.Value.GetSingle() : (object)v.Value.GetString();
					}
					catch (JsonException e) { Debug.LogException(e); }
				return s_Values;
			}
		}

		/// <summary>
		/// Every set writes the whole file at once in this stub, unlike Unity, which writes to disk
		/// on Save or at quit.
		/// </summary>
		static void Set(string key, object value) { lock (typeof(PlayerPrefs)) { Values[key] = value; Save(); } }
		static T Get<T>(string key, T def) { lock (typeof(PlayerPrefs)) return Values.TryGetValue(key, out var v) && v is T t ? t : def; }
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
		public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
		public static bool HasKey(string key) { lock (typeof(PlayerPrefs)) return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { lock (typeof(PlayerPrefs)) { if (Values.Remove(key)) Save(); } }
		public static void DeleteAll() { lock (typeof(PlayerPrefs)) { Values.Clear(); Save(); } }
		public static void Save()
		{
			lock (typeof(PlayerPrefs))
			{
				if (s_Values == null) return;
				var d = new Dictionary<string, Dictionary<string, object>>();
				foreach (var kv in s_Values) d[kv.Key] = new Dictionary<string, object> { [kv.Value is int ? "i" : kv.Value is float ? "f" : "s"] = kv.Value };
				File.WriteAllText(FilePath, JsonSerializer.Serialize(d));
			}
		}
	}
}
