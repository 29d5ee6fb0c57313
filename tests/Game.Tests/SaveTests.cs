/*
 * Checks that save data outlives a restart: HostRun.Boot returns a new save folder, and passing
 * that folder back reboots the game on the same files. State is then read through
 * SaveManager.Instance, which has to be fetched again after each boot because the old reference
 * belongs to the previous run. The tests cover progress, owned items, settings and quality,
 * recovery from the encrypted backup, resets against pending writes, and a single conversion of a
 * legacy save stored in PlayerPrefs. BootWithLegacySave seeds PlayerPrefs before booting so that
 * the conversion runs during startup.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SaveTests
	{
		[Fact]
		public void WhatOneRunSetsIsThereAfterARestartRightAfterTheChange()
		{
			string folder = HostRun.Boot();
			SaveManager save = SaveManager.Instance;
			save.IncrementNumberOfTries(0, 1);
			// Lane position 7 is recorded as the death point on stage (0,1) and comes back as its
			// first lane record.
			save.BallKilled(0, 1, new Position(7, 0));
			save.AddOwnedCharacter(CharacterId.Chloe);
			save.SetUsedCharacter(CharacterId.Chloe);
			save.AddOwnedMusic(MusicType.Ingame011);
			save.SetSelectedMusic(MusicType.Ingame011);
			save.MasterVolume = 0.5f;
			save.ChangeLanguage("zh-CHS");
			save.ExistsVoiceMakers = new System.Collections.Generic.List<VoiceType> { VoiceType.Jump001 };

			// Rebooted right after the changes with no explicit Save, so each setter must already
			// have written or queued its data.
			HostRun.Boot(folder);

			save = SaveManager.Instance;
			Assert.Equal(1, save.GetLevelProgress(0, 1).tries);
			Assert.Equal(new Position(7, 0), save.GetLevelProgress(0, 1).recordsPerLane[0]);
			Assert.Equal(CharacterId.Chloe, save.GetUsedCharacter());
			Assert.True(save.HasOwnedCharacter(CharacterId.Chloe));
			Assert.True(save.HasMusic(MusicType.Ingame011));
			Assert.Equal(MusicType.Ingame011, save.GetSelectedMusic());
			Assert.Equal(0.5f, save.MasterVolume);
			// The language is checked on the localization manager, where the saved choice is
			// applied on load.
			Assert.Equal("zh-CHS", SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
			Assert.Equal(new[] { VoiceType.Jump001 }, save.ExistsVoiceMakers);
		}

		[Fact]
		public void TheChosenQualityComesBackAfterARestartAndDrivesTheGameEffects()
		{
			string folder = HostRun.Boot();
			QualityManager.Instance.SetQuality(QualityPreset.Low);
			HostRun.Boot(folder);

			Assert.Equal(QualityPreset.Low, QualityManager.Instance.GetQuality().preset);
			HostRun.Run("click 1", "wait 3");
			// Low quality turns off the background and every tile and pickup animator; NotEmpty
			// keeps All from passing over an empty set.
			Assert.False(GameController.Instance.backgroundController.gameObject.activeSelf);
			Tile[] tiles = Object.FindObjectsOfType<Tile>();
			Assert.NotEmpty(tiles);
			Assert.All(tiles, tile => Assert.False(tile.animator.enabled));
			Assert.All(Object.FindObjectsOfType<Pickup>(), pickup => Assert.False(pickup.animator.enabled));
		}

		[Fact]
		public void ABrokenSaveFileIsReadFromTheEncryptedBackup()
		{
			string folder = HostRun.Boot();
			// 25 on top of the starting 50 gives the 75 expected in the backup.
			SaveManager.Instance.AddCoinsOutsideOfStage(25);
			HostRun.Boot(folder);
			string file = Path.Combine(folder, SaveDatabase.saveFileName);
			string backup = File.ReadAllText(Path.Combine(folder, SaveDatabase.backupFileName));
			// The backup is not plain text: the coins field appears only after FixKeyEncryptor
			// decrypts it.
			Assert.DoesNotContain("coins", backup);
			Assert.Contains("\"coins\":75", FixKeyEncryptor.Decrypt(backup));

			// Corrupting the main file makes the load fall back to the backup, which still holds
			// 75.
			File.WriteAllText(file, "broken");
			HostRun.Boot(folder);

			Assert.Contains("text Coins: 75", HostRun.Run("show"));
		}

		[Fact]
		public void AResetIsNotUndoneByAPendingWriteAndCanBeSavedAtOnce()
		{
			string folder = HostRun.Boot();
			SaveManager.Instance.AddCoinsOutsideOfStage(25);
			SaveManager.Instance.AddCoinsOutsideOfStage(25);
			// Reset right after two pending additions; after the restart the balance is the
			// starting 50, so no queued write brought the coins back.
			SaveManager.Instance.ResetAllProgress();
			HostRun.Boot(folder);
			Assert.Contains("text Coins: 50", HostRun.Run("show"));

			SaveManager.Instance.AddCoinsOutsideOfStage(25);
			SaveManager.Instance.ResetAllProgress();
			// An explicit Save after a reset must also leave 50.
			SaveManager.Instance.Save();
			HostRun.Boot(folder);
			Assert.Contains("text Coins: 50", HostRun.Run("show"));
		}
			// The old game's save: a JsonUtility object of strings, its lists written as JSON inside them.
		const string Legacy = "{\"HS2\":\"[\\\"100\\\",\\\"40\\\"]\",\"HT2\":\"[\\\"3\\\",\\\"7\\\"]\",\"HR2\":\"[\\\"28\\\",\\\"12\\\"]\","
			+ "\"CHARS\":\"[\\\"1\\\",\\\"2\\\"]\",\"USEDCHAR\":\"1\",\"COINS\":\"120\",\"ISE\":\"1\"}";

		/// <summary>
		/// Legacy data sits in PlayerPrefs under the save file's name with a separate play count;
		/// the folder is new, so no current save competes with it.
		/// </summary>
		static string BootWithLegacySave(string json)
		{
			string folder = HostRun.NewSaveFolder();
			Application.persistentDataPath = folder;
			PlayerPrefs.SetString(SaveDatabase.saveFileName, json);
			PlayerPrefs.SetInt("PlayCount", 12);
			return HostRun.Boot(folder);
		}

		[Fact]
		public void ALegacySaveInPlayerPrefsIsConvertedOnce()
		{
			string folder = BootWithLegacySave(Legacy);

			// The key is gone after conversion, so the next boot does not convert again; 120
			// converted coins plus 5 gives the 125 checked below.
			Assert.False(PlayerPrefs.HasKey(SaveDatabase.saveFileName));
			SaveManager.Instance.AddCoinsOutsideOfStage(5);
			HostRun.Boot(folder);

			SaveManager save = SaveManager.Instance;
			// The legacy values 100 and 40, 3 and 28 reappear as level percents, first-stage tries
			// and first lane record.
			Assert.Contains("LevelButton(Clone) [1 100% *], LevelButton(Clone) [2 40%]", HostRun.Run("show"));
			Assert.Equal(3, save.GetLevelProgress(0, 0).tries);
			Assert.Equal(28, save.GetLevelProgress(0, 0).recordsPerLane[0].index);
			Assert.Equal(125, save.GetTotalCollectedCoins());
			Assert.Equal(CharacterId.Chloe, save.GetUsedCharacter());
			Assert.True(save.HasOwnedCharacter(CharacterId.Flex));
			Assert.Equal(12, save.GetPlayCount());
		}

		[Fact]
		public void ALegacySaveThatCannotBeConvertedIsNotTriedAgain()
		{
			// Text that cannot be parsed is also removed, and the fresh save that replaces it
			// keeps changes across a reboot.
			string folder = BootWithLegacySave("{broken");
			int coins = SaveManager.Instance.GetTotalCollectedCoins();

			Assert.False(PlayerPrefs.HasKey(SaveDatabase.saveFileName));
			SaveManager.Instance.AddCoinsOutsideOfStage(5);
			HostRun.Boot(folder);

			Assert.Equal(coins + 5, SaveManager.Instance.GetTotalCollectedCoins());
		}

		// Without its tries, records and characters lists, the save's stage and coins still come over.
		[Fact]
		public void ALegacySaveMissingSomeListsIsStillConverted()
		{
			BootWithLegacySave("{\"HS2\":\"[\\\"100\\\"]\",\"COINS\":\"77\"}");
			// A lone 100 becomes a percent of 1f for the first level.
			Assert.Equal(1f, SaveManager.Instance.GetLevelProgress(0, 0).percent);
			Assert.Equal(77, SaveManager.Instance.GetTotalCollectedCoins());
		}
	}
}
