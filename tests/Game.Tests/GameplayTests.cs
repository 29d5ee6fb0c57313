using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class GameplayTests
	{
		// The game scene with a stage of a pack, as the level select starts it.
		static void EnterStage(int pack, int level)
		{
			Hashtable data = new Hashtable { { "stageData", new StageData(Database.Instance.levelPacks[pack].levelResources[level], pack, level) } };
			SceneLoader.LoadLevel((int)Scenes.Ingame, false, data, true);
			SceneLoader.ActivateLevel();
			Engine.Wait(2f);
		}

		// Every level the game names: the packs' stages, the tutorial sections and the daily sections.
		[Fact]
		public void EveryNamedLevelFileLoadsWithAStartAndAnEnd()
		{
			HostRun.Boot();
			EnterStage(0, 0);
			List<string> names = Database.Instance.levelPacks.SelectMany(pack => pack.levelResources).ToList();
			for (int i = ConfigDatabase.Instance.tutorialConfig.firstTutorial; i <= ConfigDatabase.Instance.tutorialConfig.lastTutorial; i++)
				names.Add("tutorial" + i);
			SectionDatabase sections = SectionDatabase.Instance;
			names.AddRange(sections.easySections.Concat(sections.mediumSections).Concat(sections.hardSections));

			Assert.Equal(24, names.Count);
			foreach (string name in names)
			{
				LevelData level = LevelData.CreateFromSave(name);
				level.Prepare();
				Assert.Equal(TileType.Start, level.GetTile(level.startPosition).type);
				Assert.NotEmpty(level.endPositions);
			}
		}
	}
}
