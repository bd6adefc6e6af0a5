// Scene "Sandbox": the stand-alone scripts, each with what it looks up, opened as the editor would (`scene Sandbox`).
// The Sandbox root's SandboxProbe logs what they do and prints a report: `call Sandbox SandboxProbe.Report`.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using com.lantavik;
using com.lantavik.animation2D;
using com.lantavik.tools;
using UnityEngine;
using UnityEngine.UI;
using B = ExampleHost.Build;

namespace ExampleHost
{
	public static class SandboxScene
	{
		// Folder of ScreenRecorder2's PNGs: env SANDBOX_SHOTS, else <temp>/sandbox-shots.
		public static string ShotsFolder => Environment.GetEnvironmentVariable("SANDBOX_SHOTS") ?? Path.Combine(Path.GetTempPath(), "sandbox-shots");

		public static void Build()
		{
			var root = B.Obj("Sandbox", null, typeof(com.lantavik.ui.Readme), typeof(SandboxProbe));
			root.GetComponent<com.lantavik.ui.Readme>().readme = "Stand-alone scripts: camera/ball/rotator, recorder, Animation2D, swipe, auto-hide, LeChuck, Facebook example menus.";
			var probe = root.GetComponent<SandboxProbe>();

			// The camera follows the ball (rolled by the probe, standing in for the player's physics); a pickup turns.
			var ball = B.Sprite("Ball", null).gameObject;
			ball.transform.position = new Vector3(0, 0.5f, 0);
			var cam = B.Obj("Main Camera", null, typeof(Camera), typeof(CameraController));
			cam.tag = "MainCamera";
			cam.transform.position = new Vector3(0, 10, -10);
			cam.GetComponent<CameraController>().Ball = ball;
			B.Sprite("Pickup", null).gameObject.AddComponent<Rotator>();

			// A recording camera with a small target (its frames are that size).
			var rec = B.Obj("Recorder", null, typeof(Camera));
			var recCam = rec.GetComponent<Camera>();
			recCam.targetTexture = new RenderTexture(64, 48, 24);
			recCam.backgroundColor = new Color(1f, 0.5f, 0f, 1f);
			B.Add<ScreenRecorder2>(rec, r => { r.folder = ShotsFolder; r.maxFrames = 5; r.transparentBackground = false; });

			// Frame animations on a sprite (with a manager) and on a UI image.
			var anim = B.Sprite("Anim", null).gameObject;
			Animation2D(anim, "idle", 4, a => { a.doLoop = true; a.loopWaitTime = 0.5f; });
			Animation2D(anim, "walk", 4, a => { a.doLoop = true; a.doReverse = true; });
			Animation2D(anim, "jump", 3, a => a.onCompleteAutoplayAnimation = "idle");
			anim.AddComponent<Animation2DManager>();
			anim.GetComponent<SpriteRenderer>().sprite = anim.GetComponent<Animation2D>().frames[0];
			var canvas = B.UI("Canvas");
			Animation2D(B.Image("AnimImage", canvas.transform).gameObject, "blink", 3, a => { a.doLoop = true; a.playOnAwake = true; });

			// Swipes, each direction's event logged by the probe.
			B.Add<SwipeHelper>(B.Obj("Swipe"), s =>
			{
				s.debug = true;
				foreach (string d in new[] { "Top", "Bottom", "Right", "Left", "TopRight", "TopLeft", "BottomRight", "BottomLeft" })
					((UnityEngine.Events.UnityEvent)typeof(SwipeHelper).GetField("onMovement" + d).GetValue(s)).AddPersistentListener(probe, "Swiped", d);
			});

			// Placeholders hidden at start.
			B.Image("HideImage", canvas.transform).gameObject.AddComponent<AutoHideImage>();
			B.Sprite("HideSprite", null).gameObject.AddComponent<AutoHideSprite>();

			// InitLeChuckAPI: its Start turns the API's debug flags on.
			B.Obj("LeChuck", null, typeof(InitLeChuckAPI));

			// The Facebook example menus (internal classes of the game), one object each.
			foreach (string menu in new[] { "AccessTokenMenu", "AppEvents", "AppLinks", "Pay" })
				B.Obj(menu, null, typeof(InitLeChuckAPI).Assembly.GetType("Facebook.Unity.Example." + menu, true));
		}

