// The options screen as the menu scene's file would hold it: a scrolling list of option rows
// (OptionItem) with the sound, tap indicator, graphics and auto-sync toggles, the language, sign-in,
// achievements, leaderboards, restore and rate buttons, the credits, and the debug options. Also the
// main menu's Options button, the secret gesture on the logo and the waiting blocker's spinner.
// Labels follow the language (LocalizedText, LocalizedFont).
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Builds the options screen on the gui layer, adds the main menu's Options button, and adds
	/// small pieces to the logo and the waiting blocker.
	/// </summary>
	static class OptionsPanel
	{
		/// <summary>
		/// This must run after MenuScene.Common has created the WaitingBlocker and after the main
		/// menu exists. FindObjectOfType returns null without the blocker, and the line that uses
		/// it would then throw.
		/// </summary>
		public static OptionsGui Add(MenuSystem menuSystem, MainMenuGui main)
		{
			PanelManager gui = menuSystem.guiLayer;
			OptionsGui options = Ui.Panel<OptionsGui>(gui.canvas.gameObject, "Options");
			GameObject go = options.gameObject;
			Localized(go, "Title", "MainMenu.Options");
			options.buttonsScroll = Ui.Add<ScrollRect>(go, "Scroll");
			options.buttonsSlider = Ui.Add<Slider>(go, "ScrollBar");
			// The rows are children of this container, and the container is a child of the scroll
			// view.
			GameObject list = options.buttonsContainer = Ui.Node(options.buttonsScroll.gameObject, "Buttons");
			options.musicToggle = Toggle(list, "Sound", "Options.Sound", "Options.Off", "Options.On");
			options.tapIndicatorToggle = Toggle(list, "TapIndicator", "Options.TapIndicator", "Options.Off", "Options.On");
			options.graphicsToggle = Toggle(list, "Graphics", "Options.Graphics", "Options.Low", "Options.High");
			// Cloud save is a localized label with an OptionItem but no Button.
			options.CloudBtn = Localized(list, "CloudSave", "Options.CloudSave").gameObject;
			options.CloudBtn.AddComponent<OptionItem>();
			options.autoSyncToggle = Toggle(list, "AutoSync", "Options.AutoSync", "Options.Off", "Options.On");
			options.LanguageButton = Row(list, "Language", "Options.Language", options.ButtonLanugagePressed);
			options.languageText = Ui.Label(options.LanguageButton, "LanguageName");
			options.RestoreButton = Row(list, "RestorePurchases", "Options.RestorePurchases", options.ButtonRestorePurchases);
			// Row adds exactly one OptionItem to the button, and GetComponent fetches that one.
			options.restorePurchasesButton = options.RestoreButton.GetComponent<OptionItem>();
			options.LogInBtn = Row(list, "Login", "Options.Login", options.LoginButtonPressed);
			options.LogOutBtn = Row(list, "Logout", "Options.Logout", options.LogoutButtonPressed);
			options.AchivementBtn = Row(list, "Achievements", "Options.Achievements", options.ButtonAchievementsPressed);
			options.LeaderboardBtn = Row(list, "Leaderboards", "Options.Leaderboards", options.ButtonLeaderboardPressed);
			options.rateItButton = Row(list, "Rate", "Options.Rate", options.ButtonRatePressed);
			options.paddingForTV = Ui.Node(list, "PaddingForTV", false);
			// Selecting the scroll bar passes the selection on to the sound toggle.
			options.buttonsSlider.gameObject.AddComponent<SelectionForwarder>().forwardToObject = options.musicToggle.gameObject;
			// The two credits containers share one structure and sit under the scroll object,
			// beside the button list rather than inside it.
			options.CreditsContainer = Credits(options.buttonsScroll.gameObject, "Credits Container", out options.credits);
			options.CreditsContainer_1 = Credits(options.buttonsScroll.gameObject, "Credits Container(1)", out options.credits_1);

			// The debug options are part of the options panel itself and are not registered as a
			// panel of their own.
			DebugOptionsGui debug = Ui.Add<DebugOptionsGui>(go, "DebugOptions");
			Ui.Button(debug.gameObject, "ResetProgress", debug.ButtonResetProgress);
			Ui.Button(debug.gameObject, "SkipTutorial", debug.ButtonSkipTutorial);
			// Back is created before Register below, so Add gives it a back-key controller.
			Ui.Button(go, "Back", options.ButtonBackToPreviousScreen);

			Button open = Ui.Button(main.gameObject, "Options", () => main.ButtonOpenScreen(options));
			open.gameObject.AddComponent<AtvButtonControllerConfiguration>().deselectedSwitchOtherPanelInAtv = true;
			Localized(open.gameObject, "Label", "MainMenu.Options");
			main.Logo.AddComponent<SuperSecret>();
			// The spinner goes on the blocker's prefab, not on a shown popup.
			Ui.Add<LoadingCircle>(Object.FindObjectOfType<WaitingBlocker>().waitingBlockerPopupPrefab.gameObject, "Spinner");

			MenuScene.Register(gui, options);
			return options;
		}

		/// <summary>
		/// Makes a label whose text is looked up by key and whose font follows the current
		/// language.
		/// </summary>
		static Text Localized(GameObject parent, string name, string key)
		{
			Text label = Ui.Label(parent, name);
			label.gameObject.AddComponent<LocalizedText>().localizedKey = key;
			label.gameObject.AddComponent<LocalizedFont>();
			return label;
		}

		/// <summary>
		/// Makes a clickable option row and returns the button's object, not the Button.
		/// </summary>
		static GameObject Row(GameObject list, string name, string key, UnityEngine.Events.UnityAction onClick)
		{
			Button button = Ui.Button(list, name, onClick);
			button.gameObject.AddComponent<OptionItem>();
			Localized(button.gameObject, "Label", key);
			return button.gameObject;
		}

		// A two-state toggle row: state 0 shows the first label, state 1 the second.
		static ToggleButton Toggle(GameObject list, string name, string key, string off, string on)
		{
			// Toggle rows are plain nodes, not Buttons. The ToggleButton on each one switches
			// which state's graphics are shown.
			GameObject row = Ui.Node(list, name);
			row.AddComponent<OptionItem>();
			ToggleButton toggle = row.AddComponent<ToggleButton>();
			Localized(row, "Label", key);
			// The state count matches the two entries in states.
			toggle.numberOfStates = 2;
			toggle.autoInitialize = false;
			toggle.states = new[]
			{
				new ToggleButton.ToggleButtonState { graphics = new[] { Localized(row, "Off", off).gameObject } },
				new ToggleButton.ToggleButtonState { graphics = new[] { Localized(row, "On", on).gameObject } }
			};
			// The deactivated state has an empty graphics array, not null.
			toggle.deactivated = new ToggleButton.ToggleButtonState { graphics = new GameObject[0] };
			return toggle;
		}

		static GameObject Credits(GameObject parent, string name, out CreditsController credits)
		{
			GameObject container = Ui.Node(parent, name);
			credits = container.AddComponent<CreditsController>();
			// The cast throws unless the credits label's object has a RectTransform.
			credits.content = (RectTransform)Localized(container, "Credits", "Options.Credits").transform;
			return container;
		}
	}
}
