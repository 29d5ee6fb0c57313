using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class UtilityTests
	{
		/// <summary>
		/// Each call uses a new folder, so files never collide, and the loaders can check the
		/// decoded size against the given width and height.
		/// </summary>
		static string Png(int width, int height)
		{
			string file = Path.Combine(HostRun.NewSaveFolder(), "image.png");
			File.WriteAllBytes(file, new Texture2D(width, height).EncodeToPNG());
			return file;
		}

		[Fact]
		public void DebugAndLogFlagsComeFromTheResourcesAndGateTheLogger()
		{
			HostRun.Boot();
			string assets = Application.dataPath;
			// Resources are read from under the data path, so a temporary Assets folder lets the
			// test write its own flag files.
			Application.dataPath = Path.Combine(HostRun.NewSaveFolder(), "Assets");
			Directory.CreateDirectory(Path.Combine(Application.dataPath, "Resources"));
			try
			{
				File.WriteAllText(Path.Combine(Application.dataPath, "Resources", "debugMode.txt"), "1");
				File.WriteAllText(Path.Combine(Application.dataPath, "Resources", "logMode.txt"), "1");
				ALLETOR.DebugMode.Awake();
				Assert.True(ALLETOR.DebugMode.active && ALLETOR.DebugMode.activeLog);
				// With logging on, the screenshot's save path appears in the output.
				Assert.Contains("Took screenshot to: " + Application.persistentDataPath, HostRun.Run("screenshot"));

				// A trailing newline is enough to turn logging off, so the file content is matched
				// exactly rather than trimmed.
				File.WriteAllText(Path.Combine(Application.dataPath, "Resources", "logMode.txt"), "1\n");
				ALLETOR.DebugMode.Awake();
				Assert.False(ALLETOR.DebugMode.activeLog);
				Assert.DoesNotContain("Took screenshot", HostRun.Run("screenshot"));
			}
			finally
			{
				Application.dataPath = assets;
				// Awake runs again on the real resources, which leave both flags off.
				ALLETOR.DebugMode.Awake();
			}
			Assert.False(ALLETOR.DebugMode.active || ALLETOR.DebugMode.activeLog);
		}

		[Fact]
		public void ScreenshotIsAPngOfTheCamerasAtItsResolution()
		{
			string save = HostRun.Boot();
			string run = HostRun.Run("screenshot");
			// Shots go to a Screenshots folder under the save folder; Single requires exactly one
			// from this run.
			string[] shots = Directory.GetFiles(Path.Combine(save, "Screenshots"), "*.png");
			byte[] png = File.ReadAllBytes(Assert.Single(shots));
			Assert.Contains("screenshot " + Path.GetFileName(shots[0]), run);
			Assert.EndsWith(" 2550x3300.png", shots[0]);
			Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
			// PNG stores width and height as big-endian 32-bit integers at bytes 16-19 and 20-23;
			// 2550 is 0x000009F6, so its bytes give 9 << 8 | 246.
			Assert.Equal(2550, (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19]);
			Assert.Equal(3300, (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23]);
			// The corner pixel must equal the camera's clear colour, with alpha left out.
			Color32 pixel = new WWW("file://" + shots[0]).texture.GetPixel(0, 0), background = Camera.main.backgroundColor;
			Assert.Equal(new[] { background.r, background.g, background.b }, new[] { pixel.r, pixel.g, pixel.b });
		}

		[Fact]
		public void OrientationCheckTurnsPortraitBackToLandscapeAndTheHelperGoes()
		{
			HostRun.Boot();
			try
			{
				// From portrait the check goes through LandscapeLeft back to auto-rotation and
				// switches portrait rotation off; in both cases the helper object is removed.
				Assert.Contains("orientation LandscapeLeft, portrait rotation on, helper gone", HostRun.Run("orientation landscape"));
				Assert.Contains("orientation Portrait -> LandscapeLeft -> AutoRotation, portrait rotation off, helper gone", HostRun.Run("orientation portrait"));
				Assert.False(Screen.autorotateToPortraitUpsideDown);
			}
			finally
			{
				// Screen settings are shared, so landscape and both portrait rotations are put
				// back.
				Screen.orientation = ScreenOrientation.LandscapeLeft;
				Screen.autorotateToPortrait = Screen.autorotateToPortraitUpsideDown = true;
			}
		}

		// A web server on this machine: the image and a text; anything else is not found.
		static HttpListener Serve(byte[] image, out string url)
		{
			// A TcpListener on port 0 is given a free port by the OS and is stopped so the
			// HttpListener can bind to it.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(url);
			listener.Start();
			new Thread(() =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext context;
					// GetContext throws once the listener is stopped or disposed, which ends the
					// thread.
					try { context = listener.GetContext(); } catch (Exception) { return; }
					// Only /avatar.png and /hello.txt have bodies; any other path gets 404 with an
					// empty body.
					byte[] body = context.Request.Url.AbsolutePath == "/avatar.png" ? image : context.Request.Url.AbsolutePath == "/hello.txt" ? Encoding.UTF8.GetBytes("hello") : null;
					context.Response.StatusCode = body == null ? 404 : 200;
					context.Response.OutputStream.Write(body ?? new byte[0]);
					context.Response.Close();
				}
			}) { IsBackground = true }.Start();
			return listener;
		}

		[Fact]
		public void ProfileImageAndHttpRequestOverHttpAndFile()
		{
			HostRun.Boot();
			using (HttpListener server = Serve(new Texture2D(5, 3).EncodeToPNG(), out string url))
			{
				// A 5x3 image over HTTP and a 2x7 one from disk cover both schemes; the missing
				// text must give the failure line.
				string run = HostRun.Run("download " + url + "avatar.png", "download file://" + Png(2, 7), "http " + url + "hello.txt", "http " + url + "missing.txt");
				Assert.Contains("downloaded texture 5x3", run);
				Assert.Contains("downloaded texture 2x7", run);
				Assert.Contains("http answered: hello", run);
				Assert.Contains("http failed", run);

				// OnResponse comes after 1.5 seconds of engine time, past the one-second timeout,
				// so the request reports an error with text timeout.
				ME.Net.HttpRequest late = new ME.Net.HttpRequest { url = url + "hello.txt", timeout = 1f };
				late.OnRequest();
				Engine.Wait(1.5f);
				late.OnResponse();
				Assert.True(late.isError);
				Assert.Equal("timeout", late.text);
			}
		}

		[Fact]
		public void AnnouncementShowsItsImageAndReportsATouchToTheChannelPlugin()
		{
			HostRun.Boot(china: true);
			Assert.Contains("announcement shown, image 6x4", HostRun.Run("announce file://" + Png(6, 4)));
			TextWriter console = Console.Out;
			StringWriter device = new StringWriter();
			// The plugin call only reaches the console while engine logging is on, so the console
			// is captured into a StringWriter during the touch.
			Console.SetOut(device);
			Engine.logEnabled = true;
			try
			{
				HostRun.Run("touch Announcement");
			}
			finally
			{
				Engine.logEnabled = false;
				Console.SetOut(console);
			}
			Assert.Contains("UnityPlugin.UploadClick()", device.ToString());
		}

		[Fact]
		public void VersionQueryAnswersOnceWithTheReceiptsEmptyVersionFromOneKeptTester()
		{
			HostRun.Boot();
			// Splitting on the expected line and subtracting one counts its occurrences, which
			// must be exactly one.
			Assert.Equal(1, HostRun.Run("version").Split("purchase-time version: \"\"").Length - 1);
			HostRun.Run("click Editor", "version");
			// A second query after entering the editor must reuse the one VersionTester instead of
			// adding another.
			Assert.Single(UnityEngine.Object.FindObjectsOfType<VersionTester>());
		}

		[Fact]
		public void ConflictPopupShowsBothSavesAndAnswersWithTheChoice()
		{
			HostRun.Boot();
			// Local tries are set to 3 while the remote copy has none, so the two sides differ.
			SaveManager.Instance.GetLevelProgress(0, 0).tries = 3;
			string shown = HostRun.Run("conflict", "show", "click KeepLocal", "show");
			Assert.Contains("text LocalTries: 3", shown);
			Assert.Contains("text RemoteTries: 0", shown);
			Assert.Contains("buttons: KeepLocal, KeepRemote, Cancel", shown);
			Assert.Contains("conflict answer: KeepLocal", shown);
			// Only output after the answer is searched, so the popup shown earlier does not count.
			Assert.Contains("PopupLayer: -", shown.Substring(shown.IndexOf("conflict answer")));
			Assert.Contains("conflict answer: KeepRemote", HostRun.Run("conflict", "click KeepRemote"));
			Assert.Contains("conflict answer: Cancelled", HostRun.Run("conflict", "click Cancel"));
		}

		[Fact]
		public void LeaderboardHelperFindsThePlayerAndTheNeighbouringScores()
		{
			LeaderboardData board = new LeaderboardData();
			foreach (var (id, value) in new[] { ("a", 100L), ("b", 50L), ("me", 75L), ("c", 70L), ("d", 90L) })
				board.scores.Add(new LeaderboardData.Score { playerId = id, value = value });

			LeaderboardData.Score me = LeaderboardHelper.FindScoreForPlayer(board, "me");
			Assert.Equal(75, me.value);
			// The found score is a copy, not the board's own entry.
			Assert.NotSame(board.scores[2], me);
			Assert.Null(LeaderboardHelper.FindScoreForPlayer(board, "nobody"));

			// For 75 the pair is the nearest lower score c (70) and the nearest higher d (90);
			// beaten lists b (50) and c (70).
			LeaderboardData.Score[] around = LeaderboardHelper.FindNeighbouringScoreInLeaderboard(board, "me", 75, out List<string> beaten);
			Assert.Equal(new[] { "c", "d" }, around.Select(s => s.playerId));
			Assert.Equal(new[] { "b", "c" }, beaten);
			// At 120 the nearest lower is a (100), and no score above it leaves the second slot
			// null.
			around = LeaderboardHelper.FindNeighbouringScoreInLeaderboard(board, "me", 120, out beaten);
			Assert.Equal("a", around[0].playerId);
			Assert.Null(around[1]);
		}

		[Fact]
		public void SceneComponentsRunInTheMenuAndTheGame()
		{
			HostRun.Boot();
			Transform play = UnityEngine.Object.FindObjectOfType<MainMenuGui>().playButton.transform;
			HostRun.Run("frames 10");
			// After ten frames the play button's pulse has moved its scale off 1 but kept it
			// within 0.94 to 1.05.
			Assert.InRange(play.localScale.x, 0.94f, 1.05f);
			Assert.NotEqual(1f, play.localScale.x);
			Assert.Single(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == "BackgroundArt(Clone)" && t.parent.name == "MenuBackground");

			DropletController droplets = UnityEngine.Object.FindObjectOfType<MainMenuGui>().dailyChallengeDroplet;
			Assert.False(droplets.gameObject.activeSelf);
			droplets.gameObject.SetActive(true);
			int falling = 0;
			for (int frame = 0; frame < 120; frame++)
			{
				Engine.Step();
				// The cast counts a frame only when the lookup's first pixel is fully opaque; a
				// total between 1 and 119 over 120 frames shows the droplet both changes and
				// rests.
				falling += (int)((Texture2D)droplets.GetComponent<UnityEngine.UI.RawImage>().material.GetTexture("_DynamicDropletLookup")).GetPixel(0, 0).a;
			}
			Assert.InRange(falling, 1, 119);

			Action sound = Firework.onExplode;
			int explosions = 0;
			string game = HostRun.Run("click Editor", "type SaveName giu1_001", "click TestLevel", "wait 3", "show");
			Assert.Contains("text Fps: FPS: 30.00", game);
			Assert.Contains("text MinFps: min: 30.00", game);
			// The original hook is chained so its sound still plays, and it is restored in
			// finally.
			Firework.onExplode = () => { explosions++; sound(); };
			try
			{
				HostRun.Run("click Play", "wait 1");
				// Finishing the game directly starts the fireworks; three stay after ten seconds
				// and a restart removes them.
				GameController.Instance.FinishGame();
				HostRun.Run("wait 10");
				Assert.True(explosions > 0);
				Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<Firework>().Length);
				HostRun.Run("click Restart", "wait 8");
				Assert.Empty(UnityEngine.Object.FindObjectsOfType<Firework>());
			}
			finally
			{
				Firework.onExplode = sound;
			}
		}
	}
}
