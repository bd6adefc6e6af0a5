// The build settings of the example: the build list (the boot scene first, then the scenes the game opens by name) and the script execution order.
using UnityEngine;

namespace ExampleHost
{
	public static class Scenes
	{
		public const string Boot = "TC1Boot", Modals = "TC2ModalsScene", Intro = "TC3Intro", Play = "TC4Play", World = "TC5World", Sandbox = "Sandbox";

		public static void Register()
		{
			Engine.RegisterScene(Boot, BootScene.Build);
			Engine.RegisterScene(Intro, MenuScenes.BuildIntro);
			Engine.RegisterScene(Play, MenuScenes.BuildPlay);
			Engine.RegisterScene(World, WorldScene.Build);
			Engine.RegisterScene(Modals, ModalsScene.Build);
			foreach (var level in Config.LevelScenes())
			{
				var (world, number) = level;
				Engine.RegisterScene(LevelScene.SceneName(world, number), () => LevelScene.Build(world, number));
			}
			Engine.RegisterScene(Sandbox, SandboxScene.Build);
			// Script execution order: AudioManager makes its sources before GameManager's Start plays the intro theme.
			Engine.SetExecutionOrder(typeof(com.lantavik.gamemgmt.AudioManager), -1);
		}
	}
}
