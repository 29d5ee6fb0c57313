/// <summary>
/// Represents a product's metadata.
/// </summary>
public abstract class ProductData
{
	/// <summary>
	/// Gets the product identificator.
	/// </summary>
	/// <value>
	/// The product identificator.
	/// </value>
	public abstract string ProductId
	{
		get;
	}

	/// <summary>
	/// Gets the product title.
	/// </summary>
	/// <value>
	/// The product title.
	/// </value>
	public abstract string Title
	{
		get;
	}

	/// <summary>
	/// Gets the product description.
	/// </summary>
	/// <value>
	/// The product description.
	/// </value>
	public abstract string Description
	{
		get;
	}

	/// <summary>
	/// Gets the formatted price (which contains the currency).
	/// </summary>
	/// <value>
	/// The formatted price and currency.
	/// </value>
	public abstract string FormattedPrice
	{
		get;
	}
}
