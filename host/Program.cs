// The example host: starts the game as a device would and runs its frame loop.
using UnityEngine;

namespace ExampleHost
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Scenes.Register();
			Engine.LoadFirstScene();
			Engine.Run(1f);
			return 0;
		}
	}
}
