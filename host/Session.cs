// Starts the game as on a device: resets the engine, points it at the repository's Assets and the
// save folder, makes the prefabs, registers one scene builder per build index and loads the main
// menu.
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
	public static class Session
	{
		// The host name the internet check looks up: this machine, so the online paths run here.
		public static string internetHost = "localhost";
		// The game's data folder when not the repository's Assets (a copy, e.g. with debug mode on).
		public static string assetsDir;

		public static void Boot(string dataDir, bool china)
		{
			Engine.Reset();
			Application.dataPath = assetsDir ?? FindAssets();
			if (dataDir != null)
			{
				Directory.CreateDirectory(dataDir);
				Application.persistentDataPath = Path.GetFullPath(dataDir);
			}
			ChanceAdManager.Instance.china = china;
			// The back key's shared throttle as a new process has it: the engine's time starts again at 0.
			typeof(BackButtonController).GetField("lastClickTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0f);
			China.Boot();

			Prefabs.Register();
			Engine.RegisterScene((int)Scenes.MainMenu, Scenes.MainMenu.ToString(), MenuScene.Build);
			Engine.RegisterScene((int)Scenes.Ingame, Scenes.Ingame.ToString(), GameScene.Build);
			Engine.RegisterScene((int)Scenes.Loading, Scenes.Loading.ToString(), EditorScenes.Loading);
			Engine.RegisterScene((int)Scenes.EditorMenu, Scenes.EditorMenu.ToString(), EditorScenes.EditorMenu);
			Engine.RegisterScene((int)Scenes.TerrainEditor, Scenes.TerrainEditor.ToString(), EditorScenes.TerrainEditor);
			SceneManager.LoadScene((int)Scenes.MainMenu);
			Engine.Wait(1f);
		}

		public static string FindAssets()
		{
			for (DirectoryInfo dir = new DirectoryInfo(System.AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			{
				if (File.Exists(Path.Combine(dir.FullName, "Game.sln")))
					return Path.Combine(dir.FullName, "Assets");
			}
			return Path.GetFullPath("Assets");
		}
	}
}
