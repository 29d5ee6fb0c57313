/*
 * Drives the booted game through HostRun's scripted clicks, waits and screen dumps to check what
 * it does with the outside platform: ad keys and videos, offer wall coins, platform-gated objects,
 * offline dialogs, interstitial pacing, and achievement and leaderboard calls. Tests that inspect
 * sign-in calls put a RecordingPlatform into the shared PluginManager.Instance.GamePlatform and
 * restore the previous platform in a finally block, so a failing assertion cannot leave it behind
 * for later tests. Static hooks and flags a test changes, such as the video handler, the internet
 * host and the no-fill switch, are reset the same way. PlayDebugLevelToDeath chains level setup
 * and play so several tests can reach the results screen.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	public class PlatformTests
	{
		// Records what the game asks of the sign-in platform; answers as the editor platform does.
		class RecordingPlatform : EditorPlatform
		{
			/// <summary>
			/// Names of the overridden calls in the order the game made them; tests compare it
			/// exactly or read its last entry.
			/// </summary>
			public readonly List<string> calls = new List<string>();

			public override void ShowAllAchievements() { calls.Add("ShowAllAchievements"); }
			public override void ShowAllLeaderboards(LeaderboardData.TimeScope timeScope = LeaderboardData.TimeScope.AllTime) { calls.Add("ShowAllLeaderboards"); }
			/// <summary>
			/// Unlike the other overrides, the submission is also passed on to the editor platform
			/// with the same callback, so the caller's result handling still goes through it.
			/// </summary>
			public override void SubmitScore(string leaderboardName, long score, System.Action<AsyncResult> result) { calls.Add("SubmitScore " + leaderboardName); base.SubmitScore(leaderboardName, score, result); }
			/// <summary>
			/// Only records the call, with the achievement name that the jump-tier test matches;
			/// the result callback is not invoked here.
			/// </summary>
			public override void IncrementAchievement(string achievementName, int steps, int achiMilestone, System.Action<AsyncResult> result) { calls.Add("Increment " + achievementName); }
		}

		/// <summary>
		/// Installs a fresh recorder as the shared game platform; callers keep the previous
		/// platform beforehand and put it back in finally.
		/// </summary>
		static RecordingPlatform Record()
		{
			RecordingPlatform platform = new RecordingPlatform();
			PluginManager.Instance.GamePlatform = platform;
			return platform;
		}

		// Opens the debug level from the editor menu and plays it until the ball dies.
		static string PlayDebugLevelToDeath(bool fromEditorMenu = true)
		{
			// The editor path types the debug level's save name and opens it as a test level; the
			// restart path reuses the stage left on the results screen, so it must follow a call
			// that ended there.
			if (fromEditorMenu)
				HostRun.Run("click Editor", "wait 2", "type SaveName giu1_001", "click TestLevel", "wait 3");
			else
				HostRun.Run("click Restart", "wait 3");
			// Twelve seconds of play is what these tests rely on for the ball to die; the returned
			// text is the run's output plus the final screen dump.
			return HostRun.Run("click Play", "wait 12", "show");
		}

		[Fact]
		public void PluginLoaderSetsUpAnalyticsSocialAndAdKeysUnderTheEditorPlatformAndPreloadsAVideo()
		{
			// Cleared first so the equality below can only pass if booting copied the loader's
			// value over.
			AdvertManager.rewardVideoPlace = string.Empty;
			HostRun.Boot();

			Assert.Equal(PluginLoader.rewardVideoPlace, AdvertManager.rewardVideoPlace);
			Assert.Equal(PluginLoader.supersonicAppKey, AdvertManager.supersonicAppKey);
			// The reward video must finish preloading within five seconds of game time after boot.
			Assert.Contains("Ads: reward video loaded", HostRun.Run("wait 5"));
		}

		[Fact]
		public void OfferWallCreditsItsCoinsInTheMenu()
		{
			HostRun.Boot();

			// The balance starts at 50 on a fresh boot, so the 50-coin credit shows as 100 both on
			// screen and in the save.
			string screen = HostRun.Run("click OfferWall", "wait 6", "show");
			Assert.Contains("You received 50 coins!", screen);
			Assert.Contains("text Coins: 100", screen);
			Assert.Equal(100, SaveManager.Instance.GetTotalCollectedCoins());
			// Dismissing the popup must not credit the offer wall a second time.
			Assert.DoesNotContain("offer wall credited", HostRun.Run("click OK", "wait 6"));
		}

		[Fact]
		public void RewardVideoFromTheResultsContinuePathCompletesAndRestartsTheStage()
		{
			HostRun.Boot();
			// The results layer must be up before the checkpoint video button can be clicked.
			Assert.Contains("GuiLayer: Results", PlayDebugLevelToDeath());
			bool opened = false, closed = false;
			// closed only becomes true when a close follows an open, so a close with no open
			// before it fails the test.
			System.Action<bool> watch = open => { if (open) opened = true; else closed = opened; };
			// The event is static, so the handler is removed in finally.
			AdvertManager.onVideoAdOpened += watch;
			try
			{
				string run = HostRun.Run("click CheckpointVideo", "wait 3", "show");
				Assert.Contains("reward video shown and watched to the end", run);
				Assert.Contains("GuiLayer: Ingame", run);
				Assert.True(closed);
			}
			finally
			{
				AdvertManager.onVideoAdOpened -= watch;
			}
		}

		// A platform checker shows its object on its enabled platforms only, whatever other platform
		// its disabled list names.
		[Fact]
		public void APlatformCheckerShowsItsObjectOnItsEnabledPlatformsOnly()
		{
			HostRun.Boot();
			// Created inactive so the checker's lists are set before activation runs its check;
			// with IOS as the only enabled entry, activation under this host leaves the object
			// off.
			UnityEngine.GameObject go = new UnityEngine.GameObject("Checked");
			go.SetActive(false);
			GuiObjectPlatformChecker checker = go.AddComponent<GuiObjectPlatformChecker>();
			checker.enabledPlatformTypes = new List<EnabledPlatformTypes> { EnabledPlatformTypes.IOS };
			checker.disabledPlatformTypes = new List<EnabledPlatformTypes> { EnabledPlatformTypes.ANDROID };
			go.SetActive(true);
			Assert.False(go.activeSelf);

			// The entry is changed in place and Check is called directly, with no reactivation, to
			// re-evaluate.
			checker.enabledPlatformTypes[0] = EnabledPlatformTypes.ALL;
			checker.Check();
			Assert.True(go.activeSelf);
		}

		// Offline, the results' checkpoint video and the daily's double coins show the no-internet
		// dialog and take the waiting blocker down again.
		[Fact]
		public void OfflineTheResultsVideoButtonsShowTheNoInternetDialogAndTheWaitingBlockerGoes()
		{
			// An unresolvable host name makes every connectivity check fail; the setting is
			// shared, so it is reset to localhost in finally.
			Host.Session.internetHost = "no-such-host.invalid";
			try
			{
				HostRun.Boot();
				SaveManager.Instance.RegisterTutorialCompleted();
				PlayDebugLevelToDeath();
				string checkpoint = HostRun.Run("click CheckpointVideo", "show");
				HostRun.Run("click OK", "click Menu", "wait 3");
				// The daily run: open the challenge, pick Easy, play twenty seconds, then ask for
				// double coins.
				string doubleCoins = HostRun.Run("click DailyChallenge", "wait 1", "click Easy", "wait 3", "click Play", "wait 20", "click DoubleCoins", "show");
				foreach (string screen in new[] { checkpoint, doubleCoins })
				{
					// The message is looked up through the localization manager so the check holds
					// whatever language is loaded.
					Assert.Contains(SmartLocalization.LanguageManager.Instance.GetTextValue("Popup.NoInternet.Message"), screen);
					Assert.DoesNotContain("waiting", screen);
				}
			}
			finally
			{
				Host.Session.internetHost = "localhost";
			}
		}

		[Fact]
		public void RewardVideoFromTheMenusFreeCoinsGivesItsCoinsAndOneThatFailsToLoadShowsTheLoadFailedPopup()
		{
			HostRun.Boot();
			string screen = HostRun.Run("click FreeCoins", "wait 1", "show");
			Assert.Contains("reward video shown and watched to the end", screen);
			// The watched video adds 5 to the starting 50.
			Assert.Contains("text Coins: 55", screen);
			Assert.Equal(55, SaveManager.Instance.GetTotalCollectedCoins());

			// With no fill there is no video to give; rebooting without a folder starts again from
			// 50, so a balance of 50 shows nothing was granted.
			AdmobAdManager.Instance.noFill = true;
			try
			{
				HostRun.Boot();
				screen = HostRun.Run("click FreeCoins", "wait 1", "show");
				Assert.Contains("no reward video to load", screen);
				Assert.Contains("PopupLayer: LoadAdFailedPopup", screen);
				Assert.Equal(50, SaveManager.Instance.GetTotalCollectedCoins());
			}
			finally
			{
				AdmobAdManager.Instance.noFill = false;
			}
		}

		[Fact]
		public void InterstitialShowsAfterTheConfiguredDeathsInARowAndNeverOnceRemoveAdsIsOwned()
		{
			// Counted from boot, the first two deaths show no interstitial and the third does, so
			// three deaths in a row trigger it under this setup.
			HostRun.Boot();
			string first = PlayDebugLevelToDeath();
			Assert.Contains("Analytics event: levelFailed", first);
			Assert.DoesNotContain("interstitial shown", first + PlayDebugLevelToDeath(false));
			Assert.Contains("interstitial shown", PlayDebugLevelToDeath(false));

			HostRun.Boot();
			// Owning remove-ads hides the store's buy button and suppresses the interstitial on
			// the same third death.
			SaveManager.Instance.SetRemoveAdsPurchased(true);
			Assert.DoesNotContain("BuyRemoveAds", HostRun.Run("click Store", "show"));
			HostRun.Run("click Back", "wait 1");
			string deaths = PlayDebugLevelToDeath() + PlayDebugLevelToDeath(false) + PlayDebugLevelToDeath(false);
			// Counting levelFailed proves all three deaths happened, so the missing interstitial
			// is not due to fewer plays.
			Assert.Equal(3, Regex.Matches(deaths, "levelFailed").Count);
			Assert.DoesNotContain("interstitial shown", deaths);
		}

		[Fact]
		public void AchievementsAndLeaderboardsAnswerFromTheMainMenu()
		{
			HostRun.Boot();
			// The editor platform installed by boot is kept to be restored afterwards.
			GamePlatform editor = PluginManager.Instance.GamePlatform;
			RecordingPlatform platform = Record();
			try
			{
				// Achievements and leaderboards sit behind the GooglePlay button, which is clicked
				// again before each.
				string run = HostRun.Run("click GooglePlay", "click Achievements", "click GooglePlay", "click Leaderboards");
				// An exact match: each button makes one call and no other call reaches the
				// platform.
				Assert.Equal(new[] { "ShowAllAchievements", "ShowAllLeaderboards" }, platform.calls);
				Assert.Contains("Analytics event: AchievementsPressed", run);
				Assert.Contains("Analytics event: LeaderboardsPressed", run);
			}
			finally
			{
				PluginManager.Instance.GamePlatform = editor;
			}
		}

		[Fact]
		public void PlayFeedsTheJumpAchievementsUpToTheTopTierAndTheAttemptsLeaderboardShownFromTheResults()
		{
			HostRun.Boot();
			GamePlatform editor = PluginManager.Instance.GamePlatform;
			RecordingPlatform platform = Record();
			try
			{
				// 9000 earlier jumps plus one run's jumps pass the 10000 tier; only the top jump
				// tier is incremented, not the 5000 one.
				SaveManager.Instance.IncrementJumpCount(9000);
				PlayDebugLevelToDeath();
				Assert.Contains("Increment Jump10000", platform.calls);
				Assert.DoesNotContain("Increment Jump5000", platform.calls);
				Assert.Contains("Increment JumpUp5000", platform.calls);
				Assert.Contains("Increment JumpOverSpikes500", platform.calls);
				Assert.Contains("SubmitScore Attempts", platform.calls);
				HostRun.Run("click Leaderboard");
				// The results screen's leaderboard button must make the most recent platform call.
				Assert.Equal("ShowAllLeaderboards", platform.calls[platform.calls.Count - 1]);
			}
			finally
			{
				PluginManager.Instance.GamePlatform = editor;
			}
		}
	}
}
