// Boot scene "TC1Boot": the game manager object with its modules (loader with its animator, camera and percent UI,
// player prefs, semaphores, config), the services and achievements modules and the modals the manager references.
using System;
using B = ExampleHost.Build;
using UnityEngine;
using com.lantavik.gamemgmt;
using com.lantavik.tools;
using com.lantavik.travelchef;

namespace ExampleHost
{
	public static class BootScene
	{
		/// <summary>GameManager.checkConnectionUrl: env CHECK_CONNECTION_URL, else a local port nothing listens on (no outside calls).</summary>
		public static string CheckConnectionUrl()
		{
			string url = Environment.GetEnvironmentVariable("CHECK_CONNECTION_URL");
			return string.IsNullOrEmpty(url) ? "http://127.0.0.1:9/crossdomain.xml" : url;
		}

		/// <summary>The loader's cover: hidden → "showing" (raises displayComplete) → display → "hiding" (raises hideComplete) → hide.
		/// Play("display") / Play("hide") (instant show/hide) land in the settled states, which raise nothing.</summary>
		public static RuntimeAnimatorController LoaderController()
		{
			return new RuntimeAnimatorController("Loader")
				.State("hide", 1f, loop: true).To("showing").When("isDisplayed", true)
				.State("showing", 0.5f).Event(0.5f, "AnimationEvent", "displayComplete").OnEnd("display")
				.State("display", 1f, loop: true).To("hiding").When("isDisplayed", false)
				.State("hiding", 0.5f).Event(0.5f, "AnimationEvent", "hideComplete").OnEnd("hide")
				.Param("isTransitioning", false).Param("showLoader", false).Param("transitionPercent", 0);
		}

		public static void Build()
		{
			var root = B.Obj("GameManager");
			var gm = B.Add<TravelChefGameManager>(root, g => { g.debugMode = true; g.checkConnectionUrl = CheckConnectionUrl(); });

			// Loader: its animator and LoaderTools relay on the same object, a camera with a listener for the frames with no main camera, the cover.
			var loaderObject = B.Obj("Loader", root.transform, typeof(LoaderTools));
			B.Animator(loaderObject, LoaderController(), unscaled: true);
			var loaderCamera = B.Obj("LoaderCamera", loaderObject.transform, typeof(Camera), typeof(AudioListener)).GetComponent<Camera>();
			var content = B.UI("Content", loaderObject.transform);
			gm.loaderTipObject = B.Text("Tip", content.transform, "Tip: draw lines to guide the food").gameObject;
			gm.loaderManager = B.Add<LoaderManager>(loaderObject, l =>
			{
				l.debugMode = true;
				l.useGenericBack = false; // TravelChefGameManager.CustomBack handles the back key
				l.loaderCamera = loaderCamera;
				l.content = content;
				l.percentImage = B.Image("PercentBar", content.transform);
				l.percentText = B.Text("PercentText", content.transform, "0%");
			});

			gm.gamePlayerPrefs = B.Add<TravelChefGamePlayerPrefs>(B.Obj("GamePlayerPrefs", root.transform), p => p.debugPlayerPrefs = true);
			gm.semaphoreManager = B.Add<SemaphoreManager>(B.Obj("SemaphoreManager", root.transform), s => s.debugMode = true);
			gm.config = B.Add<TravelChefGameConfig>(B.Obj("Config", root.transform), Config.Fill);

			ServicesSetup.Add(root, gm);
			AchievementsSetup.Add(root, gm);
			BootModals.Add(root.transform, gm);
		}
	}
}
