// Stand-in for Unity's PlayerPrefs: kept in PlayerPrefs.json under Application.persistentDataPath, written on each Set
// (plain replacement; Unity is not to be had here).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Store { public Dictionary<string, int> I { get; set; } = new(); public Dictionary<string, float> F { get; set; } = new(); public Dictionary<string, string> S { get; set; } = new(); }
		static Store s = new Store();
		static string FilePath => string.IsNullOrEmpty(Application.persistentDataPath) ? null : Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		internal static void Load()
		{
			var f = FilePath;
			s = f != null && File.Exists(f) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(f)) ?? new Store() : new Store();
		}
		/// <summary>
		/// Save is private and runs on every Set and DeleteKey here, while Unity's PlayerPrefs.Save
		/// is public and Unity otherwise writes to disk on quit.
		/// </summary>
		static void Save()
		{
			var f = FilePath;
			if (f == null) return;
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(f, JsonSerializer.Serialize(s));
		}
		static void Remove(string key) { s.I.Remove(key); s.F.Remove(key); s.S.Remove(key); }
		/// <summary>
		/// DeleteKey is internal here, while Unity's PlayerPrefs.DeleteKey is public.
		/// </summary>
		internal static void DeleteKey(string key) { Remove(key); Save(); }

		public static bool HasKey(string key) => s.I.ContainsKey(key) || s.F.ContainsKey(key) || s.S.ContainsKey(key);
		public static void SetInt(string key, int value) { Remove(key); s.I[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Remove(key); s.F[key] = value; Save(); }
		public static void SetString(string key, string value) { Remove(key); s.S[key] = value ?? ""; Save(); }
		public static int GetInt(string key, int defaultValue = 0) => s.I.TryGetValue(key, out var v) ? v : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => s.F.TryGetValue(key, out var v) ? v : defaultValue;
		public static string GetString(string key, string defaultValue = "") => s.S.TryGetValue(key, out var v) ? v : defaultValue;
	}
}
