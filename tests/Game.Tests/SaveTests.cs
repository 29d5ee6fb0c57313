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
			save.BallKilled(0, 1, new Position(7, 0));
			save.AddOwnedCharacter(CharacterId.Chloe);
			save.SetUsedCharacter(CharacterId.Chloe);
			save.AddOwnedMusic(MusicType.Ingame011);
			save.SetSelectedMusic(MusicType.Ingame011);
			save.MasterVolume = 0.5f;
			save.ChangeLanguage("zh-CHS");
			save.ExistsVoiceMakers = new System.Collections.Generic.List<VoiceType> { VoiceType.Jump001 };
			QualityManager.Instance.SetQuality(QualityPreset.Low);

			HostRun.Boot(folder);

			save = SaveManager.Instance;
			Assert.Equal(1, save.GetLevelProgress(0, 1).tries);
			Assert.Equal(new Position(7, 0), save.GetLevelProgress(0, 1).recordsPerLane[0]);
			Assert.Equal(CharacterId.Chloe, save.GetUsedCharacter());
			Assert.True(save.HasOwnedCharacter(CharacterId.Chloe));
			Assert.True(save.HasMusic(MusicType.Ingame011));
			Assert.Equal(MusicType.Ingame011, Object.FindObjectOfType<SaveDatabase>().SaveData.SelectedMusic.music);
			Assert.Equal(0.5f, save.MasterVolume);
			Assert.Equal("zh-CHS", SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
			Assert.Equal(new[] { VoiceType.Jump001 }, save.ExistsVoiceMakers);
			Assert.Equal(QualityPreset.Low, QualityManager.Instance.GetQuality().preset);
			Assert.False(QualityManager.Instance.GetQuality().animateTiles);
		}

		[Fact]
		public void ABrokenSaveFileIsReadFromTheEncryptedBackup()
		{
			string folder = HostRun.Boot();
			SaveManager.Instance.AddCoinsOutsideOfStage(25);
			HostRun.Boot(folder);
			string file = Path.Combine(folder, SaveDatabase.saveFileName);
			string backup = File.ReadAllText(Path.Combine(folder, SaveDatabase.backupFileName));
			Assert.DoesNotContain("coins", backup);
			Assert.Contains("\"coins\":75", FixKeyEncryptor.Decrypt(backup));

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
			SaveManager.Instance.ResetAllProgress();
			HostRun.Boot(folder);
			Assert.Contains("text Coins: 50", HostRun.Run("show"));

			SaveManager.Instance.AddCoinsOutsideOfStage(25);
			SaveManager.Instance.ResetAllProgress();
			SaveManager.Instance.Save();
			HostRun.Boot(folder);
			Assert.Contains("text Coins: 50", HostRun.Run("show"));
		}
	}
}
