/*
 * Plays stages through timed taps and waits and checks what follows: finish or death, the results
 * texts, coins, shields, checkpoints and lane colours. Each test boots a fresh save and enters a
 * stage through HostRun.EnterStage, which loads the game scene with that stage and waits two
 * seconds. The waits are fixed to each stage's beats, so changing level files, music or timing
 * moves the positions and percents checked here. The first test loads every named level file
 * directly and checks each has a start and an end.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class GameplayTests
	{
		// Every level the game names: the packs' stages, the tutorial sections and the daily sections.
		[Fact]
		public void EveryNamedLevelFileLoadsWithAStartAndAnEnd()
		{
			HostRun.Boot();
			HostRun.EnterStage(0, 0);
			List<string> names = Database.Instance.levelPacks.SelectMany(pack => pack.levelResources).ToList();
			for (int i = ConfigDatabase.Instance.tutorialConfig.firstTutorial; i <= ConfigDatabase.Instance.tutorialConfig.lastTutorial; i++)
				names.Add("tutorial" + i);
			SectionDatabase sections = SectionDatabase.Instance;
			names.AddRange(sections.easySections.Concat(sections.mediumSections).Concat(sections.hardSections));

			// The count ties the test to the level lists: adding or removing a level changes it.
			Assert.Equal(45, names.Count);
			foreach (string name in names)
			{
				LevelData level = LevelData.CreateFromSave(name);
				// Start and end positions are read only after Prepare.
				level.Prepare();
				Assert.Equal(TileType.Start, level.GetTile(level.startPosition).type);
				Assert.NotEmpty(level.endPositions);
			}
		}

		// Pack 1, stage 1 takes a tap on beats 3, 9, 15 and 21: two stairs and two spikes.
		static readonly string[] TapsOfStage1 = { "click Play", "tap", "wait 1.95", "tap", "wait 1.95", "tap", "wait 1.95", "tap", "wait 3" };

		[Fact]
		public void TapsOnTheBeatFinishTheStageWithStarsAndTheNextStageStaysUnlocked()
		{
			string folder = HostRun.Boot();
			HostRun.EnterStage(0, 0);
			Assert.Contains("text stageNumberText: Stage 1", HostRun.Run("show"));

			string results = HostRun.Run(TapsOfStage1.Append("show").ToArray());

			Assert.Equal(GameState.FinishedSuccess, GameController.Instance.state);
			Assert.Contains("GuiLayer: Results", results);
			Assert.Contains("text BigPercent: 100%", results);
			// 14 of 40 points give one star, so Star2 isn't shown.
			Assert.Contains("text PointsText: 14/40", results);
			Assert.Contains("text Star1: *", results);
			Assert.DoesNotContain("text Star2", results);
			Assert.Contains("text Best: 100%", results);
			Assert.Equal(2, GameController.Instance.PlayStats.NumberOfCoinsCollected);

			// After a reboot stage 1 shows 100% and its star, stage 2 is open and stage 3 isn't
			// listed; coins read 52, the 50 of a new save plus the 2 picked up.
			HostRun.Boot(folder);
			string menu = HostRun.Run("show");
			Assert.Contains("LevelButton(Clone) [1 100% *], LevelButton(Clone) [2 0%]", menu);
			Assert.DoesNotContain("[3 0%]", menu);
			Assert.Equal(52, SaveManager.Instance.GetTotalCollectedCoins());
		}

		[Fact]
		public void WithoutTapsTheBallDiesAtTheFirstStairAndTheResultsShowThePercent()
		{
			HostRun.Boot();
			HostRun.EnterStage(0, 0);

			// Without taps the ball stops at (4, 0), and the results show 14% and no checkpoint
			// offer.
			string results = HostRun.Run("click Play", "wait 3", "show");

			Assert.Equal(GameState.FinishedFailed, GameController.Instance.state);
			Assert.Equal(new Position(4, 0), GameController.Instance.ballController.ball.GetPosition());
			Assert.Contains("text BigPercent: 14%", results);
			Assert.Contains("text Best: 14%", results);
			Assert.DoesNotContain("Checkpoint [", results);
		}

		[Fact]
		public void AShieldBoughtWithCoinsAbsorbsOneDeath()
		{
			HostRun.Boot();
			HostRun.EnterStage(0, 0);

			// Shield1 costs 10 of the 50 starting coins, leaving 40 and one shield.
			string bought = HostRun.Run("toggle Shield1", "click Play", "show");
			Assert.Contains("text Coins: 40", bought);
			Assert.Contains("text Shields: 1", bought);

			// A second later the shield is spent: the ball plays on at height 1 and a ShieldBreak
			// effect exists.
			string saved = HostRun.Run("wait 1", "show");
			Assert.Contains("text Shields: 0", saved);
			Assert.Equal(GameState.Playing, GameController.Instance.state);
			Assert.Equal(1, GameController.Instance.ballController.ball.GetPosition().height);
			Assert.NotNull(Object.FindObjectOfType<ShieldBreak>());

			// The run then fails further along, at 36%.
			string results = HostRun.Run("wait 3", "show");
			Assert.Equal(GameState.FinishedFailed, GameController.Instance.state);
			Assert.Contains("text BigPercent: 36%", results);
		}

		[Fact]
		public void ASecondShieldPackTurnsTheFirstOffAndOnlyItsCoinsAreTaken()
		{
			HostRun.Boot();
			HostRun.EnterStage(0, 0);

			// Toggling Shield2 switches Shield1 off, so only 25 are taken: 50 - 25 leaves 25, with
			// 2 shields.
			string chosen = HostRun.Run("toggle Shield1", "toggle Shield2", "show");
			Assert.Contains("Shield1 off [10], Shield2 on [25], Shield3 off [40]", chosen);
			Assert.Contains("text Coins: 25", chosen);
			Assert.Contains("text Shields: 2", chosen);

			HostRun.Run("click Play");
			Assert.Equal(25, SaveManager.Instance.GetTotalCollectedCoins());
		}

		[Fact]
		public void ACheckpointPassedIsOfferedOnTheResults()
		{
			HostRun.Boot();
			HostRun.EnterStage(0, 0);

			// Two taps carry the ball past the checkpoint at (14, 1); the run then dies and the
			// results offer it for 5.
			string results = HostRun.Run("click Play", "tap", "wait 1.95", "tap", "wait 5", "show");

			Assert.Equal(GameState.FinishedFailed, GameController.Instance.state);
			Assert.Equal(new Position(14, 1), GameController.Instance.PlayStats.lastCheckpointPosition);
			Assert.Contains("Checkpoint [5]", results);
		}

		[Fact]
		public void TheDailyBackdropHiddenInAStageNoLongerHearsTheGame()
		{
			HostRun.Boot();
			HostRun.EnterStage(0, 0);

			// The daily backdrop under the game's parent stays inactive, and its SetActiveIfDaily
			// isn't left subscribed to onInitialized.
			Assert.False(GameController.Instance.transform.parent.GetComponentsInChildren<SetActiveIfDaily>(true).Single().gameObject.activeSelf);
			Assert.DoesNotContain(GameController.Instance.onInitialized.GetInvocationList(), handler => handler.Target is SetActiveIfDaily);
		}

		// Stage 2's spring throws the ball from the easy lane into the medium one.
		[Fact]
		public void ASpringIntoTheMediumLaneChangesTheArrowAndTheColours()
		{
			HostRun.Boot();
			HostRun.EnterStage(0, 1);

			string screen = HostRun.Run("click Play", "wait 1.5", "show");

			// After 1.5 s the ball is at height 8, the text reads Medium and the tile at (7, 8)
			// has the medium tile colour.
			Assert.Equal(8, GameController.Instance.ballController.ball.GetPosition().height);
			Assert.Contains("text difficultyText: Medium", screen);
			Tile landed = GameController.Instance.levelController.level.GetTile(7, 8);
			Assert.Equal(Database.Instance.GetColor(ColorType.TileMedium), landed.colorableSprites[0].color);
		}
	}
}
