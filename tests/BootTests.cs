// Jobs 1-4 (boot, scene loading, intro, play screen) through the host's scenes, and the rules they rest on:
// semaphore groups, the loader's unload/load order, NameOfSceneByBuildIndex.
using System;
using System.Collections.Generic;
using System.Linq;
using com.lantavik.gamemgmt;
using com.lantavik.tools;
using com.lantavik.travelchef;
using ExampleHost;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// All tests share one process-wide engine, so each begins with Host.Start or Engine.Reset.
/// </summary>
public class BootTests
{
	static string Active() { return SceneManager.GetActiveScene().name; }

	static string[] Loaded()
	{
		// Names come in scene-list order, so comparing with { Boot, X } also checks that Boot
		// stays first.
		return Enumerable.Range(0, SceneManager.sceneCount).Select(SceneManager.GetSceneAt).Where(s => s.isLoaded).Select(s => s.name).ToArray();
	}

	/// <summary>Steps frames until the condition holds (false if it never does within the time).</summary>
	static bool Until(Func<bool> condition, float seconds)
	{
		// Unscaled time, so the limit still runs out while a scene holds Time.timeScale at 0.
		float end = Time.unscaledTime + seconds;
		while (!condition() && Time.unscaledTime < end) Engine.Step();
		// Checked once more, so a condition met on the last step still counts.
		return condition();
	}

