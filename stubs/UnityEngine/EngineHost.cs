// The host's part, not Unity's: drives the engine stand-in (scenes, frames, keys, network, quit) as Unity's player loop would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal class Invocation { public MonoBehaviour owner; public string method; public float due; }
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly HashSet<KeyCode> keysNow = new HashSet<KeyCode>(), keysNext = new HashSet<KeyCode>();
		static readonly Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();
		static readonly List<Object> toDestroy = new List<Object>();
		internal static bool building, loading, inFrame, inFixed, quit, network = true;
		internal static int hold;
		internal static bool Holding => building || hold > 0;
		static float fixedAccum;
		static string pendingLevel;
		static AsyncOperation pendingOp;

		public static void AddScene(string name, System.Action builder) { scenes[name] = builder; }
		public static void ClearScenes() { scenes.Clear(); }
		public static bool QuitRequested => quit;
		public static int ExceptionCount { get; private set; } // exceptions thrown by the game's messages and coroutines (logged, as Unity does)
		public static void PressKey(KeyCode key) { keysNext.Add(key); }
		public static void SetNetwork(bool on) { network = on; }
		public static List<GameObject> AllObjects() => objects.FindAll(g => !g.dead);

		public static void Reset(string persistentDataPath)
		{
			foreach (var g in objects) foreach (var c in g.comps) c.dead = true;
			foreach (var g in objects) g.dead = true;
			objects.Clear(); invokes.Clear(); coroutines.Clear(); toDestroy.Clear(); keysNow.Clear(); keysNext.Clear();
			Time.time = Time.deltaTime = Time.realtimeSinceStartup = fixedAccum = 0;
			Time.timeScale = 1; Time.fixedDeltaTime = 0.02f; Time.frameCount = 0;
			ExceptionCount = 0; network = true; quit = building = loading = inFrame = inFixed = false; hold = 0;
			pendingLevel = null; pendingOp = null;
			Application.loadedLevelName = "";
			Application.persistentDataPath = persistentDataPath;
			Resources.cache.Clear();
			PlayerPrefs.Load();
		}

		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds - 1e-4f; t += 1f / 30) Frame(1f / 30);
		}

		// One frame; the player's touches of this frame (input) come after the Starts, as NGUI's UICamera handles them in its Update.
		public static void Frame(float realDt, System.Action input = null)
		{
			inFrame = true;
			try
			{
				Time.realtimeSinceStartup += realDt;
				Time.deltaTime = realDt * Time.timeScale;
				Time.time += Time.deltaTime;
				Time.frameCount++;
				keysNow.Clear(); keysNow.UnionWith(keysNext); keysNext.Clear();
				foreach (var b in Behaviours())
					if (!b.started && Live(b)) { b.started = true; var r = Send(b, "Start") as IEnumerator; if (r != null) ((MonoBehaviour)b).StartCoroutine(r); }
				input?.Invoke();
				fixedAccum += Time.deltaTime;
				// Unlike Unity, no Time.maximumDeltaTime cap applies, neither to deltaTime nor
				// here: a 1 s frame at timeScale 1 with the default step of 0.02 runs all 50
				// FixedUpdate steps in one frame.
				while (fixedAccum >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
				{
					fixedAccum -= Time.fixedDeltaTime;
					inFixed = true;
					foreach (var b in Behaviours()) if (b.started && Live(b)) Send(b, "FixedUpdate");
					Physics.Step(Time.fixedDeltaTime);
					inFixed = false;
				}
				foreach (var b in Behaviours()) if (b.started && Live(b)) Send(b, "Update");
				foreach (var a in Components<Animation>()) a.Advance(Time.deltaTime);
				foreach (var i in invokes.ToArray())
					if (i.due <= Time.time && invokes.Remove(i) && !i.owner.dead) Send(i.owner, i.method);
				Resume(false);
				foreach (var b in Behaviours()) if (b.started && Live(b)) Send(b, "LateUpdate");
				Resume(true);
				FlushDestroy();
				// Progress rises by a fixed 0.1 per frame whatever the scene, so the level opens
				// at the end of the tenth frame after LoadLevelAsync; Unity's progress follows the
				// real loading instead.
				if (pendingOp != null && !pendingOp.isDone && (pendingOp.progress = Math.Min(1f, pendingOp.progress + 0.1f)) >= 1f)
				{
					var op = pendingOp; pendingOp = null; LoadNow(op.level); op.isDone = true;
				}
				if (pendingLevel != null) { var l = pendingLevel; pendingLevel = null; LoadNow(l); }
			}
			finally { inFrame = inFixed = false; }
		}

		public static void Quit()
		{
			foreach (var b in Behaviours()) if (b.awoken && !b.dead && b.gameObject.activeInHierarchy) Send(b, "OnApplicationPause", true);
			foreach (var b in Behaviours()) if (b.awoken && !b.dead && b.gameObject.activeInHierarchy) Send(b, "OnApplicationQuit");
			FlushDestroy();
			AndroidJavaObject.Stopped();
		}

		// ---- engine internals ----
		static bool Live(Behaviour b) => !b.dead && b.awoken && b.enabled && b.gameObject.activeInHierarchy;
		static List<Behaviour> Behaviours()
		{
			var l = new List<Behaviour>();
			foreach (var g in objects.ToArray()) foreach (var c in g.comps) if (c is MonoBehaviour m) l.Add(m);
			return l;
		}
		internal static List<T> Components<T>() where T : Component
		{
			var l = new List<T>();
			foreach (var g in objects.ToArray()) if (g.activeInHierarchy) foreach (var c in g.comps) if (c is T t && !c.dead) l.Add(t);
			return l;
		}

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		// Calls a message method by name (public or private, declared here or in a base class); returns what it returns.
		internal static object Send(Component c, string name, object arg = null)
		{
			var key = (c.GetType(), name);
			if (!methods.TryGetValue(key, out var m))
			{
				for (var t = c.GetType(); m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (mi.Name == name && mi.GetParameters().Length <= 1 && (m == null || mi.GetParameters().Length == 1 && arg != null)) m = mi;
				methods[key] = m;
			}
			if (m == null) return null;
			try { return m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null); }
			catch (Exception e) { ExceptionCount++; Debug.LogError(e is TargetInvocationException t ? t.InnerException : e); return null; }
		}

		internal static void Wake(Behaviour b)
		{
			b.awoken = true;
			Send(b, "Awake");
			if (b.enabled && !b.dead && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
		}
		internal static void Activated(GameObject g, bool on)
		{
			if (Holding || g.dead) return;
			foreach (var c in g.comps.ToArray())
				if (c is MonoBehaviour b && !b.dead)
				{
					if (on) { if (!b.awoken) Wake(b); else if (b.enabled) Send(b, "OnEnable"); }
					else if (b.awoken && b.enabled) Send(b, "OnDisable");
				}
		}
		internal static void Activate(GameObject root)
		{
			var nodes = new List<GameObject>();
			GameObject.Collect(root.transform, nodes);
			foreach (var g in nodes) if (g.activeInHierarchy) Activated(g, true);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { routine = routine, owner = owner };
			Step(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}
		static void Step(Coroutine co)
		{
			try
			{
				if (!co.routine.MoveNext()) { Finish(co); return; }
			}
			catch (Exception e) { ExceptionCount++; Debug.LogError(e); Finish(co); return; }
			var y = co.routine.Current;
			co.wait = y is IEnumerator ie ? co.owner.StartCoroutine(ie) : y;
			co.frame = Time.frameCount;
		}
		// A coroutine waiting on one that ends goes on at once.
		static void Finish(Coroutine co)
		{
			co.done = true;
			foreach (var w in coroutines.ToArray()) if (w.wait == co && !w.done) Step(w);
		}
		// endOfFrame: resume those waiting on WaitForEndOfFrame; else the others that are due.
		static void Resume(bool endOfFrame)
		{
			foreach (var co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.dead || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				bool ready = co.wait is WaitForEndOfFrame ? endOfFrame
					: !endOfFrame && (co.wait is AsyncOperation op ? op.isDone : co.wait is Coroutine c ? c.done : co.frame < Time.frameCount);
				if (ready) Step(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void MarkDestroy(Object o) { if (!toDestroy.Contains(o)) toDestroy.Add(o); }
		static void FlushDestroy()
		{
			while (toDestroy.Count > 0)
			{
				var o = toDestroy[0];
				toDestroy.RemoveAt(0);
				DestroyNow(o);
			}
		}
		internal static void DestroyNow(Object o)
		{
			if (o.dead) return;
			if (o is GameObject g)
			{
				var nodes = new List<GameObject>();
				GameObject.Collect(g.transform, nodes);
				foreach (var n in nodes)
				{
					bool act = n.activeInHierarchy;
					foreach (var c in n.comps.ToArray()) Kill(c, act);
				}
				g.transform.Detach();
				foreach (var n in nodes) { n.dead = true; objects.Remove(n); }
			}
			else if (o is Component c && !(c is Transform)) { Kill(c, c.gameObject.activeInHierarchy); c.gameObject.comps.Remove(c); }
			else o.dead = true;
		}
		static void Kill(Component c, bool active)
		{
			if (c is MonoBehaviour b && b.awoken && !b.dead)
			{
				if (active && b.enabled) Send(b, "OnDisable");
				Send(b, "OnDestroy");
			}
			c.dead = true;
		}

		internal static void LoadLevel(string name)
		{
			if (inFrame || loading) pendingLevel = name; else LoadNow(name);
		}
		internal static AsyncOperation LoadLevelAsync(string name)
		{
			pendingOp = new AsyncOperation { level = name };
			return pendingOp;
		}
		static void LoadNow(string name)
		{
			if (!scenes.TryGetValue(name, out var builder)) { Debug.LogError("Level '" + name + "' couldn't be loaded: no such scene"); return; }
			loading = true;
			try
			{
				foreach (var g in objects.ToArray())
					if (!g.dead && g.transform.parent == null && !g.keep) DestroyNow(g);
				invokes.RemoveAll(i => i.owner.dead);
				Application.loadedLevelName = name;
				int first = objects.Count;
				building = true;
				try { builder(); }
				finally { building = false; }
				foreach (var g in objects.GetRange(first, objects.Count - first))
					if (g.activeInHierarchy) Activated(g, true);
				FlushDestroy();
			}
			finally { loading = false; }
		}
	}
}
