// The start: boots the game in the main menu, then reads commands from standard input, one per
// line, until "quit" or the end of the input.
using System;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string dataDir = null;
			bool china = false;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--data" && i + 1 < args.Length)
					dataDir = args[++i];
				else if (args[i] == "--china")
					china = true;
				else if (args[i] == "--assets" && i + 1 < args.Length)
					Session.assetsDir = System.IO.Path.GetFullPath(args[++i]);
				else if (args[i] == "--android")
					UnityEngine.Application.platform = UnityEngine.RuntimePlatform.Android;
			}

			Session.Boot(dataDir, china);
			Commands commands = new Commands(Console.Out);
			string line;
			while ((line = Console.ReadLine()) != null && commands.Execute(line))
			{
			}
			commands.Quit();
			return 0;
		}
	}
}