	[Fact]
	public void Boot_StartsModulesInOrder_WaitsBootMinDelay_OpensNextScene_AutoloaderReturns()
	{
		string prefs = TempPrefs.New();
		Host.Start(prefs);
		var gm = TravelChefGameManager.instance;
		var order = new[] { typeof(LoaderManager), typeof(GamePlayerPrefs), typeof(AchievementsManager), typeof(NotificationsManager), typeof(SemaphoreManager),
			typeof(AudioManager), typeof(AdsManager), typeof(VibrationManager), typeof(FirebaseManager), typeof(TravelChefGameConfig) };
		// Each module's place in the expected order, or -1 if it is not listed. Ranks that are
		// already sorted mean the listed modules were started in this order.
		var ranks = gm.modules.Select(m => Array.FindIndex(order, t => t.IsInstanceOfType(m))).ToList();
		Assert.Equal(ranks.OrderBy(r => r), ranks);
		// Rank 0 must be present: LoaderManager is among the modules.
		Assert.Contains(0, ranks);

		Assert.True(Until(() => Host.Log.Any(l => l.Contains("BootComplete() <")), 2));
		// Boot can't finish sooner than bootMinDelay seconds.
		Assert.True(Time.unscaledTime >= gm.bootMinDelay);
		Assert.Contains("Success: true", Host.Log.First(l => l.Contains("BootComplete() <")));
		Assert.True(Until(() => Active() == Scenes.Intro, 2));
		Assert.Equal(new[] { Scenes.Boot, Scenes.Intro }, Loaded());
		Assert.Equal(1, PlayerPrefs.GetInt("totalAppOpens"));

		// Opened first in the editor, a scene loads the boot scene, and boot returns to it.
		Host.OpenInEditor(Scenes.Play, prefs);
		Assert.True(Until(() => Active() == Scenes.Play && Loaded().Contains(Scenes.Boot), 3));
		Assert.Contains(Host.Log, l => l.Contains("Load preview scene > 'TC4Play'"));
		// The same prefs file is reused, so the open count goes from 1 to 2.
		Assert.Equal(2, PlayerPrefs.GetInt("totalAppOpens"));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void Boot_WaitsForPendingSemaphore_AndCompletesEvenOnError()
	{
		Host.Start(TempPrefs.New());
		Engine.Step();
		// An extra pending semaphore holds boot back. Two seconds pass with no BootComplete; then
		// its error still completes boot, with Success false.
		var pending = TravelChefGameManager.instance.bootSemaphoreGroup.AddSemaphore();
		Host.Do("wait 2");
		Assert.DoesNotContain(Host.Log, l => l.Contains("BootComplete() <"));
		pending.SetError("no network");
		Host.Do("wait 1");
		Assert.Contains(Host.Log, l => l.Contains("BootComplete() <") && l.Contains("Success: false"));
		Assert.Equal(Scenes.Intro, Active());
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void SemaphoreGroup_CompletesWhenAllDone_FailsOnAnyError_RespectsCheckDelay()
	{
		Engine.Reset();
		var manager = new GameObject("sm").AddComponent<SemaphoreManager>();
		var group = manager.AddSemaphoreGroup();
		int completions = 0;
		group.onComplete += g => completions++;
		Semaphore a = group.AddSemaphore(), b = group.AddSemaphore();
		a.SetSuccess();
		manager.GMUpdateLowFrequency();
		// b is still pending, so the group is not complete even though a succeeded.
		Assert.False(group.IsCompleted());

		b.id = "b";
		b.SetError("boom");
		group.EnableCheck(1f);
		manager.GMUpdateLowFrequency();
		// Both semaphores are done, but EnableCheck(1f) holds the check back for a second.
		Assert.False(group.IsCompleted());
		Engine.Run(1.1f);
		manager.GMUpdateLowFrequency();
		manager.GMUpdateLowFrequency();
		Assert.True(group.IsCompleted());
		Assert.False(group.IsSuccess());
		// Two updates after the delay still give one completion: onComplete fires only once.
		Assert.Equal(1, completions);
		// The message carries the id set on b.
		Assert.Equal("Error in semaphore 'b': boom", group.GetErrors().Single().Message);

		var ok = manager.AddSemaphoreGroup();
		ok.AddSemaphore().SetSuccess();
		ok.DisableCheck();
		manager.GMUpdateLowFrequency();
		// A disabled check keeps even a finished group from completing until EnableCheck.
		Assert.False(ok.IsCompleted());
		SemaphoreGroup next = null;
		// A group added inside onComplete completes on the following update.
		ok.onComplete += g => next = manager.AddSemaphoreGroup();
		ok.EnableCheck();
		manager.GMUpdateLowFrequency();
		Assert.True(ok.IsSuccess());
		manager.GMUpdateLowFrequency();
		Assert.True(next.IsSuccess());
	}

	[Fact]
	public void SceneLoading_EveryOpenKind_UnloadsPreviousBeforeLoading_NeverTheBootScene()
	{
		Host.Start(TempPrefs.New(("introViewed", 1)));
		Assert.True(Until(() => Active() == Scenes.Play, 3));
		var events = new List<string>();
		var gm = TravelChefGameManager.instance;
		gm.onGMSceneLoaded += s => events.Add("load " + s.name + (Loaded().Count(n => n == Scenes.World || n == Scenes.Play) == 1 ? "" : " (both loaded)"));
		gm.onGMSceneUnloaded += s => events.Add("unload " + s.name);
		var loader = gm.loaderManager;
		var tools = loader.GetComponent<LoaderTools>();

		string output = Host.Do("call GameManager/Loader LoaderManager.OpenScene TC5World") + Host.Do("wait 1.5");
		Assert.Contains("[loader] TC5World 56%", output);
		Assert.Equal(new[] { "unload TC4Play", "load TC5World" }, events);
		var steps = new (Action open, string to)[]
		{
			(() => loader.Back(), Scenes.Play),
			(() => tools.OpenSceneNoPercent(Scenes.World), Scenes.World),
			(() => tools.OpenSceneNoAnimation(Scenes.Play), Scenes.Play),
			(() => tools.OpenSceneSync(Scenes.World), Scenes.World),
			(() => tools.ReloadScene(), Scenes.World),
			(() => loader.ReloadSceneAsync(), Scenes.World),
		};
		// Every kind of open must leave only the boot scene and its target loaded after 1.5 s.
		foreach (var (open, to) in steps)
		{
			open();
			Host.Do("wait 1.5");
			Assert.Equal(to, Active());
			Assert.Equal(new[] { Scenes.Boot, to }, Loaded());
		}
		Assert.DoesNotContain(events, e => e.Contains("both loaded") || e.Contains(Scenes.Boot));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void SceneLoading_SyncOpenKeepsTheBootScene_OpensDuringATransitionAreRefused()
	{
		Host.Start(TempPrefs.New());
		Engine.Step();
		// A sync open made from the boot scene adds World and leaves Boot loaded.
		LoaderManager.lastInstance.OpenSceneSync(Scenes.World);   // the current scene is still the boot scene
		Host.Do("wait 0.5");
		Assert.Equal(new[] { Scenes.Boot, Scenes.World }, Loaded());

		Host.Start(TempPrefs.New(("introViewed", 1)));
		var loader = LoaderManager.lastInstance;
		Assert.True(Until(() => Active() == Scenes.Play, 3));

		loader.OpenScene(Scenes.World);
		Assert.True(Until(() => Host.Log.Any(l => l.Contains("Unloading scene 'TC4Play'")), 2));
		// ReloadScene and Back are called during OpenScene's transition and must be refused. World
		// ends active, and timeScale is back at 1.
		loader.ReloadScene();
		Assert.True(Until(() => Host.Log.Any(l => l.Contains("Load next scene 'TC5World'")), 2));
		loader.Back();
		Host.Do("wait 2");
		Assert.Equal(Scenes.World, Active());
		Assert.Equal(new[] { Scenes.Boot, Scenes.World }, Loaded());
		Assert.Equal((Scenes.World, 1f), (loader.currentSceneName, Time.timeScale));
		Assert.Empty(Engine.exceptions);
	}

	[Theory]
	[InlineData(1, "TC3Intro")]
	[InlineData(999, "")]
	public void NameOfSceneByBuildIndex_StripsFolderAndExtension_EmptyOutsideTheBuild(int index, string name)
	{
		Host.Start(TempPrefs.New());
		Assert.Equal(name, LoaderManager.lastInstance.NameOfSceneByBuildIndex(index));
	}

	[Fact]
	public void Intro_PlaysEveryStepInOrder_StoresIntroViewed_OpensPlay_SkippedOnNextStart()
	{
		string prefs = TempPrefs.New();
		Host.Start(prefs);
		var played = new List<string>();
		Assert.True(Until(() =>
		{
			// Records each intro step the first time its animator is in Play, which yields the
			// order they played in.
			foreach (var a in UnityEngine.Object.FindObjectsOfType<Animator>())
				if (a.name.StartsWith("IntroStep") && a.GetCurrentStateName() == "Play" && !played.Contains(a.name)) played.Add(a.name);
			return Active() == Scenes.Play;
		}, 12));
		Assert.Equal(new[] { "IntroStep1", "IntroStep2", "IntroStep3" }, played);
		Assert.Equal(1, PlayerPrefs.GetInt("introViewed"));

		// introViewed is now 1 in the same prefs, so the intro is skipped and Play opens within
		// 2.5 s.
		Host.Start(prefs);
		Assert.True(Until(() => Active() == Scenes.Play, 2.5f));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void PlayScreen_StoreButtonsOpenConfigUrls_PlayOpensWorld_BackToIntroClearsIntroViewed()
	{
		string prefs = TempPrefs.New(("introViewed", 1));
		Host.Start(prefs);
		Assert.True(Until(() => Active() == Scenes.Play, 3));
		var config = TravelChefGameManager.instance.config;
		// The Google Play button is hidden, so its handler is called directly instead of clicked.
		Assert.False(Commands.Find("GooglePlayButton").activeSelf);
		Host.Do("call PlayScene TCPlayScene.OnGooglePlayClick");
		Assert.Equal(config.urlGooglePlay, Application.lastOpenedUrl);
		Host.Do("call PlayScene TCPlayScene.OnAppStoreClick");
		Assert.Equal(config.urlAppStore, Application.lastOpenedUrl);

		Host.Do("click PlayButton");
		Assert.Contains("[loader] TC5World 100%", Host.Do("wait 1.5"));
		Assert.Equal(Scenes.World, Active());

		Host.Start(prefs);
		Assert.True(Until(() => Active() == Scenes.Play, 3));
		Host.Do("click BackButton");
		// introViewed is cleared at once, before the intro scene has opened.
		Assert.Equal(0, PlayerPrefs.GetInt("introViewed"));
		Assert.True(Until(() => Active() == Scenes.Intro, 2));
		Assert.Empty(Engine.exceptions);
	}
}
