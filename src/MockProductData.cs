/// <summary>
/// Represents placeholder product metadata for testing.
/// </summary>
public class MockProductData : ProductData
{
	string productId;
	public MockProductData(string productId)
	{
		this.productId = productId;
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
			return productId;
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
			return "Title";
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
		get { return "Description"; }
	}

	/// <summary>
	/// Gets the formatted price (which contains the currency).
	/// </summary>
	/// <value>
	/// The formatted price and currency.
	/// </value>
	public override string FormattedPrice
	{
		get { return "USD 0.99"; }
	}
}
