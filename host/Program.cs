// The example host: starts the game as a device would (or a scene as the editor would, --scene NAME), then runs the
// commands of --script FILE and those typed on stdin. With no commands at all it runs on by itself for a while.
using System;
using System.Collections.Generic;
using System.IO;

namespace ExampleHost
{
	public static class Program
	{
		static readonly string[] byItself = { "wait 15", "state" };

		public static int Main(string[] args)
		{
			string script = null, scene = null;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--script" && i + 1 < args.Length) script = args[++i];
				else if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
				else { Console.Error.WriteLine("usage: dotnet run --project host [--scene NAME] [--script FILE]  (commands on stdin; 'help')"); return 2; }
			}

			if (scene != null) Host.OpenInEditor(scene);
			else Host.Start();

			int ran = 0;
			if (script != null) ran += RunAll(File.ReadLines(script));
			if (Console.IsInputRedirected)
			{
				if (ran + RunAll(Lines()) == 0) RunAll(byItself);
			}
			else
			{
				if (script == null) RunAll(byItself);
				Console.Out.WriteLine("type commands ('help', Ctrl-D to end)");
				RunAll(Lines());
			}
			return 0;
		}

		static IEnumerable<string> Lines()
		{
			string line;
			while ((line = Console.In.ReadLine()) != null) yield return line;
		}

		static int RunAll(IEnumerable<string> lines)
		{
			int count = 0;
			foreach (string line in lines)
			{
				if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
				if (line.Trim() == "quit" || line.Trim() == "exit") break;
				count++;
				Console.Out.WriteLine("> " + line.Trim());
				try { Host.Do(line); }
				catch (ArgumentException e) { Console.Out.WriteLine("error: " + e.Message); }
			}
			return count;
		}
	}
}
