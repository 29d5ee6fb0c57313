// The main menu scene (build index 2) as the engine's scene file would hold it: the menu controller
// with its prefabs, the menu system's two layers with their panels, the screen transition, the
// waiting blocker, the internet checker, the event system and a camera.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Builds the main menu scene's objects in code and offers the layer and registration helpers
	/// that the other builders share.
	/// </summary>
	static class MenuScene
	{
		/// <summary>
		/// The order matters: the menu system and its layers come first, popups that other panels
		/// point to come before those panels, and each panel gets its Back buttons before it is
		/// registered.
		/// </summary>
		public static void Build()
		{
			GameObject camera = new GameObject("Main Camera", typeof(Camera));
			camera.tag = "MainCamera";
			MenuSystem menuSystem = Common();
			PanelManager gui = menuSystem.guiLayer;
			PanelManager popups = menuSystem.popupLayer;
			GameObject guiCanvas = gui.canvas.gameObject;
			GameObject popupCanvas = popups.canvas.gameObject;
			PackLockedPopup packLocked = Popups.PackLocked(popupCanvas);

			StoreGui store = Store(guiCanvas);
			// The not-enough-coins popup needs the store, so the store is built first. The
			// difficulty panel does not exist yet, which is why it is linked in afterwards.
			NotEnoughCoinsPopup notEnoughCoins = Popups.NotEnoughCoins(popupCanvas, store);
			DifficutlySelectGui difficulty = Difficulty(guiCanvas);
			notEnoughCoins.difficultySelectGui = difficulty;
			// This standalone level select is one of two. The other is the Stages component inside
			// the main menu, built by the same helper with the same pack-locked popup.
			LevelSelectGui levelSelect = LevelSelect(Ui.Panel<LevelSelectGui>(guiCanvas, "LevelSelect"), packLocked);
			// The Back button has to exist before Register below so that Add gives it a back-key
			// controller.
			Ui.Button(levelSelect.gameObject, "Back", levelSelect.ButtonBackToPreviousScreen);
			MainMenuGui main = MainMenu(guiCanvas, difficulty, levelSelect, store, packLocked);
			Services.Menu(main);

			MenuController controller = new GameObject("MenuController").AddComponent<MenuController>();
			controller.databasePrefab = Prefabs.database;
			controller.saveDatabasePrefab = Prefabs.saveDatabase;
			controller.configDatabasePrefab = Prefabs.configDatabase;
			controller.audioControllerPrefab = Prefabs.audioEvents;
			controller.saveManagerPrefab = Prefabs.saveManager;
			controller.qualityManagerPrefab = Prefabs.qualityManager;
			controller.dailyEventControllerPrefab = Prefabs.dailyEventController;
			controller.inputControllerPrefab = Prefabs.inputController;
			controller.mainMenuPanel = main;
			controller.levelSelectPanel = levelSelect;
			controller.shopPanel = store;

			// In each call the order of the panels is the order they are appended to both of the
			// layer's lists.
			Register(gui, main, levelSelect, difficulty, store);
			Register(popups, menuSystem.messgePopupPrefab, menuSystem.getCoins, menuSystem.loadAdFailed, notEnoughCoins, menuSystem.waitLoadAd, packLocked, packLocked.packUnlockedPopup);
			// The extra panels, the options panel and the other additions run after these
			// registrations and append to the same layers. OptionsPanel.Add also looks up the
			// waiting blocker that Common created.
			MenuPanels.Build(menuSystem, main, store, notEnoughCoins);
			China.Menu();
			OptionsPanel.Add(menuSystem, main);
			Utilities.Menu(camera.GetComponent<Camera>(), main, popups);
			DailyParts.Menu(gui);
		}

		// What every scene with menus holds: the event system, the internet checker, the screen
		// transition, the waiting blocker, and the menu system with its two layers and the popups
		// it opens itself.
		public static MenuSystem Common()
		{
			// UI buttons only receive pointer and keyboard input when an EventSystem with an input
			// module is in the scene.
			new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule));
			new GameObject("InternetChecker", typeof(InternetChecker)).GetComponent<InternetChecker>().hostToCheck = Session.internetHost;

			GameObject transitionCanvas = new GameObject("TransitionCanvas", typeof(RectTransform), typeof(Canvas));
			ScreenTransition transition = transitionCanvas.AddComponent<ScreenTransition>();
			transition.canvas = transitionCanvas.GetComponent<Canvas>();
			// The transition starts with no prefabs and a transition time of 0.5 seconds.
			transition.screenTransitionPrefabs = new MenuPanel[0];
			transition.transitionTime = 0.5f;

			GameObject blockerCanvas = new GameObject("BlockerCanvas", typeof(RectTransform), typeof(Canvas));
			WaitingBlocker blocker = blockerCanvas.AddComponent<WaitingBlocker>();
			blocker.canvas = blockerCanvas.GetComponent<Canvas>();
			// The blocker's popup is a prefab with a RectTransform, the shared panel animator
			// controller and a "..." label. OptionsPanel later adds a spinner to it.
			blocker.waitingBlockerPopupPrefab = Prefabs.Make<WaitingBlockerPopup>("WaitingBlocker");
			blocker.waitingBlockerPopupPrefab.gameObject.AddComponent<RectTransform>();
			blocker.waitingBlockerPopupPrefab.gameObject.AddComponent<Animator>().runtimeAnimatorController = Ui.PanelController();
			Ui.Label(blocker.waitingBlockerPopupPrefab.gameObject, "Waiting", "...");

			MenuSystem menuSystem = new GameObject("MenuSystem").AddComponent<MenuSystem>();
			// Both layers are children of the menu system. Add depends on this, because it finds
			// the MenuSystem through GetComponentInParent and would throw a NullReferenceException
			// otherwise.
			PanelManager gui = Layer(menuSystem.gameObject, "GuiLayer");
			PanelManager popups = Layer(menuSystem.gameObject, "PopupLayer");
			// These must be assigned before any Add call, since Add compares the layer with
			// popupLayer to choose a back-key priority.
			menuSystem.guiLayer = gui;
			menuSystem.popupLayer = popups;
			GameObject guiCanvas = gui.canvas.gameObject;
			GameObject popupCanvas = popups.canvas.gameObject;

			menuSystem.messgePopupPrefab = Popups.Message(popupCanvas);
			menuSystem.getCoins = Ui.Panel<DailyGetCoins>(popupCanvas, "GetCoinsPopup");
			Ui.Button(menuSystem.getCoins.gameObject, "Ok", menuSystem.getCoins.ButtonOkPressed);
			menuSystem.loadAdFailed = Ui.Panel<WaitAdBlocker>(popupCanvas, "LoadAdFailedPopup");
			Ui.Label(menuSystem.loadAdFailed.gameObject, "Message", "Ad failed");
			// Both ad popups have Close buttons, so registering them later gives those buttons
			// back-key controllers with popup priority.
			Ui.Button(menuSystem.loadAdFailed.gameObject, "Close", menuSystem.loadAdFailed.ButtonCloseCurrentPopup);
			menuSystem.waitLoadAd = Ui.Panel<WaitAdBlocker>(popupCanvas, "WaitLoadAdPopup");
			Ui.Label(menuSystem.waitLoadAd.gameObject, "Message", "Loading ad");
			Ui.Button(menuSystem.waitLoadAd.gameObject, "Close", menuSystem.waitLoadAd.ButtonCloseCurrentPopup);
			return menuSystem;
		}

		// A layer of panels made in the scene: each panel is its own key, as the panel manager
		// allows when it does not instantiate prefabs.
		public static PanelManager Layer(GameObject parent, string name)
		{
			PanelManager layer = Ui.Add<PanelManager>(parent, name);
			layer.canvas = Ui.Add<Canvas>(layer.gameObject, name + "Canvas");
			// With instantiating off, Add puts the same panel objects in both lists below.
			layer.useOldWayWithInstantiating = false;
			// The array starts empty, not null, because Add concatenates onto it and Concat throws
			// on a null source.
			layer.screenPrefabs = new MenuPanel[0];
			return layer;
		}

		// Panels added to a layer, with their unset fields filled.
		public static void Register(PanelManager layer, params MenuPanel[] panels)
		{
			// Panels are added before Fill, so the back-key controllers Add creates already exist
			// when Fill runs.
			Add(layer, panels);
			foreach (MenuPanel panel in panels)
				Ui.Fill(panel);
		}

		// Panels added to a layer as they are; the back key presses each one's Back or Close button,
		// a popup's before the screen under it.
		public static void Add(PanelManager layer, params MenuPanel[] panels)
		{
			// Each call builds a new array that ends with the new panels. Nothing removes
			// duplicates, so a panel passed twice appears twice.
			layer.screenPrefabs = layer.screenPrefabs.Concat(panels).ToArray();
			// This list gets the panels in the same order as screenPrefabs, which keeps index i
			// the same panel in both.
			layer.listOfPanelsSameOrderAsPrefabs.AddRange(panels);
			// The search includes inactive children and nested objects but matches names exactly.
			// A button added to a panel after this call is not seen.
			foreach (Button button in panels.SelectMany(panel => panel.GetComponentsInChildren<Button>(true)).Where(button => button.name == "Back" || button.name == "Close"))
				button.gameObject.AddComponent<BackButtonController>().priority = layer == layer.GetComponentInParent<MenuSystem>().popupLayer ? BackPriority.Popup : BackPriority.Normal;
		}

		static MainMenuGui MainMenu(GameObject canvas, DifficutlySelectGui difficulty, LevelSelectGui levelSelectPanel, StoreGui store, PackLockedPopup packLocked)
		{
			MainMenuGui main = Ui.Panel<MainMenuGui>(canvas, "MainMenu");
			GameObject go = main.gameObject;
			main.difficultySelectGui = difficulty;
			main.levelSelectPanel = levelSelectPanel;
			main.shopPanel = store;
			// The logo prefab is a separate engine prefab from the Logo image that sits inside the
			// menu.
			main.mainMenuLogoPrefab = Engine.CreatePrefab("Logo");
			main.Logo = Ui.Add<Image>(go, "Logo").gameObject;
			main.logo_1 = Ui.Sprite("logo_1");
			main.logo_2 = Ui.Sprite("logo_2");
			main.coinText = Ui.Label(go, "Coins");
			main.dailyPercentText = Ui.Label(go, "DailyPercent");
			main.dailyCountdownText = Ui.Label(go, "DailyCountdown");
			main.timeText = Ui.Label(go, "Time");
			main.playButton = Ui.Button(go, "Play", main.ButtonPlayPressed).gameObject;
			Button daily = Ui.Button(go, "DailyChallenge", main.ButtonDailyChallengePressed);
			main.dailyChallangeButton = daily.gameObject.AddComponent<CanvasGroup>();
			main.dailyChallangeColor = daily.gameObject.AddComponent<Image>();
			Ui.Button(go, "MoreGames", main.MoreGamesButton);
			Button exit = Ui.Button(go, "Exit", main.ButtonExitPressed);
			// Exit is named Exit, so Add skips it. Its back-key controller is made here and kept
			// as the menu's backButton.
			main.backButton = exit.gameObject.AddComponent<BackButtonController>();
			Ui.Button(go, "Editor", main.ButtonEditorPressed);
			Ui.Button(go, "OfferWall", main.ButtonOfferWall);
			Ui.Button(go, "Store", () => main.ButtonOpenScreen(store));
			Ui.Button(go, "GooglePlay", main.ButtonGooglePlayPressed);
			main.subbuttons = Ui.Add<Subbuttons>(go, "Subbuttons");
			main.subbuttons.animator = main.subbuttons.gameObject.AddComponent<Animator>();
			main.subbuttons.animator.runtimeAnimatorController = Ui.PanelController();
			// The three sub-buttons are the objects the subbuttons component hides. The first one,
			// Achievements, is also kept below as achievementsButtonObject.
			main.subbuttons.objectsToHide = new[]
			{
				Ui.Button(main.subbuttons.gameObject, "Achievements", main.ButtonAchievementsPressed),
				Ui.Button(main.subbuttons.gameObject, "Leaderboards", main.ButtonLeaderboardPressed),
				Ui.Button(main.subbuttons.gameObject, "Logout", main.ButtonLogoutPressed)
			};
			main.achievementsButtonObject = main.subbuttons.objectsToHide[0].gameObject;
			// This second level select sits inside the main menu as a component named Stages, not
			// as a separate registered panel.
			main.levelSelectGui = LevelSelect(Ui.Add<LevelSelectGui>(go, "Stages"), packLocked);
			return main;
		}

		static LevelSelectGui LevelSelect(LevelSelectGui levelSelect, PackLockedPopup packLocked)
		{
			GameObject go = levelSelect.gameObject;
			levelSelect.packLockedPopup = packLocked;
			levelSelect.packNameText = Ui.Label(go, "PackName");
			levelSelect.previousPackButton = Ui.Button(go, "PreviousPack", levelSelect.ButtonPreviousPack);
			levelSelect.nextPackButton = Ui.Button(go, "NextPack", levelSelect.ButtonNextPack);
			levelSelect.packLock = Ui.Button(go, "PackLock", levelSelect.ButtonPackLockPressed).gameObject;
			levelSelect.audioSrc = go.AddComponent<AudioSource>();
			// The clip holds 2205 samples in 1 channel at 22050 Hz, which is 2205 / 22050 = 0.1
			// seconds.
			levelSelect.audioSrc.clip = AudioClip.Create("LevelButton", 2205, 1, 22050, false);
			levelSelect.levelGrid = Ui.Add<LevelGrid>(go, "Grid");
			levelSelect.levelGrid.gridLayout = levelSelect.levelGrid.gameObject.AddComponent<GridLayoutGroup>();
			levelSelect.levelGrid.levelButtonprefab = LevelButtonPrefab();
			return levelSelect;
		}

		static LevelButton LevelButtonPrefab()
		{
			GameObject go = Engine.CreatePrefab("LevelButton");
			go.AddComponent<RectTransform>();
			go.AddComponent<Button>();
			LevelButton button = go.AddComponent<LevelButton>();
			button.levelNumberText = Ui.Label(go, "Number");
			button.progressText = Ui.Label(go, "Progress");
			button.lockObject = Ui.Node(go, "Lock");
			// Each of the three star images gets a "*" label as its child.
			button.starsActiveImage = new Image[3];
			for (int i = 0; i < button.starsActiveImage.Length; i++)
			{
				button.starsActiveImage[i] = Ui.Add<Image>(go, "Star" + (i + 1));
				Ui.Label(button.starsActiveImage[i].gameObject, "Star", "*");
			}
			button.maxImage = Ui.Add<Image>(go, "Max");
			Ui.Label(button.maxImage.gameObject, "Max", "max");
			Ui.Fill(button);
			return button;
		}

		public static DifficutlySelectGui Difficulty(GameObject canvas)
		{
			DifficutlySelectGui difficulty = Ui.Panel<DifficutlySelectGui>(canvas, "DifficultySelect");
			GameObject go = difficulty.gameObject;
			difficulty.coinsText = Ui.Label(go, "Coins");
			// Each difficulty's coin label is a child of its own button.
			difficulty.easyCoins = Ui.Label(Ui.Button(go, "Easy", difficulty.ButtonEasySelected).gameObject, "EasyCoins");
			difficulty.mediumCoins = Ui.Label(Ui.Button(go, "Medium", difficulty.ButtonMediumSelected).gameObject, "MediumCoins");
			difficulty.hardCoins = Ui.Label(Ui.Button(go, "Hard", difficulty.ButtonHardSelected).gameObject, "HardCoins");
			Ui.Button(go, "Back", difficulty.ButtonBackToPreviousScreen);
			return difficulty;
		}

		public static StoreGui Store(GameObject canvas)
		{
			StoreGui store = Ui.Panel<StoreGui>(canvas, "Store");
			GameObject go = store.gameObject;
			store.coinsText = Ui.Label(go, "Coins");
			// The products and their coin amounts pair up by index. RemoveAds and UnlockAll give 0
			// coins.
			Products[] products = { Products.SmallCoinPack, Products.MediumCoinPack, Products.LargeCoinPack, Products.RemoveAds, Products.UnlockAll };
			int[] coins = { 500, 1500, 4000, 0, 0 };
			store.items = new StoreGui.StoreItem[products.Length];
			for (int i = 0; i < products.Length; i++)
			{
				// The copy gives each closure its own index. Capturing i would leave every button
				// with i's final value, 5, which is past the end of items.
				int index = i;
				Button buy = Ui.Button(go, "Buy" + products[i], () => store.ButtonBuyPressed(index));
				// The price label is named after the product's enum name, for example
				// SmallCoinPackPrice.
				store.items[i] = new StoreGui.StoreItem { product = products[i], coins = coins[i], priceText = Ui.Label(buy.gameObject, products[i] + "Price") };
			}
			Ui.Button(go, "Back", store.ButtonBackToPreviousScreen);
			Services.Store(store);
			return store;
		}
	}
}
