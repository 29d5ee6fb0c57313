// Drives the game through the host: a fresh start in a new save folder, and commands whose
// output the tests read.
using System.Collections;
using System.IO;
using Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	static class HostRun
	{
		public static string NewSaveFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			return dir;
		}

		// A copy of the game's data (Assets) in the folder given, for the editor and debug mode to
		// write and read there and never in the repository.
		public static string CopyAssets(string assets, bool debugMode)
		{
			foreach (string file in Directory.GetFiles(UnityEngine.Application.dataPath, "*", SearchOption.AllDirectories))
			{
				string copy = Path.Combine(assets, Path.GetRelativePath(UnityEngine.Application.dataPath, file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy);
			}
			if (debugMode)
				File.WriteAllText(Path.Combine(assets, "Resources", "debugMode.txt"), "1");
			return assets;
		}

		public static string Boot(string saveFolder = null, bool china = false)
		{
			saveFolder = saveFolder ?? NewSaveFolder();
			UnityEngine.Engine.logEnabled = false;
			Session.Boot(saveFolder, china);
			UnityEngine.Engine.logEnabled = false;
			return saveFolder;
		}

		// The game scene with a stage of a pack, as the level select starts it.
		public static void EnterStage(int pack, int level)
		{
			Hashtable data = new Hashtable { { "stageData", new StageData(Database.Instance.levelPacks[pack].levelResources[level], pack, level) } };
			SceneLoader.LoadLevel((int)Scenes.Ingame, false, data, true);
			SceneLoader.ActivateLevel();
			UnityEngine.Engine.Wait(2f);
		}

		// The commands' output, with what the game logs while they run.
		public static string Run(params string[] lines)
		{
			StringWriter output = new StringWriter();
			UnityEngine.Application.LogCallback log = (message, stack, type) => output.WriteLine(message);
			UnityEngine.Application.logMessageReceived += log;
			Commands commands = new Commands(output);
			foreach (string line in lines)
				commands.Execute(line);
			UnityEngine.Application.logMessageReceived -= log;
			return output.ToString();
		}
	}
}
