// Stand-in for Unity's Resources and TextAsset (plain replacement; Unity is not to be had here).
// Text files come from the Resources folder next to the program; the art is missing, so any other asset is a blank
// placeholder object named after its path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; } = "";
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path) => Load(path, null);
		public static Object Load(string path, Type systemTypeInstance)
		{
			var key = path + "|" + systemTypeInstance;
			if (cache.TryGetValue(key, out var o) && o != null) return o;
			if (systemTypeInstance == null || systemTypeInstance == typeof(TextAsset) || systemTypeInstance == typeof(Object))
			{
				var file = FindFile(path);
				if (file != null) o = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
				else if (systemTypeInstance != null) return null;
			}
			if (o == null)
			{
				if (systemTypeInstance == typeof(GameObject))
				{
					var g = new GameObject(path);
					EngineHost.objects.Remove(g); // an asset (prefab), not an object of the scene
					o = g;
				}
				else if (systemTypeInstance == null || systemTypeInstance == typeof(Texture)) o = new Texture2D(0, 0);
				else o = (Object)Activator.CreateInstance(systemTypeInstance, true);
				o.name = path;
			}
			cache[key] = o;
			return o;
		}
		static string FindFile(string path)
		{
			var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			var txt = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (File.Exists(txt)) return txt;
			if (!Directory.Exists(dir)) return null;
			var found = Directory.GetFiles(dir, Path.GetFileName(path) + ".*");
			return found.Length > 0 ? found[0] : null;
		}
	}
}
