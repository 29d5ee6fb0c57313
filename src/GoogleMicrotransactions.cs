/*
 * Connects the Microtransactions service to Google Play billing through Prime31 callbacks. Each
 * public request method stores the caller's callback, either in a field or in a table keyed by
 * store product id. The matching On... handler later invokes that callback with a result and drops
 * it. Every request first checks the initialized flag, which Initialize resets to false and only
 * the billing-supported handler sets to true. Auto-consume purchases chain a buy and then a
 * consume, and a failed purchase, query or consume fails all pending callbacks of its kind.
 */
using System.Collections.Generic;
using Prime31;

/// <summary>
/// Implements the <see cref="Microtransactions"/> service for Google Play.
/// </summary>
public class GoogleMicrotransactions : Microtransactions
{
	public string publicKey;
	bool initialized = false;

	/// <summary>
	/// Pending buy callbacks, keyed by store product id. A second buy of the same product before it
	/// completes replaces the earlier callback.
	/// </summary>
	Dictionary<string, System.Action<BuyProductResult>> buyResults = new Dictionary<string, System.Action<BuyProductResult>>();
	/// <summary>
	/// Pending consume callbacks, keyed by store product id. ConsumeProduct fills the table and the
	/// consume handlers empty it.
	/// </summary>
	Dictionary<string, System.Action<BuyProductResult>> consumeResults = new Dictionary<string, System.Action<BuyProductResult>>();
	System.Action<ProductDataResult> requestProductResult;
	System.Action<RestoreResult> restoreResult;
	System.Action<RestoredProductHandler> restoredProductHandler;

	public GoogleMicrotransactions()
	{
	}

	public override void Initialize()
	{
		base.Initialize();

		// Billing counts as unavailable until the billing-supported handler runs, so any request
		// made earlier fails at once with a not-initialized error.
		initialized = false;
	}

	void OnBillingSupported()
	{
		Logger.Log("Google IAP engedélyezett");
		initialized = true;
	}

	void OnBillingNotSupported(string error)
	{
		Logger.Log("Google IAP nem engedélyezett: " + error);
		initialized = false;
	}

	public override void RequestProductData(string[] productNames, System.Action<ProductDataResult> result)
	{
		Logger.Log("IAP RequestProductData: " + productNames);
		if (!initialized)
		{
			result.Invoke(new ProductDataResult(false, "Plugin not initialized", null));
			return;
		}

		// Kept until one of the query-inventory handlers answers. A second request before then
		// overwrites it.
		requestProductResult = result;

		string[] productIds = GetProductIds(productNames);
		foreach (var id in productIds)
		{
			Logger.Log(id);
		}
	}

