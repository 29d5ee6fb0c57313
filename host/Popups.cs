// Popups shared by the menu and the game scenes, made as the engine's prefab files would hold them.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	static class Popups
	{
		/// <summary>
		/// Builds the message popup as an inactive panel under the given canvas: a message label, a
		/// close button, three option buttons under a Buttons node, and one icon entry per
		/// IconType.
		/// </summary>
		public static MessagePopup Message(GameObject canvas)
		{
			MessagePopup popup = Ui.Panel<MessagePopup>(canvas, "MessagePopup");
			GameObject go = popup.gameObject;
			popup.message = Ui.Label(go, "Message");
			popup.buttonsContainer = (RectTransform)Ui.Node(go, "Buttons").transform;
			// One zero position for each of the three buttons made below, so this array and the
			// buttons array both hold three items.
			popup.buttonsPositions = new float[] { 0f, 0f, 0f };
			Ui.Button(go, "Close", popup.ButtonCloseCurrentPopup);
			popup.buttons = new PopupButton[3];
			for (int i = 0; i < 3; i++)
			{
				// The nodes are named Button1 to Button3, and each holds its own Button component
				// with a Text label and a Ring image as children.
				PopupButton button = Ui.Add<PopupButton>(popup.buttonsContainer.gameObject, "Button" + (i + 1));
				button.button = button.gameObject.AddComponent<Button>();
				button.text = Ui.Label(button.gameObject, "Text");
				button.ring = Ui.Add<Image>(button.gameObject, "Ring");
				popup.buttons[i] = button;
			}
			// Every IconType value gets an entry whose sprite is a blank 4x4 sprite named after
			// that value, so any icon the popup asks for has a match.
			MessagePopup.IconType[] icons = (MessagePopup.IconType[])System.Enum.GetValues(typeof(MessagePopup.IconType));
			popup.iconTypes = new MessagePopup.IconEntry[icons.Length];
			for (int i = 0; i < icons.Length; i++)
				popup.iconTypes[i] = new MessagePopup.IconEntry { icon = icons[i], sprite = Ui.Sprite(icons[i].ToString()) };
			return popup;
		}

		public static PackLockedPopup PackLocked(GameObject canvas)
		{
			PackLockedPopup locked = Ui.Panel<PackLockedPopup>(canvas, "PackLockedPopup");
			locked.message = Ui.Label(locked.gameObject, "Message");
			locked.starsText = Ui.Label(locked.gameObject, "Stars");
			Ui.Button(locked.gameObject, "UnlockEarly", locked.ButtonUnlockEarly);
			Ui.Button(locked.gameObject, "Close", locked.ButtonCloseCurrentPopup);

			// The unlocked popup is a separate panel on the same canvas, not a child of the locked
			// one; the locked popup reaches it only through packUnlockedPopup.
			PackUnlockedPopup unlocked = Ui.Panel<PackUnlockedPopup>(canvas, "PackUnlockedPopup");
			unlocked.packNameText = Ui.Label(unlocked.gameObject, "PackName");
			unlocked.starsText = Ui.Label(unlocked.gameObject, "Stars");
			// The stars label is the one object listed here, hidden when there are no stars to
			// show.
			unlocked.hideIfWithoutStars = new[] { unlocked.starsText.gameObject };
			Ui.Button(unlocked.gameObject, "Close", unlocked.ButtonCloseCurrentPopup);
			locked.packUnlockedPopup = unlocked;
			return locked;
		}

		public static NotEnoughCoinsPopup NotEnoughCoins(GameObject canvas, StoreGui store)
		{
			NotEnoughCoinsPopup popup = Ui.Panel<NotEnoughCoinsPopup>(canvas, "NotEnoughCoinsPopup");
			// The store GUI is passed in rather than built here, so the caller has to make the
			// store first.
			popup.storeGui = store;
			popup.messageText = Ui.Label(popup.gameObject, "Message");
			popup.dailyChallengePercent = Ui.Label(popup.gameObject, "DailyPercent");
			Ui.Button(popup.gameObject, "DailyChallenge", popup.ButtonDailyChallengePressed);
			Ui.Button(popup.gameObject, "Store", popup.ButtonStorePressed);
			Ui.Button(popup.gameObject, "Close", popup.ButtonCloseCurrentPopup);
			return popup;
		}
	}
}
