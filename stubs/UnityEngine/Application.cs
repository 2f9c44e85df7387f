// Stand-in for Unity's Application and NetworkReachability (plain replacement; Unity is not to be had here).
// Levels are the scene builders the host registered with EngineHost.AddScene.
namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static string persistentDataPath { get; internal set; } = "";
		public static NetworkReachability internetReachability => EngineHost.network ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
		public static void LoadLevel(string name) => EngineHost.LoadLevel(name);
		public static AsyncOperation LoadLevelAsync(string name) => EngineHost.LoadLevelAsync(name);
		public static void Quit() { EngineHost.quit = true; }
	}
}
