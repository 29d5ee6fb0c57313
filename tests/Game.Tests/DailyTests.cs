/*
 * Exercises the daily challenge: the menu button appearing only after the tutorial, the difficulty
 * select, the level built from the day's seed, coins and percent on the results, the win streak
 * and the reset on a new day. BootAfterTutorial boots, marks the tutorial done and boots the same
 * folder again, since the button is decided at boot. Tiles turns a level into a string so two
 * builds can be compared for the same layout. Several tests change save or static state by hand,
 * such as the last launch time or the hour the day changes, then boot again to see how the start
 * reacts.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class DailyTests
	{
		// A save past the tutorial, started again so the menu's daily button is enabled.
		static string BootAfterTutorial(string save = null)
		{
			save = HostRun.Boot(save);
			SaveManager.Instance.RegisterTutorialCompleted();
			return HostRun.Boot(save);
		}

		static string Tiles(LevelData level)
		{
			// Each tile becomes its type number, then "p" and the pickup type number if it has a
			// pickup: a tile of type 2 holding a pickup of type 1 gives "2p1".
			return string.Join(",", level.tiles.Cast<TileData>().Select(t => (int)t.type + (t.pickupData == null ? "" : "p" + (int)t.pickupData.type)));
		}

		[Fact]
		public void DailyButtonChoosesADifficultyThenOpensTheSameLevelAllDayAndAnotherOnAnotherDay()
		{
			string save = HostRun.Boot();
			// On a fresh save the button is missing until the tutorial is done.
			Assert.DoesNotContain("DailyChallenge", HostRun.Run("show"));
			BootAfterTutorial(save);

			string select = HostRun.Run("click DailyChallenge", "wait 1", "show");
			Assert.Contains("GuiLayer: DifficultySelect", select);
			Assert.Contains("Medium [+20]", select);
			HostRun.Run("click Medium", "wait 3");
			Assert.Equal(DailyChallengeDifficulty.Medium, GameController.Instance.dailyChallengeData.difficulty);
			string today = Tiles(GameController.Instance.levelController.level.data);

			// Booting again on the same day skips the difficulty select and builds tiles equal to
			// the first run's.
			HostRun.Boot(save);
			Assert.Contains("stageNumberText: Daily challenge", HostRun.Run("click DailyChallenge", "wait 3", "show"));
			Assert.Equal(today, Tiles(GameController.Instance.levelController.level.data));

			DailyChallengeData data = GameController.Instance.dailyChallengeData;
			// A seed one higher, with everything else the same, builds a different layout.
			data.seed++;
			Assert.NotEqual(today, Tiles(DailyChallengeBuilder.Instance.Build(data)));
		}

		[Fact]
		public void DailyRunShowsItsCoinsAndPercentAndTheVideoAddsTheCoinsOnce()
		{
			BootAfterTutorial();
			string results = HostRun.Run("click DailyChallenge", "wait 1", "click Easy", "wait 3", "click Play", "wait 20", "show");
			int coins = GameController.Instance.PlayStats.NumberOfCoinsCollected;
			int percent = Mathf.RoundToInt(GameController.Instance.PlayStats.progress * 100);
			int total = SaveManager.Instance.GetTotalCollectedCoins();
			// Both must be above zero so the texts below can't match on zeros.
			Assert.True(coins > 0 && percent > 0);
			Assert.Contains("dubleCoinButtonCoinsText: +" + coins, results);
			Assert.Contains("text DailyPercent: " + percent + "%", results);
			Assert.Equal(percent, SaveManager.Instance.GetDailyChallengePercentage());
			Assert.Equal(percent, GameController.Instance.saveDatabase.SaveData.player.dailyChallengeLeaderboardScore);

			// Two DoubleCoins clicks add the run's coins once: the total ends at total + coins,
			// not total + 2 × coins.
			HostRun.Run("click DoubleCoins", "wait 3", "click DoubleCoins", "wait 3");
			Assert.Equal(total + coins, SaveManager.Instance.GetTotalCollectedCoins());
		}

		[Fact]
		public void AFinishedDailyKeepsItsBackgroundPercentAt100()
		{
			BootAfterTutorial();
			HostRun.Run("click DailyChallenge", "wait 1", "click Easy", "wait 3");
			// Invincibility lets the ball reach the end, so both percent texts read 100%.
			GameController.Instance.ballController.DebugInvincible = true;
			string results = HostRun.Run("click Play", "wait 40", "show");
			Assert.Contains("text BigPercent: 100%", results);
			Assert.Contains("text DailyPercent: 100%", results);
		}

		[Fact]
		public void ASaveLastLaunchedOnAnEarlierDayClearsTheDailyProgressAndTheStreakFollowsWins()
		{
			string save = BootAfterTutorial();
			SaveManager.Instance.SetDailyChallengeDifficulty(DailyChallengeDifficulty.Hard);
			// Two wins on the same day count once, giving a streak of 1.
			SaveManager.Instance.DailyChallengeEnded(null, true);
			SaveManager.Instance.DailyChallengeEnded(null, true);
			Assert.Equal(1, SaveManager.Instance.GetDailyChallengeWinStreak());

			HostRun.Boot(save);
			Assert.Equal(DailyChallengeDifficulty.Hard, SaveManager.Instance.GetDailyChallengeDifficulty());
			// A launch registered for yesterday makes the next boot clear the chosen difficulty,
			// so the daily button opens the select again, while the streak from today's win stays
			// at 1.
			SaveManager.Instance.RegisterGameLaunch(DateTime.Now.AddDays(-1).ToBinary());

			HostRun.Boot(save);
			Assert.Contains("GuiLayer: DifficultySelect", HostRun.Run("click DailyChallenge", "wait 1", "show"));
			Assert.Equal(1, SaveManager.Instance.GetDailyChallengeWinStreak());

			// With the last win two days back and the last launch yesterday, the streak falls to
			// 0.
			UnityEngine.Object.FindObjectOfType<SaveDatabase>().SaveData.DailyChallenge.lastWinTime = DateTime.Now.AddDays(-2).ToBinary();
			SaveManager.Instance.RegisterGameLaunch(DateTime.Now.AddDays(-1).ToBinary());
			HostRun.Boot(save);
			Assert.Equal(0, SaveManager.Instance.GetDailyChallengeWinStreak());

			// With the day changing at 01:00, a launch at midnight belongs to the day before the last change.
			SaveManager.Instance.SetDailyChallengeDifficulty(DailyChallengeDifficulty.Hard);
			SaveManager.Instance.RegisterGameLaunch(DateTime.Now.AddHours(-1).Date.ToBinary());
			DailyEventController.hourWhenDayChange = 1;
			// hourWhenDayChange is static, so the finally puts it back to 0 even when the boot
			// throws.
			try { HostRun.Boot(save); } finally { DailyEventController.hourWhenDayChange = 0; }
			Assert.Equal(DailyChallengeDifficulty.Unselected, SaveManager.Instance.GetDailyChallengeDifficulty());
		}

		[Fact]
		public void NotEnoughCoinsInAGameOpensTheDifficultySelectThenTheDailyLevel()
		{
			HostRun.Boot();
			// A music purchase tried inside the test level comes first; the daily button still
			// opens the difficulty select, and Hard then starts the daily level.
			HostRun.Run("click Editor", "wait 2", "type SaveName giu1_001", "click TestLevel", "wait 3", "click MusicSelect", "click NextMusic", "click BuyMusic");

			Assert.Contains("GuiLayer: DifficultySelect", HostRun.Run("click DailyChallenge", "wait 2", "show"));
			HostRun.Run("click Hard", "wait 3");
			Assert.Equal(DailyChallengeDifficulty.Hard, GameController.Instance.dailyChallengeData.difficulty);
		}

		[Fact]
		public void DebugDailySetupStartsALevelFromItsSeedAndTilesInDebugModeOnly()
		{
			// With assetsDir null the boot uses the normal assets, where the debug options aren't
			// shown.
			Host.Session.assetsDir = null;
			HostRun.Boot();
			Assert.DoesNotContain("DailyGo", HostRun.Run("click Options", "show"));

			// A copy of the assets with debugMode.txt written makes the next boot a debug one; the
			// finally clears assetsDir so other tests boot normally.
			Host.Session.assetsDir = HostRun.CopyAssets(HostRun.NewSaveFolder(), true);
			try
			{
				HostRun.Boot();
				HostRun.Run("click Options", "type Seed 42", "type Tiles 30", "slide HardWeight 0", "click DailyGo", "wait 2");
			}
			finally
			{
				Host.Session.assetsDir = null;
			}

			DailyChallengeData data = GameController.Instance.dailyChallengeData;
			// The typed values reach the challenge data, seed 42, 30 tiles and hard weight 0, and
			// the seed text is kept in PlayerPrefs.
			Assert.Equal((42, 30, 0f), (data.seed, data.numberOfTiles, data.hardWeight));
			Assert.Equal("42", PlayerPrefs.GetString("seedInputFieldText"));

			// A field left empty takes the value the setup first shows in it.
			Host.Session.assetsDir = HostRun.CopyAssets(HostRun.NewSaveFolder(), true);
			try { HostRun.Boot(); HostRun.Run("click Options", "type Seed 42", "type Tiles", "click DailyGo", "wait 2"); }
			finally { Host.Session.assetsDir = null; }
			// Tiles was left empty here, so it keeps the 1 the setup shows first.
			Assert.Equal((42, 1), (GameController.Instance.dailyChallengeData.seed, GameController.Instance.dailyChallengeData.numberOfTiles));
		}
	}
}
