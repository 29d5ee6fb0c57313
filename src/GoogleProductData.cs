using Prime31;
/// <summary>
/// Represents a product's metadata for Google Play.
/// </summary>
public class GoogleProductData : ProductData
{
	GoogleSkuInfo productInfo;
	public GoogleProductData(GoogleSkuInfo productInfo)
	{
		this.productInfo = productInfo;
	}

	/// <summary>
	/// Gets the product identificator.
	/// </summary>
	/// <value>
	/// The product identificator.
	/// </value>
	public override string ProductId
	{
		get
		{
			return productInfo.productId;
		}
	}

	/// <summary>
	/// Gets the product title.
	/// </summary>
	/// <value>
	/// The product title.
	/// </value>
	public override string Title
	{
		get
		{
			return productInfo.title;
		}
	}

	/// <summary>
	/// Gets the product description.
	/// </summary>
	/// <value>
	/// The product description.
	/// </value>
	public override string Description
	{
		get { return productInfo.description; }
	}

	/// <summary>
	/// Gets the formatted price (which contains the currency).
	/// </summary>
	/// <value>
	/// The formatted price and currency.
	/// </value>
	public override string FormattedPrice
	{
		get { return productInfo.price; }
	}
}
