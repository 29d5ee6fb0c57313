/*
 * Opens the store from the menu and checks that prices come from the mock store and that an unpaid
 * purchase shows its message while the starting 50 coins stay unchanged.
 */
using Xunit;

namespace Game.Tests
{
	public class StoreTests
	{
		[Fact]
		public void StoreShowsPricesAndBuyingFailsUnpaidWithAMessage()
		{
			HostRun.Boot();

			string store = HostRun.Run("click Store", "show");
			Assert.Contains("GuiLayer: Store", store);
			Assert.Contains("BuySmallCoinPack [USD 0.99]", store);

			string bought = HostRun.Run("click BuySmallCoinPack", "show");
			Assert.Contains("PopupLayer: MessagePopup", bought);
			Assert.Contains(MockMicrotransactions.NotPaid, bought);
			Assert.Equal(50, SaveManager.Instance.GetTotalCollectedCoins());

			Assert.Contains("PopupLayer: -", HostRun.Run("click OK", "show"));
		}
	}
}
