/*
 * Shows how many more stars a locked level pack needs and offers to buy it early. The buy path
 * runs in order: check the connection, map the pack number to a product, and buy. On success it
 * saves the purchase and opens PackUnlockedPopup in its star-less mode. A waiting blocker covers
 * each async step and is hidden as its callback starts. A failed purchase shows a one-button alert
 * through MessagePopup.
 */
using System;
using System.Collections;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class PackLockedPopup : MenuPanel
{
	public const string starsData = "stars";
	public const string collectedStarsData = "collectedStars";
	public const string levelPackNumberData = "levelPackNumber";

	public Text message;
	public Text starsText;

	public PackUnlockedPopup packUnlockedPopup;

	private int levelPackNumber;

	public override void OnOpened(Hashtable data)
	{
		base.OnOpened(data);
		int stars = (int)data[starsData];
		int collectedStars = (int)data[collectedStarsData];
		levelPackNumber = (int)data[levelPackNumberData];

		string messageString = LanguageManager.Instance.GetTextValue("StageSelect.PackLockedPopup.Message");
		// For 30 stars with 12 collected, the message gets 18 and the counter reads "12/30".
		message.text = String.Format(messageString, stars - collectedStars);
		starsText.text = string.Format("{0}/{1}", collectedStars, stars);
	}

	public void ButtonUnlockEarly()
	{
		WaitingBlocker.Instance.ShowWaitingBlocker();
		// If there is no connection, no purchase is started and the standard no-connection dialog
		// is shown.
		InternetChecker.Instance.IsConnected(connected =>
		                                     {
		                                     	WaitingBlocker.Instance.HideWaitingBlocker();
		                                     	if (connected)
		                                     	{
		                                     		InitiatePurchase(levelPackNumber);
		                                     	}
		                                     	else
		                                     	{
		                                     		MenuSystem.ShowNoConnectionDialog();
		                                     	}
		                                     });
	}

	private void InitiatePurchase(int packNumber)
	{
		Products product = Products.UnlockPack2;
		// Pack 1 maps to UnlockPack2 and pack 2 to UnlockPack3. Any other number returns before
		// the blocker is shown, so nothing is bought.
		switch (packNumber)
		{
		case 1:
			product = Products.UnlockPack2;
			break;
		case 2:
			product = Products.UnlockPack3;
			break;
		default:
			return;
		}

		WaitingBlocker.Instance.ShowWaitingBlocker();
		PluginManager.Instance.Microtransactions.BuyProduct(product.ToString(),
		                                                    buyResult =>
		                                                    {
		                                                    	WaitingBlocker.Instance.HideWaitingBlocker();
		                                                    	if (buyResult.success)
		                                                    	{
		                                                    		Logger.Log("Purchase success!");
		                                                    		// Both the save and the follow-up popup use the
		                                                    		// levelPackNumber field and not the packNumber
		                                                    		// parameter.
		                                                    		SaveManager.Instance.PurchaseLevelPack(levelPackNumber);
		                                                    		ShowPackUnlockedPopup(levelPackNumber);
		                                                    	}
		                                                    	else
		                                                    	{
		                                                    		string message = LanguageManager.Instance.GetTextValue("Popup.Purchase.Failed");

		                                                    		//IL2CPP
		                                                    		if (PlatformChecker.PlatformType == PlatformTypes.AMAZON_IAP)
		                                                    		{
		                                                    			message += "\n" + buyResult.error;
		                                                    		}

		                                                    		MenuSystem.ShowPopupMessage(MessagePopup.IconType.Alert, message, 1, new[] {Color.green}, new[] {LanguageManager.Instance.GetTextValue("Popup.Generic.Ok")}, button => MenuSystem.popupLayer.CloseCurrent());
		                                                    	}
		                                                    });
	}

	private void ShowPackUnlockedPopup(int packNumber)
	{
		Hashtable data = new Hashtable();
		// The name key is one past the pack number, so pack 1 reads "Stagepack.2".
		string levelPackName = LanguageManager.Instance.GetTextValue("Stagepack." + (packNumber + 1));
		data.Add("levelPackName", levelPackName);
		// The same packNumber indexes levelpackRequirements, so that list must have an entry for
		// it.
		int neededStars = ConfigDatabase.Instance.progressConfig.levelpackRequirements[packNumber];
		data.Add("neededStars", neededStars);
		// PackUnlockedPopup checks only that this key exists, and it then hides its star UI
		// without counting.
		data.Add("withoutStars", true);

		MenuSystem.popupLayer.OpenPanel(packUnlockedPopup, data, 0f);

		// The level select screen is refreshed so that it shows the pack as unlocked.
		FindObjectOfType<LevelSelectGui>().RefreshSelf();
	}
}
