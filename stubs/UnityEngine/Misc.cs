// Stand-in for Unity's Debug, rendering, sound, particles and camera (plain replacement; Unity is not to be had here).
// Nothing is drawn or heard: these keep their state; AudioSource.Play logs the clip and its volume through Debug.Log.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// This stub always gives false, unlike Unity, which gives true in the editor and in
		/// development builds.
		/// </summary>
		public static bool isDebugBuild => false;
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public enum TextureFormat { RGB24 = 3 }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		/// <summary>
		/// Here ReadPixels copies nothing and EncodeToPNG returns no bytes, unlike Unity, which
		/// reads the active render target and encodes a PNG.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		public byte[] EncodeToPNG() => new byte[0];
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material _material;
		public Material material { get { return _material ?? (_material = new Material { name = name }); } set { _material = value; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class TrailRenderer : Renderer
	{
		public float time = 5;
	}

	public class ParticleSystem : Component
	{
		public float duration = 1;
		public bool loop;
		float started = -1;
		public bool isPlaying => started >= 0 && (loop || Time.time - started < duration);
		public void Play() { started = Time.time; }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60, near = 0.3f;
	}

	public class AudioClip : Object
	{
		public float length = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		float startedAt = -1;
		public bool isPlaying => startedAt >= 0 && (loop || clip == null || Time.realtimeSinceStartup - startedAt < clip.length);
		public void Play()
		{
			startedAt = Time.realtimeSinceStartup;
			Debug.Log("Audio: " + (clip != null ? clip.name : "(no clip)") + " at " + volume.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + (loop ? " (loop)" : ""));
		}
	}
}