	/// <summary>
	/// Answers the pending product request with one GoogleProductData per returned sku. It then
	/// completes each pending buy whose product the inventory lists as Purchased, reporting success
	/// with the third flag set to true.
	/// </summary>
	void OnQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> products)
	{
		Logger.Log("IAP OnQueryInventorySucceeded requestResult: " + requestProductResult);
		if (requestProductResult != null)
		{
			Logger.Log("IAP requestProductResult");
			List<ProductData> resultProducts = new List<ProductData>(products.Count);
			foreach (var product in products)
				resultProducts.Add(new GoogleProductData(product));
			requestProductResult.Invoke(new ProductDataResult(true, null, resultProducts));
		}

		requestProductResult = null;

		{
			List<string> purchasedProductIds = new List<string>();
			foreach (var purchase in purchases)
			{
				if (purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
				{
					purchasedProductIds.Add(purchase.productId);
					Logger.Log("IAP already purchased: " + purchase.productId);
				}
			}

			// The loop runs over a copy of the keys because completed entries are removed from
			// buyResults inside it.
			foreach (string productId in new List<string>(buyResults.Keys))
			{
				Logger.Log("IAP Pending purchase: " + productId);
				if (purchasedProductIds.Contains(productId))
				{
					buyResults[productId].Invoke(new BuyProductResult(true, null, true));
					buyResults.Remove(productId);
				}
			}
		}
	}

	void OnQueryInventoryFailed(string error)
	{
		Logger.Log("OnQueryInventoryFailed: " + error);
		if (requestProductResult != null)
		{
			requestProductResult.Invoke(new ProductDataResult(false, error, null));
			requestProductResult = null;
		}

		foreach (var buyResult in buyResults.Values)
		{
			buyResult.Invoke(new BuyProductResult(false, error, false));
		}

		buyResults.Clear();
	}

	/// <summary>
	/// With autoConsume, the caller's callback is wrapped. A successful buy goes on to
	/// ConsumeProduct with the caller's callback, so the caller hears only the consume outcome. A
	/// failed buy reports its error directly.
	/// </summary>
	public override void BuyProduct(string productName, bool autoConsume, System.Action<BuyProductResult> result)
	{
		if (!autoConsume)
		{
			BuyProduct(productName, result);
			return;
		}

		if (result == null)
			return;

		if (!initialized)
		{
			result.Invoke(new BuyProductResult(false, "Not initialized", false));
			return;
		}

		Logger.Log("IAP autoconsume true: " + productName);
		BuyProduct(productName, (innerResult) =>
		{
			Logger.Log("IAP innerResult: " + innerResult.success);
			if (innerResult.success)
			{
				Logger.Log("IAP inner consume: " + productName);
				ConsumeProduct(productName, result);
			}
			else
			{
				result.Invoke(new BuyProductResult(false, innerResult.error, false));
			}
		});
	}

	public override void BuyProduct(string productName, System.Action<BuyProductResult> result)
	{
		Logger.Log("IAP BuyProduct: " + productName);
		if (result == null)
			return;

		if (!initialized)
		{
			result.Invoke(new BuyProductResult(false, "Not initialized", false));
			return;
		}

		// The product name is mapped to its store id so that the purchase handlers can find this
		// callback under the id the store reports.
		buyResults[GetProductId(productName)] = result;
	}

	/// <summary>
	/// A Canceled purchase still arrives here and is reported as a failure whose error text is the
	/// state name. If no callback is pending for the product id, every pending buy fails with "No
	/// matching purchase" and the table is cleared.
	/// </summary>
	void OnPurchaseSucceeded(GooglePurchase purchase)
	{
		Logger.Log("IAP OnPurchaseSucceeded: " + purchase);
		System.Action<BuyProductResult> buyResult = null;
		if (buyResults.TryGetValue(purchase.productId, out buyResult))
		{
			if (purchase.purchaseState != GooglePurchase.GooglePurchaseState.Canceled)
			{
				buyResult.Invoke(new BuyProductResult(true, null, false));
			}
			else
			{
				buyResult.Invoke(new BuyProductResult(false, purchase.purchaseState.ToString(), false));
			}

			buyResults.Remove(purchase.productId);
		}
		else
		{
			Logger.LogWarning("IAP No matching purchase: " + purchase.productId);
			foreach (var restValue in buyResults.Values)
			{
				restValue.Invoke(new BuyProductResult(false, "No matching purchase", false));
			}

			buyResults.Clear();
		}
	}

	/// <summary>
	/// The handler receives no product id, so all pending buys fail together with the same error.
	/// </summary>
	void OnPurchaseFailed(string error, int errorCode)
	{
		Logger.Log("OnPurchaseFailed: " + error);
		foreach (var buyResult in buyResults.Values)
		{
			buyResult.Invoke(new BuyProductResult(false, error, false));
		}

		buyResults.Clear();
	}

	public override void ConsumeProduct(string productName, System.Action<BuyProductResult> result)
	{
		Logger.Log("IAP ConsumeProduct: " + productName);
		if (!initialized)
		{
			result.Invoke(new BuyProductResult(false, "Plugin not initialized", false));
			return;
		}

		// A null callback is not stored, so no consume handler reports back for this product.
		if (result != null)
			consumeResults[GetProductId(productName)] = result;
	}

	void OnConsumePurchaseSucceeded(GooglePurchase purchase)
	{
		Logger.Log("OnConsumePurchaseSucceeded: " + purchase);
		System.Action<BuyProductResult> consumeResult = null;
		if (consumeResults.TryGetValue(purchase.productId, out consumeResult))
		{
			if (purchase.purchaseState != GooglePurchase.GooglePurchaseState.Canceled)
			{
				consumeResult.Invoke(new BuyProductResult(true, null, false));
			}
			else
			{
				consumeResult.Invoke(new BuyProductResult(false, purchase.purchaseState.ToString(), false));
			}

			consumeResults.Remove(purchase.productId);
		}
	}

	void OnConsumePurchaseFailed(string error)
	{
		Logger.Log("OnConsumePurchaseFailed: " + error);
		foreach (var itemResult in consumeResults.Values)
		{
			itemResult.Invoke(new BuyProductResult(false, error, false));
		}

		consumeResults.Clear();
	}

	public override void RestorePurchases(System.Action<RestoreResult> result, System.Action<RestoredProductHandler> productHandler)
	{
		Logger.Log("IAP RestorePurchases");
		if (!initialized)
		{
			if (result != null) result.Invoke(new RestoreResult(false, "Not initialized"));
			return;
		}

		restoreResult = result;
		restoredProductHandler = productHandler;

		// Copies every mapped store id into productIds, in enumeration order.
		string[] productIds = new string[productNameToId.Values.Count];
		{
			int i = 0;
			foreach (string productId in productNameToId.Values)
			{
				productIds[i] = productId;
				i++;
			}
		}
	}

	/// <summary>
	/// Does nothing unless both restore callbacks are set. Otherwise it reports success, passes the
	/// product names of Purchased items (mapped back from store ids) to the product handler, and
	/// clears both callbacks so a later result is ignored.
	/// </summary>
	void OnRestoreInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> products)
	{
		if (restoreResult == null || restoredProductHandler == null)
			return;

		List<string> restoreProductNames = new List<string>();
		foreach (var purchase in purchases)
		{
			if (purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
			{
				restoreProductNames.Add(GetProductName(purchase.productId));
			}
		}

		restoreResult.Invoke(new RestoreResult(true, null));
		restoredProductHandler.Invoke(new RestoredProductHandler(restoreProductNames));

		restoreResult = null;
		restoredProductHandler = null;
	}

	void OnRestoreInventoryFailed(string error)
	{
		if (restoreResult != null)
			restoreResult.Invoke(new RestoreResult(false, error));

		restoreResult = null;
	}
}
