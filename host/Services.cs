// The platform-service parts the scenes hold: the plugin loader in the main menu, its coin text
// that an offer-wall credit updates, the offer wall
// button kept off iOS, the store's remove-ads and unlock-all buttons hidden once owned, and the
// results' share icon hidden on Android TV.
using UnityEngine;

namespace Host
{
	static class Services
	{
		public static void Menu(MainMenuGui main)
		{
			new GameObject("PluginLoader").AddComponent<PluginLoader>();
			Child(main, "OfferWall").AddComponent<DisableIfIOS>();
			main.coinText.gameObject.AddComponent<CoinDisplay>();
		}

		public static void Store(StoreGui store)
		{
			Child(store, "Buy" + Products.RemoveAds).AddComponent<DisableIfPurchased>().product = Products.RemoveAds.ToString();
			Child(store, "Buy" + Products.UnlockAll).AddComponent<DisableIfPurchased>().product = Products.UnlockAll.ToString();
		}

		public static void Results(ResultsGui results)
		{
			results.ShareButtonIcon.AddComponent<HideIfAndroidTV>();
		}

		static GameObject Child(Component parent, string name)
		{
			foreach (Transform child in parent.GetComponentsInChildren<Transform>(true))
			{
				if (child.name == name)
					return child.gameObject;
			}
			return null;
		}
	}
}
