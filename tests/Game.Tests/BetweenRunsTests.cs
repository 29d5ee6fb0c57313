/*
 * Checks what follows a run's end: continuing from a checkpoint in the reverted level, restarting,
 * moving to the next stage or the menu, a pack's last stage, in-game music choice, the tutorial
 * sections and debug mode. Runs are scripted as lists of commands whose waits and taps are timed
 * to stage 1's beats, and results are read from the game's singletons between steps.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BetweenRunsTests
	{
		// Stage 1 from the level select, its stair (beat 3) and first spike (beat 9) jumped: the ball
		// takes the checkpoint and dies at the wall after it.
		static readonly string[] DieAfterCheckpoint = { "click LevelButton(Clone)", "wait 1", "click Play", "tap", "wait 1.95", "tap", "wait 3" };
		// From the checkpoint on: the second stair (beat 3) and the second spike (beat 9), then the end.
		static readonly string[] FinishFromCheckpoint = { "click Play", "tap", "wait 1.95", "tap", "wait 3" };

		/// <summary>
		/// The ball's current grid position, compared against positions such as the start at (1,
		/// 0).
		/// </summary>
		static Position Ball()
		{
			return GameController.Instance.ballController.ball.GetPosition();
		}

		// Where each tile of the level stands.
		static string Places()
		{
			// Tile positions joined into one string, so a single moved tile makes two snapshots
			// differ.
			return string.Join(" ", GameController.Instance.levelController.level.GetTiles().Select(tile => tile.transform.localPosition));
		}

		[Fact]
		public void CheckpointContinueCostsItsCoinsAndTheBallStartsOnItInTheRevertedLevel()
		{
			HostRun.Boot();
			// The first two commands only enter the stage, so the checkpoint tile and the
			// placement are taken before any play.
			HostRun.Run(DieAfterCheckpoint.Take(2).ToArray());
			Tile checkpoint = GameController.Instance.levelController.level.GetTile(14, 1);
			string placed = Places();
			// The button label shows the continue's cost of 5, and the run has moved tiles from
			// their start.
			Assert.Contains("Checkpoint [5]", HostRun.Run(DieAfterCheckpoint.Skip(2).Append("show").ToArray()));
			Assert.NotEqual(placed, Places());

			// Reducing by the total minus 3 leaves exactly 3 coins, 2 short of the cost of 5.
			SaveManager.Instance.ReduceCoins(SaveManager.Instance.GetTotalCollectedCoins() - 3);
			Assert.Contains("You need 2 more", HostRun.Run("click Checkpoint", "show"));
			HostRun.Run("click Close");

			SaveManager.Instance.AddCoinsOutsideOfStage(10);
			// With 3 + 10 = 13 coins the continue is bought and 13 - 5 = 8 remain.
			Assert.Contains("scene: Ingame", HostRun.Run("click Checkpoint", "wait 2", "show"));
			Assert.Equal(8, SaveManager.Instance.GetTotalCollectedCoins());
			Assert.Equal(new Position(14, 1), Ball());
			Level level = GameController.Instance.levelController.level;
			// The very same tile object comes back, so the level is reverted in place rather than
			// rebuilt.
			Assert.Same(checkpoint, level.GetTile(14, 1));
			Assert.True(level.gameObject.activeInHierarchy);
			Assert.Equal(placed, Places());
			// Pickups collected in the earlier run are restored as not picked up.
			Assert.DoesNotContain(level.GetTiles(), tile => tile.data.pickupData != null && tile.data.pickupData.isPickedUp);

			HostRun.Run(FinishFromCheckpoint);
			Assert.Equal(GameState.FinishedSuccess, GameController.Instance.state);
			// The level carried over, like a new one, stops hearing pickups once the game has ended.
			Assert.DoesNotContain(GameController.Instance.onPickup.GetInvocationList(), handler => handler.Target is LevelController);

			// Granted free checkpoints cost nothing.
			HostRun.Run("click Restart", "wait 2");
			// Plays to the death after the checkpoint again, from the restarted stage.
			HostRun.Run(DieAfterCheckpoint.Skip(2).ToArray());
			int coins = SaveManager.Instance.GetTotalCollectedCoins();
			SaveManager.Instance.SetFreeCheckpoints(true);
			HostRun.Run("click Checkpoint", "wait 2");
			Assert.Equal(new Position(14, 1), Ball());
			Assert.Equal(coins, SaveManager.Instance.GetTotalCollectedCoins());
		}

		[Fact]
		public void RestartNextLevelAndMenuFromTheResultsLandWhereTheyShould()
		{
			HostRun.Boot();
			HostRun.Run("click LevelButton(Clone)", "wait 1", "click Play", "wait 2");
			// The restart counts as the second try and puts the ball back on the start tile.
			Assert.Contains("triesText: 2nd try", HostRun.Run("click Restart", "wait 2", "show"));
			Assert.Equal(new Position(1, 0), Ball());

			// Four taps on the beat clear stage 1 from the start without dying.
			HostRun.Run("click Play", "tap", "wait 1.95", "tap", "wait 1.95", "tap", "wait 2", "tap", "wait 3");
			Assert.Equal(GameState.FinishedSuccess, GameController.Instance.state);
			Assert.True(Object.FindObjectOfType<ResultsGui>().ShareButtonIcon.activeInHierarchy);
			Assert.Contains("Facebook share: ", HostRun.Run("click Share"));
			Assert.Contains("GuiLayer: Slotmachine", HostRun.Run("click Slotmachine", "show"));
			// Menu inside the slot machine goes back to the results layer, not to the main menu.
			Assert.Contains("GuiLayer: Results", HostRun.Run("click Menu", "show"));
			Assert.Contains("stageNumberText: Stage 2", HostRun.Run("click Next", "wait 2", "show"));
			// Next loads stage 2, whose level resource is pack1_2.
			Assert.Equal("pack1_2", GameController.Instance.stageData.levelResource);

			// Menu from the in-game pause leaves the scene for the main menu.
			string menu = HostRun.Run("click Play", "wait 5", "click Menu", "wait 2", "show");
			Assert.Contains("scene: MainMenu", menu);
			Assert.Contains("GuiLayer: MainMenu", menu);
		}

		[Fact]
		public void NextAfterAPacksLastStageOpensThePackLockedPopupOrComingSoonAfterTheLastPack()
		{
			HostRun.Boot();
			// Stage 11 of pack 0 is that pack's last, so Next meets the still locked second pack.
			HostRun.EnterStage(0, 11);
			HostRun.Run("click Play", "wait 3");
			Assert.Contains("PopupLayer: PackLockedPopup", HostRun.Run("click Next", "show"));

			// Unlocking everything lets pack 2 be entered, after which no pack follows.
			SaveManager.Instance.UnlockAll();
			HostRun.EnterStage(2, 11);
			HostRun.Run("click Play", "wait 3");
			Assert.Contains("PopupLayer: ComingSoonPopup", HostRun.Run("click Next", "show"));
		}

		[Fact]
		public void MusicChosenInGameIsUsedForTheRun()
		{
			HostRun.Boot();
			// One step back from the selected music lands on Ingame031, shown as Bounce, which the
			// run then plays.
			string chosen = HostRun.Run("click LevelButton(Clone)", "wait 1", "click MusicSelect", "wait 1", "click PreviousMusic", "show", "click SelectMusic", "wait 1");
			Assert.Contains("MusicName: Bounce", chosen);
			Assert.Equal(MusicType.Ingame031, SaveManager.Instance.GetSelectedMusic());

			HostRun.Run("click Play");
			Assert.Equal(GameState.Playing, GameController.Instance.state);
			Assert.Contains(Object.FindObjectsOfType<AudioSource>(), source => source.isPlaying && source.clip.name == MusicType.Ingame031.ToString());
		}

		[Fact]
		public void TutorialSectionsPlayThroughToTheMenuWithTheTutorialCompleted()
		{
			HostRun.Boot();
			Assert.Contains("PopupLayer: TutorialPopup", HostRun.Run("click Play", "show"));
			// The tutorial popup stops game time, and Ok starts it again.
			Assert.Equal(0f, Time.timeScale);
			HostRun.Run("click Ok");
			Assert.Equal(1f, Time.timeScale);

			// Section 1 (100 bpm): a tap off the beat is a miss; five on the beat finish it.
			string missed = HostRun.Run("click Play", "wait 0.5", "tap", "show");
			Assert.Contains("text Text: Miss", missed);
			string perfect = HostRun.Run("wait 0.2", "tap", "show");
			Assert.Contains("text Text: Perfect", perfect);
			Assert.Contains("perfect jumps: 1/5", perfect);
			HostRun.Run("wait 0.533", "tap", "wait 0.533", "tap", "wait 0.533", "tap", "wait 0.533", "tap", "wait 2");
			Assert.Equal(GameState.FinishedSuccess, GameController.Instance.state);

			// Section 2 (140 bpm) and section 3 (177 bpm) end at their end tile.
			HostRun.Run("click Next", "wait 2", "click Ok", "click Play", "wait 0.25", "tap", "wait 1.65", "tap", "wait 3.35", "tap", "wait 2.5");
			// After the second section the tutorial data reports section 2 as the one finished.
			Assert.Equal(2, GameController.Instance.tutorialData.sectionNumber);
			Assert.Equal(GameState.FinishedSuccess, GameController.Instance.state);
			HostRun.Run("click Next", "wait 2", "click Ok", "click Play", "tap", "wait 0.95", "tap", "wait 0.95", "tap", "wait 2");
			Assert.Equal(3, GameController.Instance.tutorialData.sectionNumber);
			Assert.True(SaveManager.Instance.IsTutorialCompleted());

			Assert.Contains("scene: MainMenu", HostRun.Run("click Next", "wait 2", "show"));
		}

		[Fact]
		public void DebugButtonsInDebugModeAndTheTapIndicatorCircle()
		{
			HostRun.Boot();
			SaveManager.Instance.TapIndicator = true;
			// Without the debug assets the Invincible button is not on screen.
			Assert.DoesNotContain("Invincible", HostRun.Run("click LevelButton(Clone)", "wait 1", "show"));
			TapCircle circle = Object.FindObjectOfType<IngameGui>().tapCircle;
			HostRun.Run("click Play", "tap");
			// Only the colour channels are compared, leaving alpha out: a tap on the beat turns
			// the circle green, a tap 0.1 seconds later red and scaled to 1.5.
			Assert.Equal(Color.green, new Color(circle.sprite.color.r, circle.sprite.color.g, circle.sprite.color.b));
			HostRun.Run("wait 0.1", "tap");
			Assert.Equal(Color.red, new Color(circle.sprite.color.r, circle.sprite.color.g, circle.sprite.color.b));
			Assert.Equal(1.5f, circle.transform.localScale.x);

			// Points dataPath at a fresh copy of the assets made with the flag set, after which
			// the debug buttons appear.
			Application.dataPath = HostRun.CopyAssets(Path.Combine(HostRun.NewSaveFolder(), "Assets"), true);
			HostRun.EnterStage(0, 0);

			int coins = SaveManager.Instance.GetTotalCollectedCoins();
			string stage = HostRun.Run("click AddCoins", "click Invincible", "show");
			Assert.Contains("Invincible [Invincible on]", stage);
			Assert.Contains("text DebugStage: 1-1", stage);
			// AddCoins gives exactly 100 coins.
			Assert.Equal(coins + 100, SaveManager.Instance.GetTotalCollectedCoins());

			HostRun.Run("click Play", "wait 3");
			Assert.Equal(GameState.Playing, GameController.Instance.state);
			// Invincible, the ball is still playing after three seconds and has got past index 8.
			Assert.True(Ball().index > 8);
			HostRun.Run("click CompleteWithPoints", "wait 2");
			Assert.Equal(GameState.FinishedSuccess, GameController.Instance.state);
			// CompleteWithPoints ends the stage as a success with at least the hard points
			// threshold.
			Assert.True(GameController.Instance.PlayStats.NumberOfPointsCollected >= ConfigDatabase.Instance.pointsConfig.hardPoints);
		}
	}
}
