// Scenes "TC3Intro" (the intro steps) and "TC4Play" (the start screen). Each holds a GameManagerAutoloader, so opening it
// first (as the editor would) boots the game, which then returns to it.
using UnityEngine;
using B = ExampleHost.Build;
using com.lantavik.gamemgmt;
using com.lantavik.travelchef;

namespace ExampleHost
{
	public static class MenuScenes
	{
		public const int IntroSteps = 3;

		/// <summary>A root object of its own: the autoloader keeps itself across loads with DontDestroyOnLoad.</summary>
		public static GameManagerAutoloader Autoloader()
		{
			return B.Add<GameManagerAutoloader>(B.Obj("GameManagerAutoloader"), a => { a.autoloadScene = Scenes.Boot; a.debugMode = true; });
		}

		public static void MainCamera()
		{
			B.Obj("Main Camera", null, typeof(Camera), typeof(AudioListener)).tag = "MainCamera";
		}

		/// <summary>The intro's animator: "showNext" moves on to the next step and raises "ended" (TCIntro starts that step).</summary>
		public static RuntimeAnimatorController IntroController()
		{
			return new RuntimeAnimatorController("Intro")
				.State("Start", 1f, loop: true)
				.State("ShowNext", 0.5f).Event(0.5f, "AnimationEvent", "ended").OnEnd("Start")
				.Any("ShowNext").WhenTrigger("showNext");
		}

		/// <summary>One intro step: "start" plays it; at its end it raises "playNext" (TCIntroTools asks for the next step).</summary>
		public static RuntimeAnimatorController IntroStepController(int step)
		{
			return new RuntimeAnimatorController("IntroStep" + step)
				.State("Idle", 1f, loop: true).To("Play").WhenTrigger("start")
				.State("Play", 1.5f).Event(1.5f, "AnimationEvent", "playNext").OnEnd("Done")
				.State("Done", 1f, loop: true);
		}

		public static void BuildIntro()
		{
			MainCamera();
			var root = B.UI("Intro");
			B.Animator(root, IntroController());
			var steps = new Animator[IntroSteps];
			for (int i = 0; i < IntroSteps; i++)
			{
				var step = B.UI("IntroStep" + (i + 1), root.transform);
				B.Image("Picture", step.transform);
				steps[i] = B.Animator(step, IntroStepController(i + 1));
				step.AddComponent<TCIntroTools>();
			}
			B.Add<TCIntro>(root, intro => intro.introAnimators = steps);
			Autoloader();
		}

		public static void BuildPlay()
		{
			MainCamera();
			var root = B.UI("PlayScene");
			var play = root.AddComponent<TCPlayScene>();
			B.Image("Logo", root.transform);
			B.Button("PlayButton", root.transform, play, "OnPlayClick");
			play.buttonGooglePlay = B.Button("GooglePlayButton", root.transform, play, "OnGooglePlayClick").gameObject;
			play.buttonAppStore = B.Button("AppStoreButton", root.transform, play, "OnAppStoreClick").gameObject;
			B.Button("BackButton", root.transform, play, "BackToIntro");
			Autoloader();
		}
	}
}
