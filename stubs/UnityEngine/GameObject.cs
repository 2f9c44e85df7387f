// Stand-in for Unity's UnityEngine.GameObject, Unity 4 API (`active`, SetActiveRecursively) (plain replacement; Unity is not to be had here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool self = true, keep;
		public Transform transform { get; }
		public GameObject gameObject => this;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = new Transform();
			transform.go = this;
			comps.Add(transform);
			EngineHost.objects.Add(this);
			foreach (var t in components) AddComponent(t);
		}

		public bool activeSelf => self;
		public bool activeInHierarchy => self && !dead && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		// Unity 4: reading `active` tells whether the object is active in the hierarchy; setting it sets the object's own flag.
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value) { Change(() => self = value); }
		public void SetActiveRecursively(bool value) { Change(() => SetAll(transform, value)); }
		static void SetAll(Transform t, bool v) { t.gameObject.self = v; foreach (Transform c in t) SetAll(c, v); }
		// Runs Awake/OnEnable/OnDisable on each object of the subtree whose activeInHierarchy changed.
		internal void Change(System.Action change)
		{
			var nodes = new List<GameObject>();
			Collect(transform, nodes);
			var before = nodes.ConvertAll(g => g.activeInHierarchy);
			change();
			for (int i = 0; i < nodes.Count; i++)
				if (nodes[i].activeInHierarchy != before[i]) EngineHost.Activated(nodes[i], !before[i]);
		}
		internal static void Collect(Transform t, List<GameObject> list) { list.Add(t.gameObject); foreach (Transform c in t) Collect(c, list); }

		public Animation animation => GetComponent<Animation>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Collider collider => GetComponent<Collider>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Renderer renderer => GetComponent<Renderer>();

		public T GetComponent<T>() { foreach (var c in comps) if (c is T t && !c.dead) return t; return default(T); }
		public Component GetComponent(Type type) { foreach (var c in comps) if (type.IsInstanceOfType(c) && !c.dead) return c; return null; }
		public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in comps) if (c is T t && !c.dead) l.Add(t); return l.ToArray(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var nodes = new List<GameObject>();
			Collect(transform, nodes);
			var l = new List<T>();
			foreach (var g in nodes)
				if (includeInactive || g.activeInHierarchy) l.AddRange(g.GetComponents<T>());
			return l.ToArray();
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			if (c is MonoBehaviour b && activeInHierarchy && !EngineHost.Holding) EngineHost.Wake(b);
			return c;
		}

		// Calls the method of that name (public or not) on every component of this object.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (var c in comps.ToArray()) if (!c.dead) EngineHost.Send(c, methodName, value);
		}

		// By path ("/Stage/Match" from the root, "A/B" anywhere) or by name, among active objects.
		public static GameObject Find(string name)
		{
			foreach (var g in EngineHost.objects)
			{
				if (!g.activeInHierarchy) continue;
				string path = g.name;
				for (var p = g.transform.parent; p != null; p = p.parent) path = p.name + "/" + path;
				if (name.StartsWith("/") ? "/" + path == name : path == name || path.EndsWith("/" + name)) return g;
			}
			return null;
		}
	}
}
