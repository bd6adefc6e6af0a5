// Jobs 18–24: the stand-alone scripts of the "Sandbox" scene, opened as the editor would and driven by host commands.
using System;
using System.IO;
using System.Linq;
using ExampleHost;
using Facebook.Unity;
using Facebook.Unity.Example;
using UnityEngine;
using Xunit;

public class SandboxTests
{
	/// <summary>
	/// Opens the Sandbox scene as the editor would, on a prefs file from TempPrefs.New, then runs
	/// one frame before the test reads any object.
	/// </summary>
	static void Open()
	{
		Host.OpenInEditor("Sandbox", TempPrefs.New());
		Host.Do("frames 1");
	}

	/// <summary>
	/// Keeps, in log order, the host log lines that start with the prefix and returns what follows
	/// it: "Swipe event: Right" with prefix "Swipe event: " gives "Right"; no match gives an empty
	/// array.
	/// </summary>
	static string[] Logged(string prefix) => Host.Log.Where(l => l.StartsWith(prefix)).Select(l => l.Substring(prefix.Length)).ToArray();

	[Fact]
	public void CameraKeepsItsOffsetAndRotatorTurnsPerSecondOfGameTime()
	{
		Open();
		Transform cam = Commands.Find("Main Camera").transform, ball = Commands.Find("Ball").transform, pickup = Commands.Find("Pickup").transform;
		Vector3 offset = cam.position - ball.position, ballStart = ball.position;
		Quaternion start = pickup.rotation;
		Host.Do("wait 1");
		// The ball has moved over one unit, so the offset check below proves the camera followed a
		// moving target.
		Assert.True(Vector3.Distance(ballStart, ball.position) > 1);
		Assert.True(Vector3.Distance(offset, cam.position - ball.position) < 1e-4f);
		// (15, 30, 45) degrees a second turn about one axis at |(15, 30, 45)| = 56.1 degrees a second
		Assert.InRange(Quaternion.Angle(start, pickup.rotation), 55.5f, 56.5f);
		Quaternion turned = pickup.rotation;
		// Pausing through the probe must also stop the rotator, so a further second leaves the
		// angle from the saved rotation at 0 to three decimals.
		Host.Do("call Sandbox SandboxProbe.Pause true");
		Host.Do("wait 1");
		Assert.Equal(0f, Quaternion.Angle(turned, pickup.rotation), 3);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void ScreenRecorderWritesMaxFramesAsPngsOfTheCameraSizeAndStops()
	{
		string folder = Path.Combine(Path.GetTempPath(), "sandbox-test-" + Guid.NewGuid().ToString("N"));
		// The variable is set only while the scene opens and is cleared in the finally even if
		// Open throws, so later tests do not inherit it.
		Environment.SetEnvironmentVariable("SANDBOX_SHOTS", folder);
		try { Open(); }
		finally { Environment.SetEnvironmentVariable("SANDBOX_SHOTS", null); }
		var recorder = UnityEngine.Object.FindObjectOfType<com.lantavik.ScreenRecorder2>();
		Host.Do("wait 1");
		Assert.False(recorder.enabled);
		// Five files, a four-digit index 0000 to 0004 before "shot.png"; sorted because
		// Directory.GetFiles gives no order.
		Assert.Equal(new[] { "0000shot.png", "0001shot.png", "0002shot.png", "0003shot.png", "0004shot.png" },
			Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f));
		byte[] png = File.ReadAllBytes(Path.Combine(folder, "0004shot.png"));
		// Compares the four leading signature bytes and the eight bytes from offset 16, where a
		// PNG header holds width then height, with the expected table.
		Assert.Equal(new byte[] { 137, 80, 78, 71, 0, 0, 0, 64, 0, 0, 0, 48 }, png.Take(4).Concat(png.Skip(16).Take(8)));
		// Stopping must put Time.captureFramerate back to 0.
		Assert.Equal(0, Time.captureFramerate);
		Directory.Delete(folder, true);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void Animation2DPlaysLoopsPingPongsPausesAndChainsOneAtATime()
	{
		Open();
		var manager = Commands.Find("Anim").GetComponent<com.lantavik.animation2D.Animation2DManager>();
		// jump (3 frames, no loop) chains to idle (4 frames, loop with a 0.5 s wait), 4 frames a second
		Host.Do("call Anim Animation2DManager.Play jump");
		Host.Do("wait 3");
		// Turns each sprite line into its first word, the frame name, and the number after "="
		// with the closing ")" trimmed, parsed with the invariant culture so a comma-decimal
		// locale cannot misread it.
		var frames = Logged("Anim sprite: ").Select(l => (name: l.Split(' ')[0], t: float.Parse(l.Split('=')[1].TrimEnd(')'), System.Globalization.CultureInfo.InvariantCulture))).ToArray();
		Assert.Equal("jump1 jump2 idle1 idle2 idle3 idle0 idle1", string.Join(" ", frames.Take(7).Select(f => f.name)));
		// Indices 3 and 4 are idle2 and idle3: one frame at four a second, 0.25 s.
		Assert.InRange(frames[4].t - frames[3].t, 0.25f, 0.3f);
		// Indices 5 and 6 are idle0 and idle1 across the loop: the 0.25 s frame plus the 0.5 s
		// loop wait gives 0.75 s.
		Assert.InRange(frames[6].t - frames[5].t, 0.75f, 0.8f);
		Assert.Equal("idle", manager.GetPlayingName());

		Host.Log.Clear();
		Host.Do("call Anim Animation2DManager.Play walk");
		Host.Do("wait 2");
		Assert.Equal("walk", manager.GetPlayingName());
		// While walk plays, the first Animation2D on the object reports paused: one clip runs at a
		// time.
		Assert.True(manager.GetComponents<com.lantavik.animation2D.Animation2D>()[0].paused);
		// Ping-pong: walk climbs to walk3 and turns back down to walk0 instead of wrapping.
		Assert.Equal(new[] { "walk1", "walk2", "walk3", "walk2", "walk1", "walk0" }, Logged("Anim sprite: ").Select(l => l.Split(' ')[0]).Take(6));
		Host.Do("call Anim Animation2DManager.Pause walk");
		int shown = Logged("Anim sprite: ").Length;
		Host.Do("wait 1");
		Assert.Equal(shown, Logged("Anim sprite: ").Length);
		Host.Do("call Anim Animation2DManager.Resume walk");
		Host.Do("wait 0.3");
		// 0.3 s after Resume passes one 0.25 s frame but not two, so exactly one more sprite line
		// appears.
		Assert.Equal(shown + 1, Logged("Anim sprite: ").Length);
		Host.Do("call Anim Animation2DManager.Stop walk");
		Assert.Equal("", manager.GetPlayingName());
		Assert.Empty(Engine.exceptions);
	}

	/// <summary>
	/// Each row is a drag through three screen points and the single event it must give; y grows
	/// upward, so rising y reads as Top.
	/// </summary>
	[Theory]
	[InlineData("100,100 130,100 160,100", "Right")]
	[InlineData("500,500 470,500 440,500", "Left")]
	[InlineData("100,100 100,130 100,160", "Top")]
	[InlineData("500,500 500,470 500,440", "Bottom")]
	[InlineData("100,100 130,130 160,160", "TopRight")]
	[InlineData("500,500 470,530 440,560", "TopLeft")]
	[InlineData("100,500 130,470 160,440", "BottomRight")]
	[InlineData("500,500 470,470 440,440", "BottomLeft")]
	public void SwipeBecomesItsDirectionEvent(string points, string direction)
	{
		Open();
		Host.Do("swipe " + points);
		Assert.Equal(new[] { direction }, Logged("Swipe event: "));
	}

	[Fact]
	public void SwipeThresholdsCooldownAndPause()
	{
		Open();
		Host.Do("swipe 100,100 160,120 160,120");                 // 60 by 20: right only
		Host.Do("swipe 100,100 105,105 100,200");                 // first move under the start threshold: none
		Host.Do("swipe 100,100 120,100 140,100");                 // 40: under the movement threshold: none
		// A right drag while paused, and one while SwipeHelper.active is false, give nothing; both
		// are switched back before the next check.
		Host.Do("call Sandbox SandboxProbe.Pause true");
		Host.Do("swipe 100,100 130,100 160,100");
		Host.Do("call Sandbox SandboxProbe.Pause false");
		Host.Do("set Swipe SwipeHelper.active false");
		Host.Do("swipe 100,100 130,100 160,100");
		Host.Do("set Swipe SwipeHelper.active true");
		Assert.Equal(new[] { "Right" }, Logged("Swipe event: "));

		// without mustEndTouch a drag fires as it goes, then waits out the cooldown (0.25 s: 8 frames) before the next
		Host.Do("set Swipe SwipeHelper.mustEndTouch false");
		Host.Do("set Swipe SwipeHelper.cooldownTime 0.25");
		Host.Log.Clear();
		// Thirteen points from x 100 to 820 in steps of 60 yield only two touch ends, logged as
		// x:120 and x:540, and two swipe events.
		Host.Do("swipe " + string.Join(" ", Enumerable.Range(0, 13).Select(i => (100 + 60 * i) + ",100")));
		Assert.Equal(new[] { "x:120 y:0", "x:540 y:0" }, Logged("Touch end "));
		Assert.Equal(2, Logged("Swipe event: ").Length);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void PlaceholdersAreHiddenAndLeChuckDebugIsOnAtStart()
	{
		var api = LeChuckAPI.getInstance().api;
		// Both flags are cleared first, so the check below shows opening the scene turns them on.
		api.debug = api.debugMethodCalls = false;
		Open();
		Assert.Null(Commands.Find("HideImage").GetComponent<UnityEngine.UI.Image>());
		Assert.Equal(Color.clear, Commands.Find("HideSprite").GetComponent<SpriteRenderer>().color);
		Assert.True(api.debug && api.debugMethodCalls);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void FacebookMenusMakeTheirCallsAndShowTheResults()
	{
		// Both static lists outlive a test, so they are emptied before opening and the counts
		// below hold this test's calls only.
		FB.LoggedAppEvents.Clear();
		LogView.Texts.Clear();
		Open();
		MenuBase Menu(string name) => Commands.Find(name).GetComponent<MenuBase>();
		Assert.Equal("", Host.Do("gui Refresh Access Token"));
		Assert.Equal("Error - Refresh failed: no user is logged in", Menu("AccessTokenMenu").Status);
		Host.Do("gui Log FB App Event");
		Assert.Equal("Logged FB.AppEvent", Menu("AppEvents").Status);
		Assert.Equal("fb_mobile_achievement_unlocked", FB.LoggedAppEvents.Single().name);
		Host.Do("gui Get App Link");
		Host.Do("gui Fetch Deferred App Link");
		Assert.Equal("Success", Menu("AppLinks").Status);
		// The product field is filled before Call Pay; the id then appears in the first log view
		// text as JSON and is drawn as "<coins100>".
		Host.Do("type Product coins100");
		Host.Do("gui Call Pay");
		Assert.Equal("Error - Payment not made: no billing service is available", Menu("Pay").Status);
		Assert.Contains("\"product\":\"coins100\"", LogView.Texts[0]);
		Assert.Equal(5, LogView.Texts.Count);
		// The pay status also reaches the host log, followed by a "(t=" time stamp.
		Assert.Contains("Pay status: Error - Payment not made: no billing service is available (t=", string.Join("\n", Host.Log));
		Assert.Contains("<coins100>", GUILayout.Drawn);
		Assert.Empty(Engine.exceptions);
	}
}
