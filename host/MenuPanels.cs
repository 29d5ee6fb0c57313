// The main menu's character select, vending machine, music select and free-coins button, as the
// engine's scene file would hold them: the panels in the menu's gui layer and the main menu's
// buttons that open them.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Builds the main menu's extra panels and wires them to each other and to the main menu, so
	/// the order of the calls below follows which panel each closure or field needs.
	/// </summary>
	static class MenuPanels
	{
		/// <summary>
		/// The one not-enough-coins popup is shared by all three panels, and every panel here is
		/// made on the gui layer's canvas.
		/// </summary>
		public static void Build(MenuSystem menuSystem, MainMenuGui main, StoreGui store, NotEnoughCoinsPopup notEnoughCoins)
		{
			GameObject canvas = menuSystem.guiLayer.canvas.gameObject;
			// The slot machine is built first because the character select's Slotmachine button
			// captures it in its closure.
			SlotmachineGui slotmachine = Slotmachine(canvas, store, notEnoughCoins);
			CharacterSelectGui characters = CharacterSelect(canvas, main, slotmachine, notEnoughCoins);
			MusicSelectGui music = GameScene.MusicSelect(canvas, notEnoughCoins);

			// The button to the characters shows them one by one.
			GameObject showcase = Ui.Node(Ui.Button(main.gameObject, "Characters", () => main.ButtonOpenScreen(characters)).gameObject, "Showcase");
			showcase.AddComponent<Image>();
			showcase.AddComponent<CharacterButton>();
			Ui.Button(main.gameObject, "Music", () => main.ButtonOpenScreen(music));
			FreeCoins(main.gameObject, main);

			// Registering comes after every panel's buttons exist, because MenuScene.Add only
			// scans the children present at that moment for Back and Close buttons. The character
			// select's Back therefore gets its back-key controller there.
			MenuScene.Register(menuSystem.guiLayer, characters, slotmachine, music);
			VoiceMaker.AddInfoPopup(menuSystem.popupLayer, music);
		}

		static CharacterSelectGui CharacterSelect(GameObject canvas, MainMenuGui main, SlotmachineGui slotmachine, NotEnoughCoinsPopup notEnoughCoins)
		{
			CharacterSelectGui select = Ui.Panel<CharacterSelectGui>(canvas, "CharacterSelect");
			GameObject go = select.gameObject;
			select.slotmachineCoinPopup = notEnoughCoins;
			select.characterNameText = Ui.Label(go, "CharacterName");
			// The name label carries a CharacterTextSwitchToChineese whose china field is an image
			// placed as the label's own child.
			select.characterNameText.gameObject.AddComponent<CharacterTextSwitchToChineese>().china = Ui.Add<Image>(select.characterNameText.gameObject, "NameImage");

			select.scrollRect = Ui.Add<ScrollRect>(go, "Carousel");
			ScrollRectSnap snap = select.scrollRect.gameObject.AddComponent<ScrollRectSnap>();
			// The snap starts with zero screens and disabled. Swipe still works, because it calls
			// DragBegin and DragEnd directly, and Unity's enabled flag stops only the engine's
			// update calls, not plain method calls.
			snap.screens = 0;
			snap.scrollSpeed = 50f;
			snap.enabled = false;
			select.scrollRectSnapComponent = snap;
			GameObject content = Ui.Node(select.scrollRect.gameObject, "Content");
			// The cast throws unless the node Ui.Node makes carries a RectTransform.
			select.scrollRect.content = (RectTransform)content.transform;
			// The template character lives inside the scrolled content.
			select.sampleCharacterPrefab = SampleCharacter(content);

			// The player's swipe over the carousel (the host has no drag gesture): a drag that ends
			// one character further, reported to the snap as the scene's drag events do.
			Ui.Button(go, "SwipeLeft", () => Swipe(snap, select.scrollRect, -1));
			Ui.Button(go, "SwipeRight", () => Swipe(snap, select.scrollRect, 1));

			select.buyButton = Ui.Button(go, "Buy", select.Buy);
			select.buyButtonText = Ui.Label(select.buyButton.gameObject, "BuyText");
			select.buyWithVideo = Ui.Button(go, "BuyWithVideo", select.BuySelectedCharacterWithVideo);
			select.characterPriceImage = Ui.Add<Image>(go, "Price");
			select.characterPriceText = Ui.Label(select.characterPriceImage.gameObject, "PriceText");
			select.removeAdsImage = Ui.Add<Image>(go, "RemoveAds");
			select.skipAnimationButton = Ui.Button(go, "Skip", () => select.SkipAnimation(main));
			Button back = Ui.Button(go, "Back", () => select.ButtonOpenScreenAndWaitAnimation(main));
			// The slot machine's own handler on the character select runs before the screen
			// switches to the slot machine.
			Button machine = Ui.Button(go, "Slotmachine", () =>
			{
				select.ButtonGoToSlotMachine();
				select.ButtonOpenScreenAndWaitAnimation(slotmachine);
			});
			// Only Buy, Back and Slotmachine go in this list. Skip and BuyWithVideo are left out.
			select.controlButtons = new System.Collections.Generic.List<Button> { select.buyButton, back, machine };
			return select;
		}

		/// <summary>
		/// Fakes a one-step drag. The snap's current target is moved by step, clamped to the first
		/// and last screen, and turned into a normalized scroll position.
		/// </summary>
		static void Swipe(ScrollRectSnap snap, ScrollRect scroll, int step)
		{
			// The floor of 1 keeps the division from being by zero when there are 0 or 1 screens.
			// For example, with 5 screens last is 4, so a Target of 2 and step -1 give 1/4 = 0.25.
			// With 0 screens last is 1, so a Target of 0 and step +1 give 1.0.
			int last = Mathf.Max(snap.screens - 1, 1);
			snap.DragBegin();
			// The position is set between DragBegin and DragEnd so the snap reads it as where the
			// drag ended.
			scroll.horizontalNormalizedPosition = Mathf.Clamp(snap.Target + step, 0, last) / (float)last;
			snap.DragEnd();
		}

		// The carousel's template character: its ball face with the animator that brings it in and
		// takes it away, the cap, and the highlight of the selected one.
		static SampleCharacter SampleCharacter(GameObject content)
		{
			GameObject go = Ui.Node(content, "SampleCharacter");
			// The root gets a Selectable, and the SampleCharacter on the same object drives the
			// parts below.
			go.AddComponent<Selectable>();
			SampleCharacter sample = go.AddComponent<SampleCharacter>();
			sample.canvasGroup = go.AddComponent<CanvasGroup>();
			sample.cap = Ui.Add<Image>(go, "Cap");
			sample.selectedEffect = Ui.Node(go, "Selected");
			GameObject ball = Ui.Node(go, "Ball");
			ball.AddComponent<Image>();
			sample.ballSprite = ball.AddComponent<BallSpriteAnimation>();
			sample.ballAnimator = ball.AddComponent<Animator>();
			// The ball's animator gets three states: Hidden, ScaleUp and ScaleDown, the last two
			// each given 0.3f.
			sample.ballAnimator.runtimeAnimatorController = new RuntimeAnimatorController().AddState("Hidden").AddState("ScaleUp", 0.3f).AddState("ScaleDown", 0.3f);
			return sample;
		}

		public static SlotmachineGui Slotmachine(GameObject canvas, StoreGui store, NotEnoughCoinsPopup notEnoughCoins)
		{
			SlotmachineGui slot = Ui.Panel<SlotmachineGui>(canvas, "Slotmachine");
			GameObject go = slot.gameObject;
			slot.storeGui = store;
			slot.slotmachineCoinPopup = notEnoughCoins;
			slot.coinsText = Ui.Label(go, "Coins");
			slot.coinsText2 = Ui.Label(go, "MachineCoins");
			slot.machineParent = Ui.Node(go, "MachineParent").transform;

			Machine machine = Ui.Add<Machine>(slot.machineParent.gameObject, "Machine");
			machine.infoText = Ui.Label(machine.gameObject, "Info");
			machine.nameText = Ui.Label(machine.gameObject, "Won");
			// Spin calls the panel's handler, not one on the Machine.
			machine.spinButton = Ui.Button(machine.gameObject, "Spin", slot.ButtonSpinPressed);
			machine.spinner = Ui.Add<CharacterSpinner>(machine.gameObject, "Spinner");
			machine.spinner.image = machine.spinner.gameObject.AddComponent<Image>();
			GameObject result = Ui.Node(machine.gameObject, "Result");
			result.AddComponent<Image>();
			machine.spawner = result.AddComponent<BallSpriteAnimation>();
			// The rolling clip is stored under the same name it is built with and is not played
			// automatically, so it runs only when it is asked for by that name.
			Animation rolling = machine.gameObject.AddComponent<Animation>();
			rolling.playAutomatically = false;
			rolling.AddClip(new AnimationClip("Slotmachine rolling", 3f), "Slotmachine rolling");
			slot.machine = machine;

			slot.menuButton = Ui.Button(go, "Menu", slot.ButtonBackToPreviousScreen);
			// This button is named Menu, not Back, so MenuScene.Add would skip it. It gets its
			// back-key controller here instead.
			slot.menuButton.gameObject.AddComponent<BackButtonController>();
			slot.addCoinButton = Ui.Button(go, "MoreCoins", slot.ButtonMoreCoinsPressed);
			Ui.Button(go, "OfferWall", slot.ButtonOfferWall);
			return slot;
		}

		// The rewarded video for coins, with its icons and the amount it gave last.
		static void FreeCoins(GameObject parent, MenuPanel panel)
		{
			// The button has no click handler of its own. Its RewardVideoButtonController is set
			// up below.
			Button button = Ui.Button(parent, "FreeCoins", null);
			RewardVideoButtonController video = button.gameObject.AddComponent<RewardVideoButtonController>();
			video.panel = panel;
			video.rewardText = Ui.Label(button.gameObject, "Reward");
			video.Icon = Ui.Add<Image>(button.gameObject, "Icon").gameObject;
			video.Icon_gray = Ui.Add<Image>(button.gameObject, "IconGray").gameObject;
			// Fill runs after the fields above are assigned, so it only fills the ones still
			// unset.
			Ui.Fill(video);
		}
	}
}
