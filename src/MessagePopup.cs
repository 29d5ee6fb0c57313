/*
 * Fills a generic popup from a MessageData passed in the open data under "messageData". The data
 * sets the icon, the text and how many buttons are shown. Each shown PopupButton gets its index,
 * and a click calls back into ButtonClicked. ButtonClicked passes that index to the caller's
 * onButtonPressed. The extra buttons are hidden, and the button row is moved to a height chosen by
 * the button count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MessagePopup : MenuPanel
{
	public enum IconType
	{
		Info,
		Question,
		Alert,
		Coins,
		Wifi,
		Message
	}

	public const string MessageDataString = "messageData";

	public float[] buttonsPositions;
	public Image icon;
	public Text message;
	public PopupButton[] buttons;
	public RectTransform buttonsContainer;
	public IconEntry[] iconTypes;

	private MessageData messageData;

	public override void OnOpened(Hashtable data)
	{
		base.OnOpened(data);
		messageData = data[MessageDataString] as MessageData;
		SetupIcon(messageData.icon);

		for (int i = 0; i < buttons.Length; ++i)
		{
			if (i < messageData.maxButtons)
			{
				buttons[i].gameObject.SetActive(true);
				buttons[i].Initialize(this, i);
				// buttonColors and buttonTexts are read for every index below maxButtons, so both
				// need at least that many entries.
				buttons[i].SetColor(Database.Instance.GetColor(ColorType.ButtonGray), messageData.buttonColors[i]);
				buttons[i].SetText(messageData.buttonTexts[i]);
			}
			else
			{
				buttons[i].gameObject.SetActive(false);
			}
		}

		// The offset comes from buttonsPositions[maxButtons - 1], so two buttons use
		// buttonsPositions[1], and a maxButtons of 0 indexes -1 and throws.
		buttonsContainer.localPosition = new Vector3(buttonsContainer.localPosition.x, buttonsPositions[messageData.maxButtons - 1]);

		message.text = messageData.message;

		//IL2CPP
		if (PlatformChecker.PlatformType == PlatformTypes.NONE)
		{
			List<Button> buttons = new List<Button>(GetComponentsInChildren<Button>());
			foreach (Button button in buttons)
			{
				button.transition = Selectable.Transition.None;
			}
		}
	}

	public void ButtonClicked(int buttonNumber)
	{
		messageData.onButtonPressed(buttonNumber);
	}

	private void SetupIcon(IconType iconType)
	{
		foreach (IconEntry entry in iconTypes)
		{
			// All entries are checked, so the last match wins, and with no match the sprite stays
			// as it was.
			if (entry.icon == iconType)
			{
				icon.sprite = entry.sprite;
			}
		}
	}

	[Serializable]
	public class IconEntry
	{
		public IconType icon;
		public Sprite sprite;
	}

	public class MessageData
	{
		public IconType icon;
		public string message;
		public int maxButtons;
		public Color[] buttonColors;
		public string[] buttonTexts;
		public Action<int> onButtonPressed;
	}

}
