/*
 * Defines the in-app purchase contract and the results that pass through it, implemented by
 * GoogleMicrotransactions and MockMicrotransactions. Game code names products by its own names;
 * AddProduct pairs each name with the store's product id, and subclasses turn names into ids and
 * back with the protected helpers. Every request reports through the callback it is given.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Cross platform class to generalize in-app purchases
/// </summary>
public abstract class Microtransactions
{
	protected IDictionary<string, string> productNameToId = new Dictionary<string, string>();

	public class ProductDataResult
	{
		public bool success;
		public string error;
		public ProductData[] result;

		public ProductDataResult(bool success, string error, List<ProductData> products)
		{
			this.success = success;
			this.error = error;
			this.result = products == null ? new ProductData[0] : products.ToArray();
		}
	}

	public class BuyProductResult
	{
		public bool success;
		public string error;
		public bool alreadyOwned;

		public BuyProductResult(bool success, string error, bool alreadyOwned)
		{
			this.success = success;
			this.error = error;
			this.alreadyOwned = alreadyOwned;
		}
	}

	public class RestoreResult
	{
		public bool success;
		public string error;

		public RestoreResult(bool success, string error)
		{
			this.success = success;
			this.error = error;
		}
	}

	public class RestoredProductHandler
	{
		public List<string> restoredProductNames;

		public RestoredProductHandler(List<string> restoredProductNames)
		{
			this.restoredProductNames = restoredProductNames;
		}
	}

	/// <summary>
	/// Perform any house cleaning necessary to set up the service, called prior to any other calls
	/// </summary>
	public virtual void Initialize()
	{
	}

	public void AddProduct(string productName, string productId)
	{
		productNameToId[productName] = productId;
	}

	protected string GetProductId(string productName)
	{
		string id;
		if (!productNameToId.TryGetValue(productName, out id))
			id = productName;
		return id;
	}

	protected string[] GetProductIds(string[] productNames)
	{
		string[] ids = new string[productNames.Length];
		for (int i = 0; i < productNames.Length; ++i)
			ids[i] = GetProductId(productNames[i]);
		return ids;
	}

	public string GetProductName(string productId)
	{
		foreach (KeyValuePair<string, string> pair in productNameToId)
		{
			if (pair.Value == productId)
				return pair.Key;
		}
		return productId;
	}

	public abstract void RequestProductData(string[] productNames, Action<ProductDataResult> result);

	public abstract void BuyProduct(string productName, bool autoConsume, Action<BuyProductResult> result);

	public abstract void BuyProduct(string productName, Action<BuyProductResult> result);

	public abstract void ConsumeProduct(string productName, Action<BuyProductResult> result);

	public abstract void RestorePurchases(Action<RestoreResult> result, Action<RestoredProductHandler> productHandler);
}
