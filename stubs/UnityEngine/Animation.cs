// Stand-in for Unity's legacy Animation, AnimationState, AnimationClip and WrapMode (plain replacement; Unity is not to be had here).
// The art is missing, so the host adds the clips (name and length) with AddClip; time advances with the frames.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object
	{
		public float length;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public bool enabled;
		public float weight, speed = 1, time;
		public int layer;
		public WrapMode wrapMode;
		public float length => clip.length;
		public float normalizedTime { get { return clip.length > 0 ? time / clip.length : 0; } set { time = value * clip.length; } }
	}

	public class Animation : Behaviour, System.Collections.IEnumerable
	{
		[System.NonSerialized] List<AnimationState> states = new List<AnimationState>();
		WrapMode _wrapMode;
		public WrapMode wrapMode { get { return _wrapMode; } set { _wrapMode = value; foreach (var s in states) s.wrapMode = value; } }

		public void AddClip(string name, float length)
		{
			var s = this[name];
			if (s == null) states.Add(s = new AnimationState { name = name, wrapMode = _wrapMode });
			s.clip = new AnimationClip { name = name, length = length };
		}
		public AnimationState this[string name] { get { foreach (var s in states) if (s.name == name) return s; return null; } }
		public bool isPlaying { get { foreach (var s in states) if (s.enabled) return true; return false; } }
		public bool IsPlaying(string name) => this[name]?.enabled == true;
		public System.Collections.IEnumerator GetEnumerator() => states.GetEnumerator(); // its states, as Unity's foreach gives them

		// Starts the clip (from the start unless it is already playing) and stops the others of its layer.
		public bool Play(string name)
		{
			var s = this[name];
			if (s == null) { Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
			foreach (var o in states) if (o != s && o.layer == s.layer) { o.enabled = false; o.weight = 0; }
			if (!s.enabled) s.time = 0;
			s.enabled = true; s.weight = 1;
			return true;
		}
		public void CrossFade(string name) => Play(name);
		public void CrossFade(string name, float fadeLength) => Play(name);

		internal void Advance(float dt)
		{
			if (!enabled) return;
			foreach (var s in states)
			{
				if (!s.enabled) continue;
				s.time += dt * s.speed;
				var mode = s.wrapMode == WrapMode.Default ? _wrapMode : s.wrapMode;
				if ((mode == WrapMode.Default || mode == WrapMode.Once) && s.time >= s.clip.length) { s.enabled = false; s.time = 0; }
			}
		}
		internal override void CloneFrom(Component original)
		{
			states = new List<AnimationState>();
			foreach (var s in ((Animation)original).states)
				states.Add(new AnimationState { name = s.name, clip = s.clip, wrapMode = s.wrapMode, layer = s.layer, speed = s.speed });
		}
	}
}
