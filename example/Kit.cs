// The host's part: the two helpers that make a scene's objects the way the Unity scene holds them.
using System;
using System.Reflection;
using UnityEngine;

namespace Host
{
	public static class Kit
	{
		// The object at a path such as "UI Root/Main/Play", made with its parents where absent, with these components added.
		public static GameObject Add(string path, params Type[] components)
		{
			string[] names = path.Trim('/').Split('/');
			Transform at = null;
			foreach (GameObject go in EngineHost.AllObjects())
				if (go != null && go.transform.parent == null && go.name == names[0]) { at = go.transform; break; }
			if (at == null)
				at = new GameObject(names[0]).transform;
			for (int i = 1; i < names.Length; i++)
			{
				Transform child = at.Find(names[i]);
				if (child == null)
				{
					child = new GameObject(names[i]).transform;
					child.parent = at;
					child.localPosition = Vector3.zero;
				}
				at = child;
			}
			foreach (Type type in components)
				if (at.gameObject.GetComponent(type) == null)
					at.gameObject.AddComponent(type);
			return at.gameObject;
		}

		public static T Add<T>(string path) where T : Component
		{
			return (T)Add(path, typeof(T)).GetComponent(typeof(T));
		}

		// Fills the still-empty GameObject and Component fields of c with children of its object named after the fields.
		public static T Fill<T>(T c) where T : Component
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.GetValue(c) as UnityEngine.Object)
					continue;
				if (f.FieldType != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(f.FieldType) || f.FieldType.IsAbstract))
					continue;
				GameObject child = Add(Commands.PathOf(c.gameObject) + "/" + f.Name);
				if (f.FieldType == typeof(GameObject))
					f.SetValue(c, child);
				else if (f.FieldType == typeof(Transform))
					f.SetValue(c, child.transform);
				else
					f.SetValue(c, child.GetComponent(f.FieldType) ?? child.AddComponent(f.FieldType));
			}
			return c;
		}

		// The objects that the scene holds hidden at its start.
		public static void Hide(params GameObject[] objects)
		{
			foreach (GameObject go in objects)
				go.active = false;
		}

		// Missing art: the clips that the code plays, with their lengths.
		public static void Clips(GameObject go, params object[] nameThenLength)
		{
			Animation animation = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
			for (int i = 0; i + 1 < nameThenLength.Length; i += 2)
				animation.AddClip((string)nameThenLength[i], Convert.ToSingle(nameThenLength[i + 1]));
		}

		// A button whose handler the scene itself names.
		public static void OnClick(GameObject go, EventDelegate.Callback handler)
		{
			(go.GetComponent<UIButton>() ?? go.AddComponent<UIButton>()).onClick.Add(new EventDelegate(handler));
		}
	}
}
