/*
 * Boots the game with the China flag set and checks its regional behaviour: the logo sprite and
 * Simplified Chinese culture, the calls sent to the channel plugin for ads, exit, level events and
 * purchases, the remote settings kept in PlayerPrefs, gift codes, sharing and analytics lifecycle
 * events. Most checks search text: HostRun.Run returns the command output plus logged messages,
 * and the Device helper appends whatever was written to Console during those commands. Persistence
 * is checked by booting the same save folder again.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class ChinaTests
	{
		// A run of the debug level that ends in the results.
		static readonly string[] Run = { "click Editor", "type SaveName giu1_001", "click TestLevel", "wait 3", "click Play", "wait 20" };

		// The commands' output with what the device (the channel plugin) is told.
		static string Device(params string[] lines)
		{
			// Console output goes to a StringWriter only while the commands run, and the finally
			// block puts the previous writer back and turns engine logging off again, so a failing
			// command can't leave later tests writing into this buffer with logging on.
			TextWriter console = Console.Out;
			StringWriter device = new StringWriter();
			Console.SetOut(device);
			Engine.logEnabled = true;
			try
			{
				// The console text is appended after the command output, so one Contains searches
				// both.
				return HostRun.Run(lines) + device;
			}
			finally
			{
				Engine.logEnabled = false;
				Console.SetOut(console);
			}
		}

		[Fact]
		public void ChinaLookAndTheChannelPluginsAdsExitLevelEventsAndUnpaidCheckpointPurchase()
		{
			HostRun.Boot(china: true);
			Assert.Equal("logo_2", UnityEngine.Object.FindObjectOfType<MainMenuGui>().Logo.GetComponent<Image>().sprite.name);
			Assert.Equal("zh-CHS", SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);

			// Fifteen seconds on the menu come before Exit, and the output must hold both the show
			// call and the exit call.
			string menu = Device("wait 15", "click Exit");
			Assert.Contains("UnityPlugin.show_insert()", menu);
			Assert.Contains("UnityPlugin.Exit(True)", menu);

			// The debug level is played to its results and free checkpoints are bought there; the
			// plugin is told of the purchase with True, yet the save grants nothing.
			string run = Device(Run.Concat(new[] { "click FreeCheckpoints", "click Buy", "show" }).ToArray());
			Assert.Contains("UnityPlugin.EventInLevel(fail, SelectedLevel", run);
			Assert.False(ResultsGui.instance.rateButton.gameObject.activeSelf);
			Assert.Contains("PopupLayer: MessagePopup_1", run);
			Assert.Contains("UnityPlugin.Buy(FreeCheckpoints, True)", run);
			Assert.False(SaveManager.Instance.IsFreeCheckpointsGranted());
		}

		[Fact]
		public void RemoteSettingsLandInPlayerPrefsANewDaySignsAndAnUnknownChannelFails()
		{
			string folder = HostRun.Boot(china: true);
			Assert.Equal("giveitup2", PlayerPrefs.GetString("GameAccessNameBuff"));
			Assert.Equal("FreeCheckpoints_1", PlayerPrefs.GetString("PID2des"));
			Assert.Equal("chance", Server_Miririo.ADPlatform);
			Assert.Equal("12", PlayerPrefs.GetString("Max"));
			Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), PlayerPrefs.GetString("TodayTime"));

			// The same day of last month is another day.
			PlayerPrefs.SetString("TodayTime", DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd"));
			PlayerPrefs.SetString("Signed", "0");
			// With TodayTime a month back, the boot counts a new day and turns Signed from "0" to
			// "1"; a second boot on the same day no longer does.
			HostRun.Boot(folder, true);
			Assert.True(Server_Miririo.isNewDay);
			Assert.Equal("1", PlayerPrefs.GetString("Signed"));
			HostRun.Boot(folder, true);
			Assert.False(Server_Miririo.isNewDay);

			// An unknown channel with a reload pending and the fail counter at -1: ten frames
			// later the counter reads 4 and no ad platform is stored for that channel.
			Server_Miririo server = Server_Miririo.Instance;
			server.CurrentChannel = "Unknown";
			server.ReloadresouceNeed = true;
			Server_Miririo.LoadFailedNumber = -1;
			Server_Miririo.IsServerGoing = true;
			// An older update code: the failed settings are fetched again at the next start.
			PlayerPrefs.SetString("UpdateCode", "0");
			HostRun.Run("frames 10");
			Assert.Equal(4, Server_Miririo.LoadFailedNumber);
			Assert.Equal("", PlayerPrefs.GetString("UnknownADPlatform"));
			HostRun.Run("wait 1");
			Assert.Equal("0", PlayerPrefs.GetString("UpdateCode"));
		}

		[Fact]
		public void GiftCodeSetsTheRewardAnUnknownOrUsedOneIsRefusedAlsoOnALaterStart()
		{
			string folder = HostRun.Boot(china: true);
			// An unknown code answers type -1, number -1, and so does GIFT100 once used, even
			// after a reboot.
			Assert.Contains("reward type -1, number -1", HostRun.Run("gift NOCODE"));
			Assert.Contains("reward type 1, number 100", HostRun.Run("gift GIFT100"));
			// A later start of the save keeps the settings saved by the first.
			HostRun.Boot(folder, true);
			Assert.Contains("reward type -1, number -1", HostRun.Run("gift GIFT100"));
			Assert.Contains("reward type 1, number 500", HostRun.Run("gift GIFT500"));
		}

		[Fact]
		public void ShareWritesTheScreenshotAndReportsSuccessAndUmengHearsLifecycleAndDemo()
		{
			string folder = HostRun.Boot(china: true);
			// Level start and finish come from gui commands, pause and resume from losing and
			// regaining focus.
			string umeng = HostRun.Run("gui StartLevel", "gui FinishLevel", "focus off", "focus on");
			Assert.Contains("Umeng level started: your level name", umeng);
			Assert.Contains("Umeng level finished: your level name", umeng);
			Assert.Contains("Umeng session paused", umeng);
			Assert.Contains("Umeng session resumed", umeng);

			// Sharing from the results writes Share.png into the save folder and logs a success
			// event.
			string shared = HostRun.Run(Run.Concat(new[] { "click Share" }).ToArray());
			Assert.True(File.Exists(Path.Combine(folder, "Share.png")));
			Assert.Contains("platform list (WeChat, WeChatMoments)", shared);
			Assert.Contains("Umeng event: ShareSuccess", shared);
		}
	}
}
