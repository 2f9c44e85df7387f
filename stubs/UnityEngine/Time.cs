// Stand-in for Unity's Time, Input, KeyCode and Screen (plain replacement; Unity is not to be had here).
// Time is advanced by EngineHost.Frame: scaled time follows timeScale, realtimeSinceStartup counts the host's frames.
namespace UnityEngine
{
	public static class Time
	{
		static float _deltaTime;
		public static float time { get; internal set; }
		public static float deltaTime { get { return EngineHost.inFixed ? fixedDeltaTime : _deltaTime; } internal set { _deltaTime = value; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1;
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		public static bool GetKeyUp(KeyCode key) => EngineHost.keysNow.Contains(key);
		public static float GetAxis(string axisName) => 0;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static void SetSize(int w, int h) { width = w; height = h; }
	}
}
