// The utility parts of the scenes, as the engine's scene files would hold them: the screenshot
// maker on each scene's camera, the main menu's pulsing play button, its background art spawner,
// the daily button's droplets, the save-conflict popup, the China build's announcement; the game's
// frame-rate counter and the results' fireworks on a win. And commands for the public calls that
// nothing in the game calls yet.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Prime31;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	static class Utilities
	{
		/// <summary>
		/// Adds the main menu's utility parts to a menu that is already built. When the China build
		/// is on, it also adds the announcement board.
		/// </summary>
		public static void Menu(Camera camera, MainMenuGui main, PanelManager popups)
		{
			Screenshots(camera);

			// The play button's scale moves between 0.95 and 1.05, 5% either side of normal, with
			// a speed of 0.005 on each axis.
			ScaleAnim pulse = main.playButton.AddComponent<ScaleAnim>();
			pulse.min = 0.95f;
			pulse.max = 1.05f;
			pulse.speed = new Vector3(0.005f, 0.005f, 0.005f);

			ObjectSpawner spawner = new GameObject("MenuBackground").AddComponent<ObjectSpawner>();
			spawner.prefabToInstantiate = Engine.CreatePrefab("BackgroundArt");
			spawner.localPosition = new Vector3(0f, 0f, 10f);
			spawner.localScale = Vector3.one;

			// The droplet node starts inactive and is switched on only after every field is set,
			// including the private fixedDroplets list.
			GameObject droplet = Ui.Node(main.dailyChallangeButton.gameObject, "Droplets", false);
			droplet.AddComponent<RawImage>();
			main.dailyChallengeDroplet = droplet.AddComponent<DropletController>();
			main.dailyChallengeDroplet.cam = camera;
			main.dailyChallengeDroplet.material = new Material((Shader)null);
			main.dailyChallengeDroplet.multi = 1f;
			main.dailyChallengeDroplet.threshold = 0.5f;
			main.dailyChallengeDroplet.dropletPercent = 0.5f;
			main.dailyChallengeDroplet.gravity = new Vector2(0f, -0.01f);
			main.dailyChallengeDroplet.despawnHeight = 0.2f;
			// fixedDroplets is private, so it is set through reflection: two droplets at x 0.3 and
			// 0.7, both at y 0.9, with zero vectors and values 0.05 and 0.04.
			typeof(DropletController).GetField("fixedDroplets", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.SetValue(main.dailyChallengeDroplet, new List<DropletController.Droplet> { new DropletController.Droplet(new Vector2(0.3f, 0.9f), Vector2.zero, 0.05f), new DropletController.Droplet(new Vector2(0.7f, 0.9f), Vector2.zero, 0.04f) });
			droplet.SetActive(true);

			ConflictPopup conflict = Ui.Panel<ConflictPopup>(popups.canvas.gameObject, "ConflictPopup");
			// Each side's info is three labels on the popup itself, named after the side, e.g.
			// LocalStars, LocalCharacters and LocalTries.
			conflict.localSaveInfo = SaveInfo(conflict.gameObject, "Local");
			conflict.remoteSaveInfo = SaveInfo(conflict.gameObject, "Remote");
			Ui.Button(conflict.gameObject, "KeepLocal", conflict.ButtonKeepLocal);
			Ui.Button(conflict.gameObject, "KeepRemote", conflict.ButtonKeepRemote);
			Ui.Button(conflict.gameObject, "Cancel", conflict.ButtonCancel);
			// The popup is handed to the popup layer; the conflict command later looks for it
			// among that layer's screenPrefabs.
			MenuScene.Add(popups, conflict);

			if (ChanceAdManager.Instance.IsChina())
			{
				// The board gets a Renderer and a 2D collider, and the announce command reads the
				// shown image from this Renderer's material.
				GameObject board = new GameObject("Announcement", typeof(Renderer), typeof(BoxCollider2D));
				Announcement announcement = board.AddComponent<Announcement>();
				announcement.animator = board.AddComponent<Animator>();
				// The board starts in Hidden, and the a1 trigger moves it to Shown, the state the
				// announce command checks for.
				announcement.animator.runtimeAnimatorController = new RuntimeAnimatorController().AddState("Hidden").AddState("Shown").AddTriggerTransition(null, "Shown", "a1");
				announcement.animator.runtimeAnimatorController.defaultState = "Hidden";
				announcement.png = Ui.Node(board, "png");
			}
		}

		/// <summary>
		/// Adds the game scene's parts: a screenshot maker, an fps counter on the GUI canvas, and
		/// fireworks under the results panel.
		/// </summary>
		public static void Game(Camera camera, GameObject guiCanvas, ResultsGui results)
		{
			Screenshots(camera);

			FpsCounter2 fps = Ui.Add<FpsCounter2>(guiCanvas, "FpsCounter");
			fps.fpsText = Ui.Label(fps.gameObject, "Fps");
			fps.minText = Ui.Label(fps.gameObject, "MinFps");

			results.fireworkPrefab = Prefabs.Make<Firework>("Firework");
			Ui.Fill(results.fireworkPrefab);
			// Three firework copies sit under one inactive node, and listing that node in
			// activeOnWin ties it to a win.
			GameObject fireworks = Ui.Node(results.gameObject, "Fireworks", false);
			for (int i = 0; i < 3; i++)
				results.firework.Add(UnityEngine.Object.Instantiate(results.fireworkPrefab, fireworks.transform));
			results.activeOnWin.Add(fireworks);
		}

		static void Screenshots(Camera camera)
		{
			// Each scene gets its own creator, given that scene's camera as its only camera.
			new GameObject("ScreenshotCreator").AddComponent<ScreenshotCreator>().camerasInOrder = new[] { camera };
		}

		static ConflictPopup.SaveInfoGui SaveInfo(GameObject popup, string side)
		{
			return new ConflictPopup.SaveInfoGui { starsText = Ui.Label(popup, side + "Stars"), charactersText = Ui.Label(popup, side + "Characters"), triesText = Ui.Label(popup, side + "Tries") };
		}

		// screenshot; orientation portrait|landscape (the device turned, then the orientation check);
		// download URL (a profile image as a texture); http URL (ME.Net's request); announce URL;
		// touch NAME (a world object touched); version (the app version bought); conflict (the save
		// conflict popup: this save against a new one).
		public static bool Command(string verb, string argument, TextWriter output)
		{
			// Returns true for any verb listed here, even when the action finds nothing to act on,
			// and false for any other verb.
			switch (verb)
			{
				case "screenshot":
					ScreenshotCreator creator = UnityEngine.Object.FindObjectOfType<ScreenshotCreator>();
					if (creator == null)
					{
						output.WriteLine("no ScreenshotCreator");
						return true;
					}
					creator.TakeScreenshot();
					Engine.Step();
					// The newest png by write time in the Screenshots folder under
					// persistentDataPath is taken as the one just made.
					FileInfo shot = new DirectoryInfo(Path.Combine(Application.persistentDataPath, "Screenshots")).GetFiles("*.png").OrderBy(f => f.LastWriteTimeUtc).Last();
					output.WriteLine("screenshot " + shot.Name + " (" + shot.Length + " bytes)");
					return true;
				case "orientation":
					Screen.orientation = argument == "portrait" ? ScreenOrientation.Portrait : ScreenOrientation.LandscapeLeft;
					// Records the orientation after each of three frames and adds it only when it
					// changed, so a single value in the output means it never changed.
					List<string> seen = new List<string> { Screen.orientation.ToString() };
					OrientationHelper.CreateGameObject().CheckOrientation();
					for (int i = 0; i < 3; i++)
					{
						Engine.Step();
						if (seen.Last() != Screen.orientation.ToString())
							seen.Add(Screen.orientation.ToString());
					}
					output.WriteLine("orientation " + string.Join(" -> ", seen) + ", portrait rotation " + (Screen.autorotateToPortrait ? "on" : "off") + ", helper " + (Named("Orientation Helper") == null ? "gone" : "left"));
					return true;
				case "download":
					// Platform initialization runs first when no DownloadHelper exists yet; two
					// frames are then stepped so the profile image callback can write its line.
					if (DownloadHelper.Instance == null)
						new GooglePlayPlatform().Initialize();
					new GooglePlayPlayerData(new GPGPlayerInfo { avatarUrlHiRes = argument }).LoadProfileImage(t => output.WriteLine(t == null ? "download failed" : "downloaded texture " + t.width + "x" + t.height));
					Engine.Step(2);
					return true;
				case "http":
					ME.Net.HttpRequest request = new ME.Net.HttpRequest { url = argument, timeout = 5f };
					request.Responsed += (sender, e) => output.WriteLine("http " + (request.isError ? "failed" : "answered") + ": " + request.text);
					request.OnRequest();
					// Steps frames until the request is done; OnResponse then raises Responsed,
					// which prints the result.
					while (!request.isDone)
						Engine.Step();
					request.OnResponse();
					return true;
				case "announce":
					if (Announcement.Instance == null)
					{
						output.WriteLine("no Announcement");
						return true;
					}
					Announcement.Instance.ReShow(argument);
					Engine.Step(2);
					// After two frames, reports whether the animator is in Shown and the size of
					// the texture on the board's material, if there is one.
					Texture shown = Announcement.Instance.GetComponent<Renderer>().material.mainTexture;
					output.WriteLine("announcement " + (Announcement.Instance.animator.GetCurrentAnimatorStateInfo(0).IsName("Shown") ? "shown" : "hidden") + ", image " + (shown == null ? "none" : shown.width + "x" + shown.height));
					return true;
				case "touch":
					GameObject touched = Named(argument);
					Engine.Click(touched);
					Engine.Step();
					output.WriteLine(touched == null ? "no " + argument : "touched " + argument);
					return true;
				case "version":
					VersionTester.GetPurchaseTimeApplicationVersion(v => output.WriteLine("purchase-time version: \"" + v + "\""));
					return true;
				case "conflict":
					// The local side is the current save from the scene's SaveDatabase, the remote
					// side is a new empty save, and the callback prints the Result chosen.
					System.Collections.Hashtable data = new System.Collections.Hashtable();
					data.Add(ConflictPopup.localSaveData, UnityEngine.Object.FindObjectOfType<SaveDatabase>().SaveData);
					data.Add(ConflictPopup.remoteSaveData, SaveData.CreateEmpty());
					data.Add(ConflictPopup.callbackData, (Action<ConflictPopup.Result>)(r => output.WriteLine("conflict answer: " + r)));
					MenuSystem menu = UnityEngine.Object.FindObjectOfType<MenuSystem>();
					// Opens the first ConflictPopup among the popup layer's screenPrefabs, then
					// waits 0.5 seconds, twice the 0.25 second Open state of the panel animator.
					menu.popupLayer.OpenPanel(menu.popupLayer.screenPrefabs.OfType<ConflictPopup>().First(), data);
					Engine.Wait(0.5f);
					output.WriteLine("opened ConflictPopup");
					return true;
			}
			return false;
		}

		static GameObject Named(string name)
		{
			// The first Transform with a matching name wins; when names repeat, which one that is
			// depends on the order FindObjectsOfType returns.
			Transform found = UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == name);
			return found != null ? found.gameObject : null;
		}
	}
}
