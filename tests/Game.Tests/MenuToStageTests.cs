/*
 * Follows the main menu's Play button to the right screen: the first tutorial on a new save,
 * otherwise the level select with its packs, locks, stars and popups. Progress is set by hand
 * through SaveManager before the commands run, and some tests boot the same folder again to see
 * what the menu shows after a restart. Stage buttons in the "show" output read as number and
 * percent, then a star and "max" once earned.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MenuToStageTests
	{
		[Fact]
		public void PlayWithANewSaveOpensTheFirstTutorialSection()
		{
			HostRun.Boot();

			string screen = HostRun.Run("click Play", "show");

			Assert.Contains("scene: Ingame", screen);
			Assert.Contains("PopupLayer: TutorialPopup", screen);
			Assert.Equal("tutorial1", GameController.Instance.tutorialData.levelResource);
			// The first tutorial section is 26 tiles long in the first dimension of its tile
			// array.
			Assert.Equal(26, GameController.Instance.levelController.level.data.tiles.GetLength(0));
		}

		[Fact]
		public void AfterTheTutorialPlayOpensTheLevelSelectWithPack1OpenAndPack2Locked()
		{
			HostRun.Boot();
			SaveManager.Instance.RegisterTutorialCompleted();

			string pack1 = HostRun.Run("click Play", "show");
			Assert.Contains("GuiLayer: LevelSelect", pack1);
			Assert.Contains("text PackName: Warm Up", pack1);
			Assert.Contains("buttons: PreviousPack, NextPack, Back, LevelButton(Clone) [1 0%]\n", pack1);
			// Only stage 1's button has its lock hidden.
			foreach (LevelButton button in Object.FindObjectsOfType<LevelButton>())
				Assert.Equal(button.levelNumberText.text != "1", button.lockObject.activeSelf);

			string pack2 = HostRun.Run("click NextPack", "show");
			Assert.Contains("text PackName: On the Beat", pack2);
			// Pack 2 shows its lock button and no stage buttons.
			Assert.Contains("buttons: PreviousPack, NextPack, PackLock, Back\n", pack2);

			string stage = HostRun.Run("click PreviousPack", "click 1", "show");
			Assert.Contains("scene: Ingame", stage);
			Assert.Contains("text stageNumberText: Stage 1", stage);
			Assert.Equal("pack1_1", GameController.Instance.stageData.levelResource);
		}

		[Fact]
		public void AStageButtonShowsItsStarAndItsMax()
		{
			HostRun.Boot();
			SaveManager.Instance.RegisterTutorialCompleted();
			SaveData.LevelProgressSave progress = SaveManager.Instance.GetLevelProgress(0, 0);
			progress.percent = 1f;
			// Full percent and all the points give the button both its star and max.
			progress.pointsCollected = ConfigDatabase.Instance.pointsConfig.TotalPoints;

			Assert.Contains("LevelButton(Clone) [1 100% * max], LevelButton(Clone) [2 0%]\n", HostRun.Run("click Play", "show"));
		}

		[Fact]
		public void TheLockedPacksPopupNamesTheMissingStarsAndBuyingItEarlyFails()
		{
			HostRun.Boot();
			SaveManager.Instance.RegisterTutorialCompleted();
			SaveManager.Instance.GetLevelProgress(0, 0).percent = 1f;

			// One star of 12 leaves 11 to collect; UnlockEarly then fails and the pack stays
			// locked.
			string popup = HostRun.Run("click Play", "click NextPack", "click PackLock", "show");
			Assert.Contains("PopupLayer: PackLockedPopup", popup);
			Assert.Contains("text Message: Collect 11 more stars to unlock this pack.", popup);
			Assert.Contains("text Stars: 1/12", popup);

			string failed = HostRun.Run("click UnlockEarly", "show");
			Assert.Contains("text Message: Purchase failed.", failed);
			Assert.False(SaveManager.Instance.IsLevelPackUnlocked(1));
		}

		// Stages 1 to 11 done, a star each: the lock asks for one more; the last stage's points bring it.
		[Fact]
		public void FinishingPack1WithEnoughStarsUnlocksPack2WithItsPopup()
		{
			string folder = HostRun.Boot();
			// Eleven stages at 100% with easy points make 11 of 12 stars, so the lock asks for 1
			// more.
			for (int i = 0; i < 11; i++)
			{
				SaveData.LevelProgressSave progress = SaveManager.Instance.GetLevelProgress(0, i);
				progress.percent = progress.bestPercent = 1f;
				progress.pointsCollected = ConfigDatabase.Instance.pointsConfig.easyPoints;
			}
			SaveManager.Instance.RegisterTutorialCompleted();
			string locked = HostRun.Run("click Play", "click NextPack", "click PackLock", "show", "click Close", "click PreviousPack", "show");
			Assert.Contains("text Message: Collect 1 more stars to unlock this pack.", locked);
			Assert.Contains("LevelButton(Clone) [12 0%]", locked);

			// These taps finish stage 12, which brings 12/12 and the unlock popup for pack 2.
			string results = HostRun.Run("click 12", "click Play", "wait 0.66", "tap", "wait 2.63", "tap", "wait 1.3", "tap", "wait 1.63", "tap", "wait 4", "show");
			Assert.Contains("PopupLayer: PackUnlockedPopup", results);
			Assert.Contains("text PackName: On the Beat", results);
			Assert.Contains("text Stars: 12/12", results);
			Assert.True(SaveManager.Instance.IsLevelPackUnlocked(1));

			Assert.Contains("text PackName: Warm Up", HostRun.Run("click Close", "click Menu", "show"));
			// After a reboot the menu opens on pack 2 with stage 13, so stage numbers run on
			// across packs.
			HostRun.Boot(folder);
			string menu = HostRun.Run("show");
			Assert.Contains("text PackName: On the Beat", menu);
			Assert.Contains("LevelButton(Clone) [13 0%]", menu);
		}
	}
}
