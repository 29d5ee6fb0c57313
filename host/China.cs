// The China build's parts of the scenes, as that channel's scene files would hold them: the channel
// plugin and the channel-server bootstrap (pointed at the channel-server stand-in on this machine),
// Umeng's lifecycle object and its demo in the menu; the WeChat share object and the free-checkpoint
// purchase popups in the game. The host also plays the device's side of the channel plugin, which
// hands over the app's MD5 and the SIM key. And the commands those parts need.
using System;
using System.IO;
using System.Security.Cryptography;
using cn.sharesdk.unity3d;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
	static class China
	{
		// Each start is a new device start: no channel plugin yet, no settings loaded.
		public static void Boot()
		{
			Plugin_Miririo._plugin = null;
			Plugin_Miririo.SaveAppMD5 = Plugin_Miririo.SimKey = string.Empty;
			Server_Miririo.GameAccessName = Server_Miririo.GameAccessID = Server_Miririo.Security = Server_Miririo.Md5Swtich = string.Empty;
		}

		public static void Menu()
		{
			if (!ChanceAdManager.Instance.IsChina())
				return;
			if (Plugin_Miririo.Instance != null)
			{
				SceneManager.sceneLoaded -= HandOverKeys;
				SceneManager.sceneLoaded += HandOverKeys;
			}

			Server();

			if (UnityEngine.Object.FindObjectOfType<UmengManager>() == null)
				new GameObject("UmengManager").AddComponent<UmengManager>();
			new GameObject("UmengExample").AddComponent<Example>();
		}

		// The channel-server bootstrap with the score server's session, pointed at the stand-ins.
		static void Server()
		{
			string url = ChannelServer.Start(Path.Combine(Session.FindAssets(), "..", "stubs", "Sdk", "ChannelServer")).url;
			Server_Miririo server = new GameObject("Server_Miririo").AddComponent<Server_Miririo>();
			server.serverlocal = url + "setting";
			server.time = url + "datetime.php";
			server.exchange = url + "op/index.php/Api/Excode/verify";
			server.accesstoken = "channel-token";
			server.Version = "1.0";
			server.CurrentChannel = "Miririo";
			server.LogShow = true;

			ScoreServer score = ScoreServer.Start();
			server.mJFsocket = server.gameObject.AddComponent<JFSocket>();
			server.mJFsocket.address = "127.0.0.1";
			server.mJFsocket.port = score.port;
			server.UpLoadSocreWeb = score.url + "demo.cgi?";
		}

		// The device's side of the channel plugin, once it has started: the app's MD5 and the SIM key.
		static void HandOverKeys(Scene scene, LoadSceneMode mode)
		{
			SceneManager.sceneLoaded -= HandOverKeys;
			if (Plugin_Miririo._plugin == null || Plugin_Miririo.SaveAppMD5 != string.Empty)
				return;
			using (MD5 md5 = MD5.Create())
				Plugin_Miririo.SaveAppMD5 = Convert.ToHexString(md5.ComputeHash(File.ReadAllBytes(typeof(Plugin_Miririo).Assembly.Location))).ToLowerInvariant();
			Plugin_Miririo.SimKey = SystemInfo.deviceUniqueIdentifier;
		}

		public static void Game(ResultsGui results, PanelManager popups)
		{
			if (!ChanceAdManager.Instance.IsChina())
				return;
			Server();
			new GameObject("ShareSDK", typeof(ShareSDK), typeof(ShareInstance), typeof(cn.sharesdk.unity3d.sdkporter.ManagePlatforms));

			GameObject canvas = popups.canvas.gameObject;
			MessagePopup_1 popup1 = Ui.Panel<MessagePopup_1>(canvas, "MessagePopup_1");
			Ui.Button(popup1.gameObject, "Buy", popup1.CheckPoint);
			Ui.Button(popup1.gameObject, "Close", popup1.ButtonCloseCurrentPopup);
			MessagePopup_2 popup2 = Ui.Panel<MessagePopup_2>(canvas, "MessagePopup_2");
			Ui.Button(popup2.gameObject, "Buy", popup2.CheckPoint);
			Ui.Button(popup2.gameObject, "Close", popup2.ButtonCloseCurrentPopup);
			MenuScene.Add(popups, popup1, popup2);

			results.messagePopup = popup1;
			Ui.Button(results.gameObject, "FreeCheckpoints", results.GrantFreeCheckpoints_before);
			Ui.Button(results.gameObject, "FreeCheckpointsOffer", () => results.ButtonOpenPopup(popup2));
		}

		// gift CODE: redeems a gift code; network off: the score server's session drops; gui LABEL:
		// presses an IMGUI button.
		public static bool Command(string verb, string argument, TextWriter output)
		{
			switch (verb)
			{
				case "gift":
					Server_Miririo server = Server_Miririo.Instance;
					if (server == null)
					{
						output.WriteLine("no Server_Miririo");
						return true;
					}
					Server_Miririo.reward_type = Server_Miririo.reward_num = "-1";
					server.StartCoroutine(server.Gift_GetPid(argument));
					Engine.Wait(0.5f);
					output.WriteLine("gift " + argument + ": reward type " + Server_Miririo.reward_type + ", number " + Server_Miririo.reward_num);
					return true;
				case "gui":
					Engine.PressGUIButton(argument);
					Engine.Step();
					output.WriteLine("pressed " + argument);
					return true;
				case "network":
					Server_Miririo.Instance.mJFsocket.enabled = argument != "off";
					Engine.Step();
					output.WriteLine("network " + argument);
					return true;
			}
			return false;
		}
	}
}
