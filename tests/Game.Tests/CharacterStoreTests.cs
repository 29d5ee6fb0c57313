/*
 * Covers spending in the menus: buying characters with coins or a video, the free coins video, the
 * slot machine spin, buying and selecting music, and the store's unpaid purchase. Purchases are
 * made through HostRun commands, and coin totals and ownership are then read from SaveManager,
 * starting from the 50 coins a fresh boot gives.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class CharacterStoreTests
	{
		// The debug level started from the editor menu and played, until the ball dies unless told
		// otherwise.
		static string PlayDebugLevel(string until = "wait 3")
		{
			return HostRun.Run("click Editor", "type SaveName giu1_001", "click TestLevel", "wait 2", "click Play", until);
		}

		[Fact]
		public void CharacterBoughtWithCoinsIsUsedInTheNextRunAndTooFewCoinsNameTheDifference()
		{
			HostRun.Boot();
			Assert.EndsWith("_idle", Object.FindObjectOfType<CharacterButton>().GetComponent<Image>().sprite.name);

			string browsed = HostRun.Run("click Characters", "click SwipeRight", "show");
			Assert.Contains("text CharacterName: Amigo", browsed);
			Assert.Contains("Buy [200金币]", browsed);

			// A fresh save holds 50 coins, so the 200-coin character is 150 short.
			Assert.Contains("Not enough coins. You need 150 more.", HostRun.Run("click Buy", "show"));
			HostRun.Run("click Close");

			SaveManager.Instance.AddCoinsOutsideOfStage(200);
			Assert.Contains("Buy [Select]", HostRun.Run("click Buy", "show"));
			// 50 + 200 = 250 coins, minus the price of 200, leaves 50.
			Assert.Equal(50, SaveManager.Instance.GetTotalCollectedCoins());
			Assert.True(SaveManager.Instance.HasOwnedCharacter(CharacterId.Amigo));

			HostRun.Run("click Back", "wait 1");
			Assert.Contains("playWithCharacter {character=Amigo}", PlayDebugLevel());
		}

		// A character showcase enabled before the database is there starts once it comes.
		[Fact]
		public void TheCharacterShowcaseWaitsForTheDatabase()
		{
			HostRun.Boot();
			GameObject showcase = Object.FindObjectOfType<CharacterButton>().gameObject;
			// The frame lets the destroy take effect before the copy is enabled.
			Object.Destroy(Database.Instance.gameObject);
			HostRun.Run("frames 1");

			Image copy = Object.Instantiate(showcase, showcase.transform.parent).GetComponent<Image>();
			// The sprite is cleared so only the showcase starting later can set it again.
			copy.sprite = null;
			HostRun.Run("frames 1");
			// A new database from the menu's prefab, which the waiting copy should then pick up.
			Object.Instantiate(MenuController.Instance.databasePrefab);
			HostRun.Run("wait 1");
			Assert.EndsWith("_idle", copy.sprite?.name);
		}

		// The character screen hides its video button on every character, so the video is bought
		// through the screen's public call.
		[Fact]
		public void CharacterBoughtWithAVideoIsOwnedAndUsed()
		{
			HostRun.Boot();
			HostRun.Run("click Characters", "click SwipeRight");

			Object.FindObjectOfType<CharacterSelectGui>().BuySelectedCharacterWithVideo();
			HostRun.Run("wait 1");

			Assert.True(SaveManager.Instance.HasOwnedCharacter(CharacterId.Amigo));
			Assert.Equal(CharacterId.Amigo, SaveManager.Instance.GetUsedCharacter());
			// The coins stay at the starting 50, so the video purchase costs nothing.
			Assert.Equal(50, SaveManager.Instance.GetTotalCollectedCoins());
		}

		[Fact]
		public void FreeCoinsVideoAddsItsCoinsWithAPopup()
		{
			HostRun.Boot();

			string screen = HostRun.Run("click FreeCoins", "show");
			Assert.Contains("Thanks for watching! You got 5 coins.", screen);
			Assert.Contains("text Coins: 55", screen);
			Assert.Equal(55, SaveManager.Instance.GetTotalCollectedCoins());
		}

		[Fact]
		public void SpinDeductsItsCostAndGivesACharacterNotOwned()
		{
			HostRun.Boot();
			// With 50 coins the spin is 50 short, so it costs 100.
			Assert.Contains("You need 50 more", HostRun.Run("click Characters", "click Slotmachine", "wait 1", "click Spin", "show"));
			HostRun.Run("click Close");

			SaveManager.Instance.AddCoinsOutsideOfStage(60);
			string spun = HostRun.Run("click Spin", "wait 3", "show");

			// 50 + 60 = 110, minus the spin's 100, leaves 10.
			Assert.Equal(10, SaveManager.Instance.GetTotalCollectedCoins());
			CharacterId won = SaveManager.Instance.GetUsedCharacter();
			// Blob is owned from the start, so a win that is not owned cannot be Blob.
			Assert.NotEqual(CharacterId.Blob, won);
			Assert.True(SaveManager.Instance.HasOwnedCharacter(won));
			Assert.Contains("text Won: " + SmartLocalization.LanguageManager.Instance.GetTextValue("Character.Name." + won), spun);
		}

		[Fact]
		public void MusicBoughtAndSelectedInTheMenuPlaysInTheNextRun()
		{
			HostRun.Boot();
			SaveManager.Instance.AddCoinsOutsideOfStage(100);

			string locked = HostRun.Run("click Music", "click NextMusic", "show");
			Assert.Contains("text MusicName: Jump Street", locked);
			Assert.Contains("BuyMusic [150]", locked);

			HostRun.Run("click BuyMusic", "click SelectMusic");
			// 50 + 100 = 150 coins, spent exactly on the 150 price.
			Assert.Equal(0, SaveManager.Instance.GetTotalCollectedCoins());
			Assert.Equal(MusicType.Ingame011, SaveManager.Instance.GetSelectedMusic());

			PlayDebugLevel("frames 1");
			Assert.Contains(Object.FindObjectsOfType<AudioSource>(), source => source.isPlaying && source.clip.name == MusicType.Ingame011.ToString());
		}

		[Fact]
		public void OwnedOrFreeMusicOffersNoBuyButton()
		{
			HostRun.Boot();
			SaveManager.Instance.AddCoinsOutsideOfStage(250);

			Assert.DoesNotContain("BuyMusic", HostRun.Run("click Music", "show"));
			// After the first purchase the button is gone, so the second click finds nothing to
			// press.
			Assert.Contains("no clickable BuyMusic", HostRun.Run("click NextMusic", "click BuyMusic", "click BuyMusic"));
			Assert.Equal(150, SaveManager.Instance.GetTotalCollectedCoins());
			// The bought music appears exactly once in the owned list, and 300 - 150 = 150 coins
			// remain.
			Assert.Single(SaveManager.Instance.GetOwnedMusicList(), MusicType.Ingame011);
		}

		[Fact]
		public void StoreOpensFromTheResultsAndItsPurchaseFailsUnpaid()
		{
			HostRun.Boot();
			PlayDebugLevel();

			string shop = HostRun.Run("click Shop", "wait 1", "show");
			Assert.Contains("scene: MainMenu", shop);
			Assert.Contains("GuiLayer: Store", shop);
			// The mocked store reports its NotPaid result for the coin pack.
			Assert.Contains(MockMicrotransactions.NotPaid, HostRun.Run("click BuySmallCoinPack", "show"));
		}
	}
}
