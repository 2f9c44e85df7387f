// The host's part: the player's commands (touches, keys, time) and the screen as text.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Host
{
	public static class Commands
	{
		/// <summary>
		/// One engine step in seconds; each touch action and key escape advance one step, and a
		/// swipe advances five.
		/// </summary>
		public const float FRAME = 1f / 30f;

		public static void Run(string line, TextWriter output)
		{
			// Repeated spaces collapse when the words are rejoined, so names are matched with
			// single spaces.
			string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0)
				return;
			if (w[0] == "show") { Show(output); return; }
			// A wait without exactly one invariant-culture number falls through to the
			// unknown-command message, as do net and key with other arguments.
			if (w[0] == "wait" && w.Length == 2 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) { EngineHost.Run(seconds); return; }
			if (w[0] == "net" && w.Length == 2 && (w[1] == "on" || w[1] == "off")) { EngineHost.SetNetwork(w[1] == "on"); return; }
			if (w[0] == "key" && w.Length == 2 && w[1] == "escape") { EngineHost.PressKey(KeyCode.Escape); EngineHost.Frame(FRAME); return; }
			if (w[0] == "quit") { EngineHost.Quit(); return; }
			if (Array.IndexOf(new[] { "click", "press", "drag", "release", "swipe", "slide" }, w[0]) < 0 || w.Length < 2)
			{
				output.WriteLine("unknown command: " + line.Trim());
				return;
			}
			// the object's name may hold spaces ("UI Root/Menu/mainUI/optionButton"): the longest run of words that names one, then the numbers
			int words = w.Length - 1;
			GameObject go;
			// Trace for "press UI Root/Menu 100 200": it tries all four words, then three, then
			// "UI Root/Menu", which resolves and leaves two numbers; at one word it stops, so go
			// may stay null.
			while ((go = Find(string.Join(" ", w, 1, words))) == null && words > 1)
				words--;
			string name = string.Join(" ", w, 1, words);
			if (go == null)
			{
				output.WriteLine("no object named " + name);
				return;
			}
			// Any word after the name that is not a number aborts the command before any frame
			// runs.
			float[] n = new float[w.Length - 1 - words];
			for (int i = 1 + words; i < w.Length; i++)
				if (!float.TryParse(w[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i - 1 - words])) { output.WriteLine("not a number: " + w[i]); return; }
			// Fewer than two numbers give the screen centre; later numbers are ignored, and for
			// slide the first number is the value.
			Vector2 xy = n.Length >= 2 ? new Vector2(n[0], n[1]) : new Vector2(Screen.width / 2f, Screen.height / 2f);
			if (w[0] == "slide" && (go.GetComponent<UISlider>() == null || n.Length < 1))
			{
				output.WriteLine("no slider value for " + name);
				return;
			}
			switch (w[0])
			{
			case "click": EngineHost.Frame(FRAME, () => UICamera.HostClick(go)); break;
			case "press": EngineHost.Frame(FRAME, () => UICamera.HostPress(go, xy)); break;
			case "drag": EngineHost.Frame(FRAME, () => UICamera.HostDrag(go, xy)); break;
			case "release": EngineHost.Frame(FRAME, () => UICamera.HostRelease(go)); break;
			case "slide": EngineHost.Frame(FRAME, () => go.GetComponent<UISlider>().value = n[0]); break;
			// Here xy is the total drag. The press lands at half width and a quarter of the
			// height, then come three drags of xy/3 ("swipe Ball 0 300" moves 100 each), then the
			// release.
			case "swipe":
				EngineHost.Frame(FRAME, () => UICamera.HostPress(go, new Vector2(Screen.width / 2f, Screen.height / 4f)));
				for (int i = 0; i < 3; i++)
					EngineHost.Frame(FRAME, () => UICamera.HostDrag(go, xy / 3f));
				EngineHost.Frame(FRAME, () => UICamera.HostRelease(go));
				break;
			}
		}

		// An object by its path ("UI Root/Menu/mainUI/optionButton") or its name, an active one first.
		public static GameObject Find(string name)
		{
			// The first active match returns at once; otherwise the first inactive match in
			// AllObjects order is returned, or null if there is none.
			GameObject found = null;
			foreach (GameObject go in EngineHost.AllObjects())
			{
				// Names with a slash match as a path suffix on segment boundaries, so
				// "mainUI/optionButton" matches "UI Root/Menu/mainUI/optionButton" but not
				// ".../xmainUI/optionButton"; plain names must equal go.name exactly.
				if (go == null || (name.Contains("/") ? !("/" + PathOf(go)).EndsWith("/" + name.TrimStart('/')) : go.name != name))
					continue;
				if (go.activeInHierarchy)
					return go;
				if (found == null)
					found = go;
			}
			return found;
		}

		/// <summary>
		/// The path is joined root first with slashes and no leading slash; Kit builds child paths
		/// from it.
		/// </summary>
		public static string PathOf(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent)
				path = t.name + "/" + path;
			return path;
		}

		// The scene's name, then for each active object: its label as "path: text", its sprite as "path: [name]", its slider as
		// "path: [slider 0.40]", its animation's playing clips as "path: (clip, clip)", its enabled trail or its camera with the position.
		public static void Show(TextWriter output)
		{
			// One object may print several lines; sliders print even when disabled, and label text
			// is written raw.
			output.WriteLine("scene: " + Application.loadedLevelName);
			foreach (GameObject go in EngineHost.AllObjects())
			{
				if (go == null || !go.activeInHierarchy)
					continue;
				UILabel label = go.GetComponent<UILabel>();
				if (label != null && label.enabled)
					output.WriteLine(PathOf(go) + ": " + label.text);
				UISprite sprite = go.GetComponent<UISprite>();
				if (sprite != null && sprite.enabled)
					output.WriteLine(PathOf(go) + ": [" + sprite.spriteName + "]");
				UISlider slider = go.GetComponent<UISlider>();
				if (slider != null)
					output.WriteLine(PathOf(go) + ": [slider " + slider.value.ToString("0.00", CultureInfo.InvariantCulture) + "]");
				Animation animation = go.GetComponent<Animation>();
				if (animation != null && animation.isPlaying)
					output.WriteLine(PathOf(go) + ": (" + string.Join(", ", animation.Cast<AnimationState>().Where(s => s.enabled).Select(s => s.name)) + ")");
				TrailRenderer trail = go.GetComponent<TrailRenderer>();
				if (trail != null && trail.enabled)
					output.WriteLine(PathOf(go) + ": trail at " + go.transform.position);
				if (go.GetComponent<Camera>() != null)
					output.WriteLine(PathOf(go) + ": camera at " + go.transform.position);
			}
		}
	}
}
