/*
 * Drives the level editor through commands on a copy of the assets, since saving writes level
 * files under Application.dataPath. BootWithAssetsCopy boots, copies the assets into the save
 * folder's Assets only the first time and points dataPath there, so booting the same folder again
 * sees files saved earlier. Tiles renders a level as positions, tile types and pickups sorted by
 * index then height, which lets editor and game levels be compared as text. The tests cover the
 * editor menu, saving with a backup, loading, checkpoint costs, test play and the generic cloner.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EditorTests
	{
		// The editor writes level files under Application.dataPath: the tests give it a copy of Assets.
		static string BootWithAssetsCopy(string saveFolder = null)
		{
			saveFolder = HostRun.Boot(saveFolder);
			string assets = Path.Combine(saveFolder, "Assets");
			// Copying only when the folder is missing keeps a second boot of the same save from
			// copying over edited files, which File.Copy without overwrite would refuse anyway.
			if (!Directory.Exists(assets))
				HostRun.CopyAssets(assets, false);
			Application.dataPath = assets;
			return saveFolder;
		}

		static string Tiles(Level level)
		{
			// A start at (0, 0) and a coin on a basic tile at (1, 0), for example, give "(0,
			// 0)Start (1, 0)Basic+Coin".
			return string.Join(" ", level.GetTiles().OrderBy(tile => tile.data.position.index).ThenBy(tile => tile.data.position.height)
				.Select(tile => tile.data.position + tile.data.type.ToString() + (tile.data.pickupData != null ? "+" + tile.data.pickupData.type : "")));
		}

		// Level data with a dictionary and a non-generic list, as the tiles' cloner may be given.
		public class Costs
		{
			public System.Collections.Generic.Dictionary<string, int> perTile = new System.Collections.Generic.Dictionary<string, int> { { "a", 1 } };
			public System.Collections.ArrayList values = new System.Collections.ArrayList { 7 };
		}

		[Fact]
		public void TheClonerCopiesDictionaryAndNonGenericListFields()
		{
			// The copy's dictionary and ArrayList must hold the source's entries.
			Costs copy = ClassCloneCreator.Clone(new Costs());
			Assert.Equal(1, copy.perTile["a"]);
			Assert.Equal(7, copy.values[0]);
		}

		[Fact]
		public void EditorMenuRemembersTheSaveNameTestsThatLevelAndGoesBack()
		{
			string folder = BootWithAssetsCopy();
			Assert.Contains("scene: Ingame", HostRun.Run("click Editor", "type SaveName giu1_001", "click TestLevel", "show"));
			Assert.Equal("giu1_001", GameController.Instance.stageData.levelResource);
			Assert.Equal(TileType.Start, Object.FindObjectOfType<LevelController>().level.GetTile(1, 0).data.type);

			// A second boot on the same folder shows the save name typed before.
			BootWithAssetsCopy(folder);
			string menu = HostRun.Run("click Editor", "show");
			Assert.Contains("SaveName \"giu1_001\"", menu);
			Assert.Contains("scene: MainMenu", HostRun.Run("click Back", "show"));
		}

		[Fact]
		public void TerrainEditorSavesWithBackupAndLoadsTilesCoinAndCheckpointCost()
		{
			BootWithAssetsCopy();
			HostRun.Run("click Editor", "type SaveName MyLevel", "click NewTerrain",
				"press right", "click Create", "press pickup", "press pickup",
				"click NextTile", "press left", "click Create",
				"click NextTile", "press right", "press right", "press right", "click Create",
				"click PreviousTile", "click PreviousTile", "click PreviousTile", "click PreviousTile", "click PreviousTile", "press left", "click Create",
				"click EditCheckpoint", "click CameraRight", "type CheckpointValue 1", "click CameraRight", "click Save", "click Save");
			// Two Save clicks leave a single MyLevel_ backup whose text equals the saved file.
			Assert.Equal(ConfigDatabase.Instance.levelConfig.tileWidth, Camera.main.transform.position.x);
			string levels = Path.Combine(Application.dataPath, "Resources", "LevelSaveFiles");
			string[] backups = Directory.GetFiles(Path.Combine(levels, "Backups"), "MyLevel_*.txt");
			Assert.Single(backups);
			Assert.Equal(File.ReadAllText(Path.Combine(levels, "MyLevel.txt")), File.ReadAllText(backups[0]));

			// Clear then Load brings back the four tiles and the checkpoint cost of 1 at (2, 0).
			Assert.Contains("Easy pickup: 0", HostRun.Run("click Clear", "click Load", "show"));
			TerrainEditorController editor = TerrainEditorController.Instance;
			Assert.Equal("(0, 0)Start (1, 0)Basic+Coin (2, 0)Checkpoint (3, 0)End", Tiles(editor.level));
			Assert.Equal(1, editor.checkpointValues[new Position(2, 0)]);
		}

		[Fact]
		public void AnOutOfRangeCheckpointCostIsNotKeptAndLoadingALevelNotSavedKeepsTheTiles()
		{
			BootWithAssetsCopy();
			HostRun.Run("click Editor", "type SaveName Unsaved", "click NewTerrain", "click PreviousTile", "click PreviousTile", "click PreviousTile",
				"press right", "click Create", "click EditCheckpoint", "type CheckpointValue 9");
			TerrainEditorController editor = TerrainEditorController.Instance;
			// Typed as 9, the cost at (1, 0) is stored as -1.
			Assert.Equal(-1, editor.checkpointValues[new Position(1, 0)]);

			// Loading the name Unsaved, which was never saved, leaves the checkpoint tile in the
			// editor.
			HostRun.Run("click Load");
			Assert.Equal("(1, 0)Checkpoint", Tiles(editor.level));
		}

		[Fact]
		public void TestPlayPlaysTheLevelJustSavedAndBackReturnsToTheEditor()
		{
			BootWithAssetsCopy();
			HostRun.Run("click Editor", "type SaveName giu1_001", "click LoadTerrain", "press delete", "press right", "press right", "press pickup");
			string edited = Tiles(TerrainEditorController.Instance.level);

			// TestHere plays the edited tiles, with the ball at (2, 0), where the two right
			// presses left the cursor.
			Assert.Contains("scene: Ingame", HostRun.Run("click TestHere", "show"));
			Assert.Equal(edited, Tiles(Object.FindObjectOfType<LevelController>().level));
			Assert.Equal(new Position(2, 0), GameController.Instance.ballController.ball.GetPosition());

			// Back from that game returns to the editor with the same tiles.
			Assert.Contains("scene: TerrainEditor", HostRun.Run("back", "show"));
			Assert.Equal(edited, Tiles(TerrainEditorController.Instance.level));
		}
	}
}
