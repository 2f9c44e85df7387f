// Stand-in for Unity's UnityEngine.Object, Component and Behaviour (plain replacement; Unity is not to be had here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

	public class Object
	{
		string _name = "";
		[NonSerialized] internal bool dead;
		public virtual string name { get { return _name; } set { _name = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.dead, bn = (object)b == null || b.dead;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;
		public override bool Equals(object o) => o is Object x ? ReferenceEquals(this, x) : o == null && dead;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object obj) { if (obj != null) EngineHost.MarkDestroy(obj); }
		public static void DontDestroyOnLoad(Object obj)
		{
			var go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.keep = true;
		}
		public static Object FindObjectOfType(Type type)
		{
			foreach (var go in EngineHost.AllObjects())
				if (go.activeInHierarchy)
					foreach (var c in go.comps)
						if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		// Clones a GameObject (or a component's GameObject) with its children and components; fields inside the clone
		// that point at objects/components of the original are pointed at their counterparts in the clone.
		public static Object Instantiate(Object original)
		{
			var go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null)
			{
				var c = (Object)original.MemberwiseClone();
				c.name = original.name + "(Clone)";
				return c;
			}
			var map = new Dictionary<Object, Object>();
			EngineHost.hold++;
			GameObject root;
			try
			{
				root = CloneTree(go, null, map);
				root.name = go.name + "(Clone)";
				root.transform.localPosition = go.transform.position;
				root.transform.localRotation = go.transform.rotation;
				root.transform.localScale = go.transform.localScale;
				foreach (var kv in map)
					if (kv.Key is Component oc && !(oc is Transform))
					{
						foreach (var f in Fields(oc.GetType())) f.SetValue(kv.Value, CopyValue(f.GetValue(oc), f.FieldType, map));
						((Component)kv.Value).CloneFrom(oc);
					}
			}
			finally { EngineHost.hold--; }
			if (root.activeInHierarchy) EngineHost.Activate(root);
			return original is GameObject ? root : map[original];
		}
		static GameObject CloneTree(GameObject o, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(o.name) { self = o.self };
			map[o] = g;
			map[o.transform] = g.transform;
			if (parent != null) g.transform.SetParent(parent, false);
			g.transform.localPosition = o.transform.localPosition;
			g.transform.localRotation = o.transform.localRotation;
			g.transform.localScale = o.transform.localScale;
			foreach (var c in o.comps)
				if (!(c is Transform)) map[c] = g.AddComponent(c.GetType());
			foreach (Transform ch in o.transform) CloneTree(ch.gameObject, g.transform, map);
			return g;
		}
		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();
		// The fields Unity would serialize (public or [SerializeField]; the engine's own state too), minus delegates.
		static List<FieldInfo> Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out var list)) return list;
			list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField)) && f.DeclaringType.Assembly != typeof(Object).Assembly) continue;
					var et = f.FieldType.IsArray ? f.FieldType.GetElementType() : IsList(f.FieldType) ? f.FieldType.GetGenericArguments()[0] : f.FieldType;
					if (typeof(Delegate).IsAssignableFrom(et)) continue;
					if (et.IsValueType || et == typeof(string) || typeof(Object).IsAssignableFrom(et)
						|| (et.IsDefined(typeof(SerializableAttribute), false) && !et.IsGenericType && et.Assembly != typeof(object).Assembly)) list.Add(f);
				}
			fieldCache[type] = list;
			return list;
		}
		static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		static object CopyValue(object v, Type t, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			if (v is Array a)
			{
				var r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), t.GetElementType(), map), i);
				return r;
			}
			if (v is IList l && IsList(t))
			{
				var r = (IList)Activator.CreateInstance(t);
				foreach (var x in l) r.Add(CopyValue(x, t.GetGenericArguments()[0], map));
				return r;
			}
			// Any other value is returned as is, so an instance of a Serializable class held in a
			// field or list element is shared by the clone and the original, whereas Unity gives
			// the clone its own copy.
			return v;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public override string name { get { return go?.name; } set { if (go != null) go.name = value; } }
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Animation animation => GetComponent<Animation>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Collider collider => GetComponent<Collider>();
		public Renderer renderer => GetComponent<Renderer>();
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value);
		internal virtual void CloneFrom(Component original) { }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		[NonSerialized] internal bool awoken, started;
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (awoken && !dead && go.activeInHierarchy && this is MonoBehaviour)
					EngineHost.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}
}
