// The game scene (build index 4) as the engine's scene file would hold it: the game controller with
// its prefabs and scene parts, the world the level and the ball live in, the game GUI with the
// in-game, results and music select screens, and the popups.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// The whole game scene is assembled in one pass. Its helpers build the panels, and the parts
	/// built later take references to those made earlier.
	/// </summary>
	static class GameScene
	{
		public static void Build()
		{
			// The camera gets RiseUp now and its CameraController further down, with the Camera
			// component passed in as the game camera.
			GameObject cameraObject = new GameObject("Main Camera", typeof(Camera), typeof(RiseUp));
			cameraObject.tag = "MainCamera";
			// The shared menu system supplies the GUI and popup layers; every screen and popup
			// below is placed on one of their canvases.
			MenuSystem menuSystem = MenuScene.Common();
			GameObject guiCanvas = menuSystem.guiLayer.canvas.gameObject;
			GameObject popupCanvas = menuSystem.popupLayer.canvas.gameObject;

			// The level, the ball and the game controller live on a separate World canvas, not on
			// the GUI canvases.
			GameObject world = new GameObject("World", typeof(RectTransform), typeof(Canvas));
			GameController game = Ui.Add<GameController>(world, "GameController");
			// These are prefab references only. Nothing is instantiated here, which leaves
			// creating the databases and managers to GameController.
			game.prefabDatabasePrefab = Prefabs.database;
			game.configDatabasePrefab = Prefabs.configDatabase;
			game.saveDatabasePrefab = Prefabs.saveDatabase;
			game.sectionDatabasePrefab = Prefabs.sectionDatabase;
			game.saveManagerPrefab = Prefabs.saveManager;
			game.audioControllerPrefab = Prefabs.audioEvents;
			game.achievementControllerPrefab = Prefabs.achievementController;
			game.qualityManagerPrefab = Prefabs.qualityManager;
			game.dailyEventControllerPrefab = Prefabs.dailyEventController;
			game.beatController = Ui.Add<BeatController>(world, "BeatController");
			game.inputController = Ui.Add<InputController>(world, "InputController");
			game.levelController = Ui.Add<LevelController>(world, "LevelController");
			game.levelController.levelPrefab = Prefabs.Make<Level>("Level");
			game.levelController.levelPrefab.gameObject.AddComponent<RectTransform>();
			game.levelController.levelPrefab.endShinePrefab = Engine.CreatePrefab("EndShine").AddComponent<CanvasGroup>();
			game.levelController.levelPrefab.recordMarkerPrefab = Prefabs.Make<RecordMarker>("RecordMarker");
			// The ball, floating numbers, start machines and jump indicators are children of the
			// level controller's object.
			game.ballController = Ui.Add<BallController>(game.levelController.gameObject, "BallController");
			game.cameraController = cameraObject.AddComponent<CameraController>();
			game.cameraController.gameCamera = cameraObject.GetComponent<Camera>();
			game.backgroundController = Ui.Add<BackgroundShaderController>(world, "Background");
			game.backgroundController.gameObject.AddComponent<Image>().material = new Material((Shader)null);
			game.playStatsController = Ui.Add<PlayStatsController>(world, "PlayStats");
			game.floatingNumberController = Ui.Add<FloatingNumberController>(game.levelController.gameObject, "FloatingNumbers");
			// Labelled builds a prefab with a RectTransform and a child Text, then the delegate
			// stores that Text on the component.
			game.floatingNumberController.floatingNumberPrefab = Labelled<FloatingNumber>("FloatingNumber", (n, t) => n.text = t);
			game.startMachine = Ui.Add<StartMachineController>(game.levelController.gameObject, "StartMachines");
			game.startMachine.machinePrefab = Prefabs.Make<StartMachine>("StartMachine");
			game.startMachine.machinePrefab.gameObject.AddComponent<RectTransform>();
			game.startMachine.machinePrefab.animator = game.startMachine.machinePrefab.gameObject.AddComponent<Animator>();
			// The start machine's animator has Idle and Skipped states, and the "skip" trigger
			// leads to Skipped.
			game.startMachine.machinePrefab.animator.runtimeAnimatorController = new RuntimeAnimatorController().AddState("Idle").AddState("Skipped").AddTriggerTransition(null, "Skipped", "skip");
			game.startMachine.machinePrefab.dropAnimationTime = 1f;
			game.percentInBackground = Ui.Add<BigPercent>(world, "BigPercent");
			game.percentInBackground.gameObject.AddComponent<Text>();
			// The big percent gets a Text and an animator driven by the same controller that
			// panels use.
			game.percentInBackground.gameObject.AddComponent<Animator>().runtimeAnimatorController = Ui.PanelController();
			Ui.Add<DailyChallengeBuilder>(world, "DailyChallengeBuilder");
			JumpIndicatorController jumps = Ui.Add<JumpIndicatorController>(game.levelController.gameObject, "JumpIndicators");
			jumps.perfectJumpPrefab = Labelled<JumpIndicator>("PerfectJump", (j, t) => j.text = t);
			jumps.missJumpPrefab = Labelled<JumpIndicator>("MissJump", (j, t) => j.text = t);

			GameGuiController gui = new GameObject("GameGui").AddComponent<GameGuiController>();
			gui.tutorialControllerPrefab = Prefabs.Make<TutorialController>("TutorialController");
			gui.backgroundObject = Ui.Node(guiCanvas, "Background");
			gui.gameGuiPanelManager = menuSystem.guiLayer;
			gui.popupPanelManager = menuSystem.popupLayer;

			// The store must exist before the not-enough-coins popup, which takes it.
			StoreGui store = MenuScene.Store(guiCanvas);
			NotEnoughCoinsPopup notEnoughCoins = Popups.NotEnoughCoins(popupCanvas, store);
			PackLockedPopup packLocked = Popups.PackLocked(popupCanvas);
			// The pack-unlocked popup is the one built inside the pack-locked popup.
			gui.packUnlockedPopup = packLocked.packUnlockedPopup;
			gui.tutorialPopupGui = Ui.Panel<TutorialPopupGui>(popupCanvas, "TutorialPopup");
			Ui.Button(gui.tutorialPopupGui.gameObject, "Ok", gui.tutorialPopupGui.ButtonOkPressed);
			ComingSoonPopup comingSoon = Ui.Panel<ComingSoonPopup>(popupCanvas, "ComingSoonPopup");
			Ui.Button(comingSoon.gameObject, "Close", comingSoon.ButtonCloseCurrentPopup);

			IngameGui ingame = Ingame(guiCanvas);
			gui.ingamePanel = ingame;
			// The in-game panel is the GUI layer's first open screen.
			menuSystem.guiLayer.initiallyOpen = ingame;
			ResultsGui results = Results(guiCanvas, notEnoughCoins, packLocked, comingSoon);
			gui.resultsPanel = results;
			Services.Results(results);
			MusicSelectGui music = MusicSelect(guiCanvas, notEnoughCoins);
			gui.musicSelectGui = music;

			// The order matters here. GameplayParts needs the finished in-game and results panels.
			// BetweenRuns reads the results' coin popup store, which Results set through
			// notEnoughCoins. DailyParts writes the difficulty select into notEnoughCoins.
			GameplayParts.Place(game, ingame, results);
			MenuScene.Register(menuSystem.guiLayer, ingame, results, music, store);
			// The popup layer holds the menu system's own popups together with this scene's
			// popups, including the voice maker's info popup built for the music select.
			MenuScene.Register(menuSystem.popupLayer, menuSystem.messgePopupPrefab, menuSystem.getCoins, menuSystem.loadAdFailed, notEnoughCoins, menuSystem.waitLoadAd, gui.tutorialPopupGui, packLocked, gui.packUnlockedPopup, comingSoon, VoiceMaker.InfoPopup(popupCanvas, music));
			China.Game(results, menuSystem.popupLayer);
			BetweenRuns.Place(guiCanvas, results, menuSystem.guiLayer);
			Utilities.Game(cameraObject.GetComponent<Camera>(), guiCanvas, results);
			DailyParts.Game(menuSystem.guiLayer, notEnoughCoins);
		}

		static T Labelled<T>(string name, System.Action<T, Text> set) where T : Component
		{
			T prefab = Prefabs.Make<T>(name);
			prefab.gameObject.AddComponent<RectTransform>();
			set(prefab, Ui.Label(prefab.gameObject, "Text"));
			return prefab;
		}

		static ProgressBar Progress(GameObject parent)
		{
			ProgressBar bar = Ui.Add<ProgressBar>(parent, "Points");
			bar.progressText = Ui.Label(bar.gameObject, "PointsText");
			bar.progressSlider = Ui.Add<Slider>(bar.gameObject, "PointsSlider");
			// Progress sliders are made non-interactable, so Clickables leaves them out of the
			// "buttons" list.
			bar.progressSlider.interactable = false;
			// Three stars become Star1 to Star3. Each star is a slider with a "Full" image, stored
			// at index 0 to 2.
			bar.starSliders = new Slider[3];
			bar.starFullImages = new Image[3];
			for (int i = 0; i < 3; i++)
			{
				bar.starSliders[i] = Ui.Add<Slider>(bar.gameObject, "Star" + (i + 1));
				bar.starSliders[i].interactable = false;
				bar.starFullImages[i] = Ui.Add<Image>(bar.starSliders[i].gameObject, "Full");
			}
			return bar;
		}

		static IngameGui Ingame(GameObject canvas)
		{
			IngameGui ingame = Ui.Panel<IngameGui>(canvas, "Ingame");
			GameObject go = ingame.gameObject;
			ingame.progressBar = Progress(go);
			ingame.coinsProgress = Ui.Node(go, "CoinsProgress");
			Ui.Node(ingame.coinsProgress, "CoinIcon");
			ingame.coinsText = Ui.Label(go, "Coins");
			ingame.shieldPanel = Ui.Node(go, "ShieldPanel");
			ingame.shield = Ui.Label(Ui.Node(go, "ShieldCounter"), "Shields");
			// All three shield toggles share one ToggleGroup, so at most one can be on at a time.
			ToggleGroup group = ingame.shieldPanel.AddComponent<ToggleGroup>();
			for (int value = 1; value <= 3; value++)
			{
				GameObject pack = Ui.Node(ingame.shieldPanel, "Shield" + value);
				Toggle toggle = pack.AddComponent<Toggle>();
				toggle.group = group;
				pack.AddComponent<ToggleController>();
				ShieldToggleGraphics graphics = pack.AddComponent<ShieldToggleGraphics>();
				graphics.shieldValue = value;
				graphics.coinsText = Ui.Label(pack, "Cost");
				graphics.useButtonText = Ui.Label(pack, "Use");
				Ui.Fill(graphics);
				// Toggles are added in value order, so shields[0] is the 1-shield pack.
				ingame.shields.Add(toggle);
			}
			ingame.menuButton = MenuButton(go, "Menu", ingame.ButtonReturnToMainMenu);
			ingame.playButton = MenuButton(go, "Play", ingame.ButtonPlayGame);
			// BigPlay and Play both start the game through ButtonPlayGame.
			ingame.bigPlayBtn = Ui.Button(go, "BigPlay", ingame.ButtonPlayGame).gameObject;
			Ui.Button(go, "MusicSelect", ingame.ButtonMusicSelectPressed);
			return ingame;
		}

		static IngameMenuButton MenuButton(GameObject parent, string name, UnityEngine.Events.UnityAction onClick)
		{
			// Each in-game menu button is an ordinary Button, plus an IngameMenuButton whose
			// animator has Show and Hide states.
			IngameMenuButton button = Ui.Button(parent, name, onClick).gameObject.AddComponent<IngameMenuButton>();
			button.animator = button.gameObject.AddComponent<Animator>();
			button.animator.runtimeAnimatorController = new RuntimeAnimatorController().AddState("Show").AddState("Hide");
			Ui.Fill(button);
			return button;
		}

		static ResultsGui Results(GameObject canvas, NotEnoughCoinsPopup notEnoughCoins, PackLockedPopup packLocked, ComingSoonPopup comingSoon)
		{
			ResultsGui results = Ui.Panel<ResultsGui>(canvas, "Results");
			GameObject go = results.gameObject;
			results.coinPopup = notEnoughCoins;
			results.packLockedPopup = packLocked;
			results.comingSoonPopup = comingSoon;
			results.progressBar = Progress(go);
			results.hintText = Ui.Label(go, "Tip");
			results.coinsText = Ui.Label(go, "Coins");
			results.restartButton = Ui.Button(go, "Restart", results.ButtonRestartGame);
			results.nextButon = Ui.Button(go, "Next", results.ButtonNextLevel);
			Ui.Button(go, "Menu", results.ButtonReturnToMainMenu);
			Ui.Button(go, "Shop", results.ButtonShopPressed);
			Ui.Button(go, "Share", results.ButtonFacebookPressed);
			results.leaderboardButton = Ui.Button(go, "Leaderboard", results.ButtonLeaderboardPressed);
			results.rateButton = Ui.Button(go, "Rate", results.ButtonRatePressed);
			// The button named "Slotmachine" is stored in moreGamesButton and opens the slot
			// machine.
			results.moreGamesButton = Ui.Button(go, "Slotmachine", results.ButtonSlotMachine);
			results.doubleCoinButton = Ui.Button(go, "DoubleCoins", results.ButtonDoubleCoins);
			results.videoRewardButton = Ui.Button(go, "CheckpointVideo", results.ButtonCheckpointRewardVideo);
			// The checkpoint button's platform checker enables ALL platforms and disables none. It
			// is the only entry in checkpointButtonReferences, which BetweenRuns reads at index 0.
			CheckpointButtonReferences checkpoint = Ui.Button(go, "Checkpoint", results.ButtonCheckpointPressed).gameObject.AddComponent<CheckpointButtonReferences>();
			GuiObjectPlatformChecker condition = checkpoint.gameObject.AddComponent<GuiObjectPlatformChecker>();
			condition.enabledPlatformTypes = new System.Collections.Generic.List<EnabledPlatformTypes> { EnabledPlatformTypes.ALL };
			condition.disabledPlatformTypes = new System.Collections.Generic.List<EnabledPlatformTypes>();
			checkpoint.checkpointCostText = Ui.Label(checkpoint.gameObject, "Cost");
			Ui.Fill(checkpoint);
			results.checkpointButtonReferences = new[] { checkpoint };
			results.ShareButtonIcon = Ui.Add<Image>(go, "ShareIcon").gameObject;
			results.AndroidContinueImage = Ui.Add<Image>(go, "AndroidContinueImage").gameObject;
			results.ContinueImage = Ui.Add<Image>(go, "ContinueImage").gameObject;
			results.VideoIcon = Ui.Add<Image>(go, "VideoIcon").gameObject;
			results.VideoIconGray = Ui.Add<Image>(go, "VideoIconGray").gameObject;
			// Empty lists leave these collections with no entries rather than null.
			results.firework = new System.Collections.Generic.List<Firework>();
			results.activeOnWin = new System.Collections.Generic.List<GameObject>();
			results.activeOnLose = new System.Collections.Generic.List<GameObject>();
			return results;
		}

		public static MusicSelectGui MusicSelect(GameObject canvas, NotEnoughCoinsPopup notEnoughCoins)
		{
			MusicSelectGui music = Ui.Panel<MusicSelectGui>(canvas, "MusicSelect");
			GameObject go = music.gameObject;
			music.coinPopup = notEnoughCoins;
			music.djDeck = Ui.Add<DjDeck>(go, "DjDeck");
			music.djDeck.musicNameText = Ui.Label(music.djDeck.gameObject, "MusicName");
			music.coinsText = Ui.Label(go, "Coins");
			music.nextButton = Ui.Button(go, "NextMusic", music.ButtonNextMusic);
			Ui.Button(go, "PreviousMusic", music.ButtonPreviousMusic);
			// SelectMusic also carries a BackButtonController alongside its click action.
			Ui.Button(go, "SelectMusic", music.ButtonSelectMusicAndBack).gameObject.AddComponent<BackButtonController>();
			GameObject buy = Ui.Button(go, "BuyMusic", music.ButtonBuyMusic).gameObject;
			music.musicCostText = Ui.Label(buy, "MusicCost");
			// The deck's animator shows the buy button on its trigger and hides it on the other.
			music.djDeckAnimator = music.djDeck.gameObject.AddComponent<Animator>();
			music.djDeckAnimator.runtimeAnimatorController = new RuntimeAnimatorController().AddState("Buy Hidden", buy, false).AddState("Buy Shown", buy, true)
				.AddTriggerTransition(null, "Buy Shown", "show buy button").AddTriggerTransition(null, "Buy Hidden", "hide buy button");
			Ui.Button(go, "VoiceMaker", music.ButtonShowVoiceMaker);
			// The voice maker is built last, from the finished music select it belongs to.
			music.voicemakerController = VoiceMaker.Build(music);
			return music;
		}
	}
}
