// The host's part: a builder for each scene, as the Unity scenes hold their objects. Tests use the same builders.
using System.Reflection;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		// A fresh engine on this data folder, the scene builders handed in, and the first scene loaded.
		public static void Start(string persistentDataPath)
		{
			EngineHost.Reset(persistentDataPath);
			EngineHost.AddScene(SceneSwitch.mainMenu, MainMenu);
			EngineHost.AddScene(SceneSwitch.chooseMenu, ChooseMenu);
			EngineHost.AddScene(PlayingData.loadingScene, LoadingScene);
			EngineHost.AddScene(SceneSwitch.gameScene, GameScene);
			Application.LoadLevel(SceneSwitch.mainMenu);
			EngineHost.Frame(Commands.FRAME);
		}

		// The scene's sounds: an AudioSource for each sound of Audio, with its clip.
		static void AddAudio()
		{
			Audio audio = Kit.Fill(Kit.Add<Audio>("Audio"));
			foreach (Transform t in audio.transform)
				t.gameObject.AddComponent<AudioSource>();
			foreach (FieldInfo f in typeof(Audio).GetFields())
				if (f.FieldType == typeof(AudioClip))
					f.SetValue(audio, new AudioClip { name = f.Name });
		}

		static void LoadingScene()
		{
			Kit.Fill(Kit.Add<LoadingCT>("UI Root/Loading"));
		}
	}
}
