// Stand-in for the data types of the Prime31 Google Play plugins (game services and billing),
// written from the game's calls: only the types and fields that the game's Google classes read.
namespace Prime31
{
	public class GPGPlayerInfo
	{
		public string playerId;
		public string name;
		public string avatarUrlHiRes;
	}

	public class GPGScore
	{
		public string playerId;
		public long value;
		public string formattedScore;
		// Milliseconds since the Unix epoch.
		public long writeTimestamp;
	}

	public enum GPGLeaderboardTimeScope
	{
		Today,
		Weekly,
		AllTime
	}

	public class GoogleSkuInfo
	{
		public string productId;
		public string title;
		public string description;
		public string price;
	}

	public class GooglePurchase
	{
		public enum GooglePurchaseState
		{
			Purchased,
			Canceled
		}

		public string productId;
		public GooglePurchaseState purchaseState;

		public override string ToString()
		{
			return string.Format("<GooglePurchase> productId: {0}, purchaseState: {1}", productId, purchaseState);
		}
	}
}
