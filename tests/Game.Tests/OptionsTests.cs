/*
 * Checks the options screen, language choice, back handling, debug options, secret taps on the
 * logo and the rate dialog. Some tests change static state, namely the platform, the assets folder
 * and the debug log flag, and Dispose, which xUnit calls after each test, puts those back.
 * Persisted settings are checked by booting the same save folder again and reading the button
 * labels from "show". Texts are looked up through the localization manager, so assertions follow
 * the loaded language.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class OptionsTests : IDisposable
	{
		public void Dispose()
		{
			// Each field reset here is set by some test; without it a later test would boot as
			// Android, in debug mode or with logging on.
			Application.platform = RuntimePlatform.LinuxEditor;
			Host.Session.assetsDir = null;
			ALLETOR.DebugMode.activeLog = false;
		}

		static string Text(string key)
		{
			return SmartLocalization.LanguageManager.Instance.GetTextValue(key);
		}

		[Fact]
		public void OptionsChangeTheirSettingsAndKeepThemAfterARestart()
		{
			Application.platform = RuntimePlatform.Android;
			string folder = HostRun.Boot();

			// Each click flips one setting: volume to 0, tap indicator off, quality low, auto sync
			// on; the buttons slider then sits at 0.25 and the credits content has moved up.
			string screen = HostRun.Run("click Options", "click Sound", "click TapIndicator", "click Graphics", "click AutoSync", "click Achievements", "show");
			Assert.Equal(0f, SaveManager.Instance.MasterVolume);
			Assert.False(SaveManager.Instance.TapIndicator);
			Assert.Equal(QualityPreset.Low, QualityManager.Instance.GetQuality().preset);
			Assert.Equal(CloudSaveAutoSync.On, SaveManager.Instance.AutoSync);
			Assert.Equal(0.25f, UnityEngine.Object.FindObjectOfType<OptionsGui>().buttonsSlider.value, 3);
			Assert.True(UnityEngine.Object.FindObjectOfType<CreditsController>().content.anchoredPosition.y > 0f);

			// Restore reports success without granting remove ads.
			Assert.Contains(Text("Popup.Purchase.Success"), HostRun.Run("click RestorePurchases", "show"));
			Assert.False(SaveManager.Instance.IsRemoveAdsPurchased());
			HostRun.Run("click OK");

			HostRun.Boot(folder);
			screen = HostRun.Run("click Options", "show");
			// After a reboot the labels still show the changed settings.
			Assert.Contains("Sound [Sound Off], TapIndicator [Tap indicator Off], Graphics [Graphics Low], AutoSync [Auto sync On]", screen);
		}

		// An animated menu button, shrunk when the selection leaves it after a press, grows back when
		// the pointer leaves it or it is clicked.
		[Fact]
		public void AnAnimatedButtonShrunkOnItsDeselectGrowsBackOnExitOrClick()
		{
			HostRun.Boot();
			ButtonController options = Array.Find(UnityEngine.Object.FindObjectsOfType<ButtonController>(), b => b.name == "Options");
			options.animateMe = true;
			// Hold and release shrink the button to 0.8; OnExit, and in the second half a click,
			// restore it one frame later.
			HostRun.Run("hold Options", "release Options", "frames 2");
			Assert.Equal(Vector3.one * 0.8f, options.transform.localScale);
			options.OnExit();
			HostRun.Run("frames 1");
			Assert.Equal(Vector3.one, options.transform.localScale);

			HostRun.Run("hold Options", "release Options", "frames 2");
			options.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
			HostRun.Run("frames 1");
			Assert.Equal(Vector3.one, options.transform.localScale);
		}

		// A toggle button that initializes itself starts in the start state it is given.
		[Fact]
		public void AToggleButtonThatInitializesItselfStartsInItsStartState()
		{
			HostRun.Boot();
			HostRun.Run("click Options", "click Sound");
			ToggleButton sound = UnityEngine.Object.FindObjectOfType<OptionsGui>().musicToggle;
			// The copy gets autoInitialize and startState 1 before its first frame, so state 1's
			// graphic is active and state 0's isn't.
			ToggleButton copy = UnityEngine.Object.Instantiate(sound, sound.transform.parent);
			copy.autoInitialize = true;
			copy.startState = 1;
			HostRun.Run("frames 1");
			Assert.True(copy.states[1].graphics[0].activeSelf);
			Assert.False(copy.states[0].graphics[0].activeSelf);
		}

		[Fact]
		public void LanguageButtonSwitchesTheTextsAndTheNextStartKeepsIt()
		{
			Application.platform = RuntimePlatform.Android;
			string folder = HostRun.Boot();

			// One click switches to Simplified Chinese texts and every LocalizedFont to the
			// Chinese font.
			string screen = HostRun.Run("click Options", "click Language", "show");
			Assert.Contains("Sound [声音 开]", screen);
			Assert.Contains("Language [语言 简体中文]", screen);
			Assert.All(UnityEngine.Object.FindObjectsOfType<LocalizedFont>(), font => Assert.Equal("Chinese", font.GetComponent<UnityEngine.UI.Text>().font.name));

			HostRun.Boot(folder);
			screen = HostRun.Run("show");
			Assert.Contains("Options [设置]", screen);
			Assert.Contains("text PackName: 热身", screen);
			// After a reboot the menu stays Chinese, and another click switches back to English.
			Assert.Contains("Language [Language English]", HostRun.Run("click Options", "click Language", "show"));
		}

		[Fact]
		public void DeviceLanguageDecidesTheFirstLanguage()
		{
			CultureInfo culture = CultureInfo.CurrentUICulture;
			try
			{
				// A Chinese device starts in zh-CHS, a French one in English, and the China flag
				// gives zh-CHS whatever the device; the culture is restored in the finally.
				foreach ((string device, bool china, string expected) in new[] { ("zh-CN", false, "zh-CHS"), ("fr-FR", false, "en"), ("fr-FR", true, "zh-CHS") })
				{
					CultureInfo.CurrentUICulture = new CultureInfo(device);
					HostRun.Boot(null, china);
					Assert.Equal(expected, SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
				}
			}
			finally
			{
				CultureInfo.CurrentUICulture = culture;
			}
		}

		[Fact]
		public void AchievementsLeaderboardsAndLogoutAnswerAndCloudSyncShowsTheError()
		{
			HostRun.Boot();
			ALLETOR.DebugMode.activeLog = true;
			// Auto sync is turned on before the sign-in buttons are pressed.
			HostRun.Run("click Options", "click AutoSync", "click Back");

			// With sync failing, the load result is False and the cloud indicator turns red.
			string output = HostRun.Run("click GooglePlay", "click Achievements", "click GooglePlay", "click Leaderboards", "click GooglePlay", "click Logout");
			Assert.Contains("Analytics event: AchievementsPressed", output);
			Assert.Contains("Analytics event: LeaderboardsPressed", output);
			Assert.Contains("Syncronize Start", output);
			Assert.Contains("CloudSave loadresult: False", output);
			Assert.Equal(Color.red, UnityEngine.Object.FindObjectOfType<MainMenuGui>().cloudSaveIndicator.image.color);
		}

		[Fact]
		public void MoreGamesHoldsTheBackButtonAndExitEndsTheRun()
		{
			HostRun.Boot();

			// While the More games panel is open Exit doesn't quit; the first back closes the
			// panel, the second quits.
			Assert.Contains("More games panel shown", HostRun.Run("click MoreGames", "click Exit"));
			Assert.False(Engine.quitRequested);
			Assert.Contains("More games panel closed", HostRun.Run("back"));
			Assert.False(Engine.quitRequested);
			HostRun.Run("back");
			Assert.True(Engine.quitRequested);
		}

		[Fact]
		public void BackClosesTheScreenOrPopupOnTopAndThenExits()
		{
			HostRun.Boot();

			Assert.Contains("GuiLayer: MainMenu", HostRun.Run("click Options", "back", "show"));
			// Back closes the popup first and leaves the store open; the next back returns to the
			// menu and the last one quits.
			Assert.Contains("GuiLayer: Store\nPopupLayer: -", HostRun.Run("click Store", "click BuySmallCoinPack", "back", "show"));
			Assert.Contains("GuiLayer: MainMenu", HostRun.Run("back", "show"));
			Assert.False(Engine.quitRequested);
			HostRun.Run("back");
			Assert.True(Engine.quitRequested);
		}

		[Fact]
		public void DebugOptionsShowOnlyInDebugModeAndResetProgressOrSkipTheTutorial()
		{
			HostRun.Boot();
			Assert.DoesNotContain("ResetProgress", HostRun.Run("click Options", "show"));

			Host.Session.assetsDir = HostRun.CopyAssets(HostRun.NewSaveFolder(), true);
			// With debug assets, SkipTutorial sends Play straight to the level select.
			HostRun.Boot();

			Assert.Contains("GuiLayer: LevelSelect", HostRun.Run("click Options", "click SkipTutorial", "click Back", "click Play", "show"));
			SaveManager.Instance.AddCoinsOutsideOfStage(25);
			// ResetProgress undoes the tutorial and puts the coins back to 50 though 25 were
			// added.
			HostRun.Run("click Back", "click Options", "click ResetProgress");
			Assert.False(SaveManager.Instance.IsTutorialCompleted());
			Assert.Equal(50, SaveManager.Instance.GetTotalCollectedCoins());
		}

		[Fact]
		public void SecretTapsOnTheLogoCompleteTheTutorialAndReloadTheMenu()
		{
			HostRun.Boot();
			MainMenuGui menu = UnityEngine.Object.FindObjectOfType<MainMenuGui>();

			List<string> taps = new List<string>();
			// Twelve taps, the long ones held 0.5 s; dropping the last two commands leaves out the
			// final short tap, and the tutorial stays undone.
			foreach (bool longTap in new[] { false, false, false, true, false, true, false, false, false, true, true, false })
				taps.AddRange(longTap ? new[] { "hold Logo", "wait 0.5", "release Logo" } : new[] { "hold Logo", "release Logo" });
			HostRun.Run(taps.GetRange(0, taps.Count - 2).ToArray());
			Assert.False(SaveManager.Instance.IsTutorialCompleted());
			// The final tap completes the tutorial and reloads the menu, giving a new MainMenuGui.
			HostRun.Run("hold Logo", "release Logo", "wait 2");

			Assert.True(SaveManager.Instance.IsTutorialCompleted());
			Assert.NotSame(menu, UnityEngine.Object.FindObjectOfType<MainMenuGui>());
		}

		[Fact]
		public void RateDialogFromTheResultsAnswers()
		{
			HostRun.Boot();
			List<string> run = new List<string> { "click Editor", "type SaveName giu1_001", "click TestLevel", "wait 3", "click Play" };
			// Forty taps 0.25 s apart play the test level to its results.
			for (int i = 0; i < 40; i++)
				run.AddRange(new[] { "tap", "wait 0.25" });
			HostRun.Run(run.ToArray());

			Assert.Contains(Text("Popup.Rate.Message"), HostRun.Run("click Rate", "show"));
			// Don't ask suppresses the prompt, yet the Rate button still opens the dialog and Rate
			// now opens a store page address.
			HostRun.Run("click " + Text("Popup.Rate.DontAsk"));
			Assert.True(SaveManager.Instance.IsRateItSuppressed());
			HostRun.Run("click Rate", "click " + Text("Popup.Rate.RateNow"));
			Assert.Contains("details?id=", Engine.lastOpenedURL);
		}

		// The game asks by itself on the first finish of the eighth stage.
		[Fact]
		public void TheFirstFinishOfStage8AsksForARating()
		{
			HostRun.Boot();
			HostRun.EnterStage(0, 7);
			// Two taps finish stage 8, and the results carry the rate message.
			string results = HostRun.Run("click Play", "wait 2.37", "tap", "wait 1.26", "tap", "wait 5", "show");
			Assert.Equal(GameState.FinishedSuccess, GameController.Instance.state);
			Assert.Contains(Text("Popup.Rate.Message"), results);
		}
	}
}
