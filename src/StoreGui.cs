/*
 * The store screen: coin packs and the remove-ads and unlock-all purchases with the store's
 * prices. A purchase goes through the platform's microtransactions; a coin pack is consumed at
 * once and adds its coins, the others set their flag in the save. Success and failure each end in
 * a message popup.
 */
using System;
using System.Collections;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class StoreGui : MenuPanel
{
	/// <summary>
	/// An entry with coins above zero counts as a coin pack: BuyProduct gets item.coins &gt; 0 as
	/// its consumable flag, and Grant adds the coins. With zero coins, Grant instead checks whether
	/// the product is RemoveAds or UnlockAll.
	/// </summary>
	[Serializable]
	public class StoreItem
	{
		public Products product;
		public int coins;
		public Text priceText;
	}

	public StoreItem[] items;
	public Text coinsText;

	public override void OnOpened(Hashtable data)
	{
		base.OnOpened(data);
		RefreshCoins();

		string[] productNames = new string[items.Length];
		for (int i = 0; i < items.Length; ++i)
			productNames[i] = items[i].product.ToString();

		PluginManager.Instance.Microtransactions.RequestProductData(productNames, (productResult) => {
			if (!productResult.success)
				return;
			// Each returned product is matched to items by name, so every item that shares that
			// product gets the price. Items the store does not return keep their current text, and
			// so does every item when the request fails.
			foreach (ProductData product in productResult.result)
			{
				string name = PluginManager.Instance.Microtransactions.GetProductName(product.ProductId);
				foreach (StoreItem item in items)
				{
					if (item.product.ToString() == name)
						item.priceText.text = product.FormattedPrice;
				}
			}
		});
		AnalyticsManager.LogEvent("storeOpened");
	}

	public override void RefreshCoins()
	{
		coinsText.text = SaveManager.Instance.GetTotalCollectedCoins().ToString();
	}

	public void ButtonBuyPressed(int index)
	{
		// The index comes from the button and must lie within items, because the item is read
		// before the blocker appears.
		StoreItem item = items[index];
		WaitingBlocker.Instance.ShowWaitingBlocker();
		// The blocker stays up through both the connection check and the purchase. The
		// no-connection path and the purchase callback each hide it.
		InternetChecker.Instance.IsConnected((connected) => {
			if (!connected)
			{
				WaitingBlocker.Instance.HideWaitingBlocker();
				MenuSystem.ShowNoConnectionDialog();
				return;
			}

			PluginManager.Instance.Microtransactions.BuyProduct(item.product.ToString(), item.coins > 0, (buyResult) => {
				WaitingBlocker.Instance.HideWaitingBlocker();
				string message;
				if (buyResult.success)
				{
					// Granting before the popup lets the coins label show the new total while the
					// message is open.
					Grant(item);
					message = LanguageManager.Instance.GetTextValue("Popup.Purchase.Success");
					AnalyticsManager.LogEvent("InAppSucceeded", "product", item.product.ToString());
				}
				else
				{
					message = LanguageManager.Instance.GetTextValue("Popup.Purchase.Failed") + "\n" + buyResult.error;
				}
				MenuSystem.ShowPopupMessage(buyResult.success ? MessagePopup.IconType.Message : MessagePopup.IconType.Alert, message, 1,
					new[] { Color.green }, new[] { LanguageManager.Instance.GetTextValue("Popup.Generic.Ok") },
					(button) => MenuSystem.popupLayer.CloseCurrent());
			});
		});
	}

	private void Grant(StoreItem item)
	{
		if (item.coins > 0)
			SaveManager.Instance.AddCoinsOutsideOfStage(item.coins);
		else if (item.product == Products.RemoveAds)
			SaveManager.Instance.SetRemoveAdsPurchased(true);
		else if (item.product == Products.UnlockAll)
			SaveManager.Instance.UnlockAll();
		RefreshCoins();
	}
}