		static void Animation2D(GameObject go, string name, int frames, Action<Animation2D> setup)
		{
			B.Add<Animation2D>(go, a =>
			{
				a.animationName = name;
				a.framesPerSecond = 4;
				a.frames = Enumerable.Range(0, frames).Select(i => Sprite.Placeholder(name + i)).ToArray();
				setup(a);
			});
		}
	}

	// Host side of the sandbox: rolls the ball (no physics here), logs swipe events, the Anim object's frames and the menus'
	// status as they change, sets inspector fields and pauses the game as the editor would, and prints a report.
	public class SandboxProbe : MonoBehaviour
	{
		public Vector3 ballVelocity = new Vector3(1, 0, 0.5f);
		public bool watchAnim = true;
		public readonly List<string> swipes = new List<string>();
		readonly Dictionary<UnityEngine.Object, string> shown = new Dictionary<UnityEngine.Object, string>();

		void Update()
		{
			GameObject.Find("Ball").transform.position += ballVelocity * Time.deltaTime;
		}

		// After the frame's OnGUI pass, so a menu's new status is logged in the frame it changed.
		IEnumerator Start()
		{
			while (true)
			{
				yield return new WaitForEndOfFrame();
				if (watchAnim) Changed(GameObject.Find("Anim"), "Anim sprite", GameObject.Find("Anim").GetComponent<SpriteRenderer>().sprite.name);
				foreach (var menu in FindObjectsOfType<Facebook.Unity.Example.MenuBase>()) Changed(menu, menu.name + " status", menu.Status);
			}
		}

		void Changed(UnityEngine.Object o, string what, string value)
		{
			if (shown.TryGetValue(o, out string old) && old == value) return;
			if (old != null) Debug.Log(string.Format(CultureInfo.InvariantCulture, "{0}: {1} (t={2:0.000})", what, value, Time.time));
			shown[o] = value;
		}

		public void Swiped(string direction)
		{
			swipes.Add(direction);
			Debug.Log("Swipe event: " + direction);
		}

		public void Pause(bool paused) { Time.timeScale = paused ? 0 : 1; }

		public void Report()
		{
			Transform cam = GameObject.Find("Main Camera").transform, ball = GameObject.Find("Ball").transform, pickup = GameObject.Find("Pickup").transform;
			Debug.Log("Camera " + cam.position + " ball " + ball.position + " offset " + (cam.position - ball.position));
			Debug.Log(string.Format(CultureInfo.InvariantCulture, "Pickup rotation {0}, {1:0.0} degrees from the start, game time {2:0.000}",
				pickup.eulerAngles, Quaternion.Angle(Quaternion.identity, pickup.rotation), Time.time));
			var rec = FindObjectOfType<ScreenRecorder2>();
			Debug.Log("Recorder enabled " + rec.enabled + ", " + rec.folder + ": " + string.Join(" ", Directory.Exists(rec.folder) ? Directory.GetFiles(rec.folder, "*shot.png").Select(Path.GetFileName).OrderBy(f => f) : new string[0]));
			foreach (var a in FindObjectsOfType<Animation2D>())
				Debug.Log("Animation2D " + a.name + "/" + a.animationName + ": playing " + a.isPlaying + " paused " + a.paused + " frame " + a.id + (a.reversing ? " reversing" : ""));
			Debug.Log("Anim sprite " + GameObject.Find("Anim").GetComponent<SpriteRenderer>().sprite.name + ", AnimImage sprite " + GameObject.Find("AnimImage").GetComponent<Image>().sprite.name
				+ ", manager playing '" + GameObject.Find("Anim").GetComponent<Animation2DManager>().GetPlayingName() + "'");
			Debug.Log("Swipes: " + string.Join(" ", swipes));
			var hideImage = GameObject.Find("HideImage").GetComponent<Image>();
			Debug.Log("HideImage image " + (hideImage == null ? "removed" : "enabled " + hideImage.enabled) + ", HideSprite colour " + GameObject.Find("HideSprite").GetComponent<SpriteRenderer>().color);
			var api = LeChuckAPI.getInstance().api;
			Debug.Log("LeChuck debug " + api.debug + " debugMethodCalls " + api.debugMethodCalls);
			Debug.Log("GUI: " + string.Join(" | ", GUILayout.Drawn));
		}
	}
}
