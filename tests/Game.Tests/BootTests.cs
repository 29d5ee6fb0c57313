/*
 * Covers start-up: the first boot shows the main menu with 50 coins, writes the save file, loads
 * English and plays the menu music, and a second boot on the same folder reads the save back. Also
 * checks the internet check before More games and the parsing of the debug level file.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BootTests
	{
		[Fact]
		public void StartOpensTheMainMenuAndTheNextStartLoadsTheSave()
		{
			string folder = HostRun.Boot();

			string screen = HostRun.Run("show");
			Assert.Contains("GuiLayer: MainMenu", screen);
			Assert.Contains("text Coins: 50", screen);
			Assert.Contains("buttons: Play", screen);
			Assert.True(File.Exists(Path.Combine(folder, SaveDatabase.saveFileName)));
			Assert.Equal("en", SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
			Assert.Contains(Object.FindObjectsOfType<AudioSource>(), source => source.isPlaying && source.clip.name == MusicType.Menu001.ToString());

			SaveManager.Instance.AddCoinsOutsideOfStage(25);
			// Booting on the same folder loads the saved 50 + 25 = 75 coins.
			HostRun.Boot(folder);

			Assert.Contains("text Coins: 75", HostRun.Run("show"));
		}

		[Fact]
		public void InternetCheckOnlineOpensMoreGamesAndOnAnUnknownHostShowsTheNoInternetDialog()
		{
			HostRun.Boot();
			Assert.Contains("More games", HostRun.Run("click MoreGames"));

			// The reserved .invalid domain never resolves, so the check fails; the finally block
			// restores localhost so later tests see the game online.
			Host.Session.internetHost = "no-such-host.invalid";
			try
			{
				HostRun.Boot();
				string screen = HostRun.Run("click MoreGames", "show");
				Assert.Contains("PopupLayer: MessagePopup", screen);
				Assert.Contains(SmartLocalization.LanguageManager.Instance.GetTextValue("Popup.NoInternet.Message"), screen);
			}
			finally
			{
				Host.Session.internetHost = "localhost";
			}
		}

		[Fact]
		public void DebugLevelFileLoadsIntoLevelData()
		{
			HostRun.Boot();

			LevelData level = LevelData.CreateFromSave("giu1_001");
			level.Prepare();

			Assert.Equal(30, level.tiles.GetLength(0));
			Assert.Equal(3, level.tiles.GetLength(1));
			Assert.Equal(new Position(1, 0), level.startPosition);
			Assert.Contains(new Position(28, 0), level.endPositions);
			Assert.Equal(TileType.Spike, level.GetTile(24, 0).type);
			Assert.Equal(PickupType.Point, level.GetTile(15, 1).pickupData.type);
			Assert.Equal(2, level.ListPickups(0, 3, PickupType.Coin).Count);
		}
	}
}
