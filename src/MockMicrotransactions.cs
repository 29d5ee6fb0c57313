/*
 * Answers every request inside the call itself by invoking the given callback at once, so callers
 * see the result before the request method returns. Product names are turned into ids through the
 * base class's map, so the placeholder data carries the same ids a mapped store request would.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Implements the <see cref="Microtransactions"/> service for the editor, where no store exists:
/// product data is placeholder data, every purchase fails unpaid and a restore restores nothing.
/// </summary>
public class MockMicrotransactions : Microtransactions
{
	public const string NotPaid = "Purchases are not available in the editor.";

	public override void RequestProductData(string[] productNames, Action<ProductDataResult> result)
	{
		List<ProductData> products = new List<ProductData>();
		// GetProductIds gives back the name itself for any name never passed to AddProduct, so an
		// unmapped name still yields one placeholder entry.
		foreach (string productId in GetProductIds(productNames))
			products.Add(new MockProductData(productId));
		result.Invoke(new ProductDataResult(true, null, products));
	}

	/// <summary>
	/// autoConsume changes nothing here because no purchase ever succeeds.
	/// </summary>
	public override void BuyProduct(string productName, bool autoConsume, Action<BuyProductResult> result)
	{
		BuyProduct(productName, result);
	}

	public override void BuyProduct(string productName, Action<BuyProductResult> result)
	{
		Logger.Log("IAP BuyProduct: " + productName + " not paid");
		if (result != null)
			result.Invoke(new BuyProductResult(false, NotPaid, false));
	}

	public override void ConsumeProduct(string productName, Action<BuyProductResult> result)
	{
		if (result != null)
			result.Invoke(new BuyProductResult(false, NotPaid, false));
	}

	/// <summary>
	/// Reports success with an empty restored list, so callers finish a restore with nothing added.
	/// </summary>
	public override void RestorePurchases(Action<RestoreResult> result, Action<RestoredProductHandler> productHandler)
	{
		if (result != null)
			result.Invoke(new RestoreResult(true, null));
		if (productHandler != null)
			productHandler.Invoke(new RestoredProductHandler(new List<string>()));
	}
}
