// Jobs 15-17 (audio, ads, services) through the host's boot scene, and the rules they rest on: ad routing and fallbacks,
// the ad period, the theme fade ending at volume 0, the stats flush delay.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using com.lantavik.gamemgmt;
using com.lantavik.travelchef;
using ExampleHost;
using UnityEngine;
using Xunit;

public class ServicesTests
{
	/// <summary>
	/// A property, so each read gets the game manager of the latest start, not one kept from an
	/// earlier boot.
	/// </summary>
	static TravelChefGameManager gm => TravelChefGameManager.instance;

	/// <summary>A fresh app start on its own prefs file, run until the boot is done and the ads are loaded.</summary>
	static void Boot(string adsFail = "", string connectUrl = null)
	{
		// Load failures are switched by substring: "facebook,admob" fails both networks, and
		// "disabled", naming neither, leaves both loading.
		AudienceNetwork.AdStandIn.FailLoads = adsFail.Contains("facebook");
		GoogleMobileAds.Api.AdStandIn.FailLoads = adsFail.Contains("admob");
		// The connection-check URL is set only across Host.Start and then cleared; null leaves the
		// check with nothing to reach.
		Environment.SetEnvironmentVariable("CHECK_CONNECTION_URL", connectUrl);
		string prefs = TempPrefs.New();
		// The analytics and stats lists outlive a start, so they are emptied first; the two-second
		// wait lets boot finish and ads load.
		Firebase.Analytics.FirebaseAnalytics.LoggedEvents.Clear();
		LeChuckAPI.Stats.Clear();
		Host.Start(prefs);
		Environment.SetEnvironmentVariable("CHECK_CONNECTION_URL", null);
		Host.Do("wait 2");
	}

	/// <summary>
	/// Puts the failure switches back for the next test and asserts nothing threw; the ad tests
	/// call it in a finally.
	/// </summary>
	static void Restore()
	{
		AudienceNetwork.AdStandIn.FailLoads = GoogleMobileAds.Api.AdStandIn.FailLoads = false;
		Assert.Empty(Engine.exceptions);
	}

	/// <summary>A local HTTP server that answers every request with 200, on a free port.</summary>
	static HttpListener Server(out string url)
	{
		// Binding to port 0 makes the OS pick a free port, which is read and released before the
		// HTTP listener takes it.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		url = "http://127.0.0.1:" + port + "/";
		var listener = new HttpListener();
		listener.Prefixes.Add(url);
		listener.Start();
		new Thread(() =>
		{
			// Answers each request with 200 until the caller's using disposes the listener;
			// GetContext then throws and the catch ends the thread, a background one so it never
			// holds the process open.
			try { while (true) { var c = listener.GetContext(); c.Response.StatusCode = 200; c.Response.Close(); } }
			catch (Exception) { }
		}) { IsBackground = true }.Start();
		return listener;
	}

	/// <summary>Frames until the game's connectivity check has answered (the request runs on a real socket).</summary>
	static bool WaitConnected()
	{
		// Up to 2000 frames with a 2 ms sleep each, at least about four seconds of real time,
		// because the reply comes over a real socket rather than frame time; returns the flag as
		// it ended.
		for (int i = 0; i < 2000 && !gm.isNetworkConnected; i++) { Engine.Step(); Thread.Sleep(2); }
		return gm.isNetworkConnected;
	}

	static AudioManagerClip Theme(string name) { return gm.audioManager.GetTheme(name); }

	[Fact]
	public void Audio_SoundsByNameWhileOn_DelayedAndOneShot_ThemesInChannels_MusicSetting_MuteAndVolumes()
	{
		Boot();
		var audio = gm.audioManager;
		var tools = GameObject.Find("ServiceTools").GetComponent<AudioManagerTools>();
		Assert.True(Theme("introMusic").source.isPlaying);
		Assert.DoesNotContain(Host.Log, l => l.Contains("Theme not found"));

		tools.PlaySoundOneShot("button");
		Assert.True(audio.GetSound("button").source.isPlaying);
		// Delayed by 1 s: still silent at 0.9 s, playing by 1.1 s.
		audio.PlaySoundDelayed("pageTurn", 1f);
		Host.Do("wait 0.9");
		Assert.False(audio.GetSound("pageTurn").source.isPlaying);
		Host.Do("wait 0.2");
		Assert.True(audio.GetSound("pageTurn").source.isPlaying);
		audio.SetSounds(false);
		// With sounds off PlaySound returns null instead of a clip.
		Assert.Null(audio.PlaySound("openBox"));
		audio.SetSounds(true);
		Assert.NotNull(audio.PlaySound("openBox"));

		// The 1.5 s wait covers the fade, after which jungleMusic has replaced introMusic on
		// channel 0.
		tools.SetAlternativeMusic("jungleMusic");
		Host.Do("wait 1.5");
		Assert.False(Theme("introMusic").source.isPlaying);
		Assert.True(Theme("jungleMusic").source.isPlaying);
		Assert.Equal(0, Theme("jungleMusic").channel);

		// Each rise returns the channel's new volume: 0.9, then 1.
		Assert.Equal(0.9f, audio.RiseThemeChannelVolume(0), 3);
		Assert.Equal(1f, audio.RiseThemeChannelVolume(0), 3);
		// Lowering sets channel 0 to 0.5; the stopped intro keeps its own 0.6, and Reset returns
		// true and brings jungle back to its 0.6.
		Assert.Equal(0.5f, audio.LowThemeChannelVolume(0, 0.5f), 3);
		Assert.Equal(0.6f, Theme("introMusic").source.volume, 3);
		Assert.True(audio.ResetThemeChannelVolume(0));
		Assert.Equal(0.6f, Theme("jungleMusic").source.volume, 3);
		// TempMute acts on AudioListener.volume: 0 muted, 1 after.
		audio.TempMute(true);
		Assert.Equal(0f, AudioListener.volume);
		audio.TempMute(false);
		Assert.Equal(1f, AudioListener.volume);

		// After music is switched off and the 1.5 s fade runs, no theme plays and PlayTheme
		// returns null; switching on restarts introMusic at once.
		audio.SetMusic(false);
		Host.Do("wait 1.5");
		Assert.DoesNotContain(audio.themeClips, t => t.source.isPlaying);
		Assert.Null(audio.PlayTheme("jungleMusic"));
		audio.SetMusic(true);
		Assert.True(Theme("introMusic").source.isPlaying);
		Restore();
	}

	[Fact]
	public void ThemeFade_StepsTheOldThemeDownToVolume0_StopsIt_RestoresItsVolume_ThenPlaysTheNew()
	{
		Boot();
		var intro = Theme("introMusic").source;
		var jungle = Theme("jungleMusic").source;
		gm.audioManager.PlayThemeInChannel("jungleMusic", 0);
		float lowest = 1f;
		// Steps frame by frame while the old theme plays, checking the new one has not started and
		// keeping the lowest volume seen.
		while (intro.isPlaying)
		{
			Assert.False(jungle.isPlaying);
			lowest = Math.Min(lowest, intro.volume);
			Engine.Step();
		}
		// The fade reaches exactly 0 before the stop, the old source gets its 0.6 back, and only
		// then does the new theme start.
		Assert.Equal(0f, lowest);
		Assert.Equal(0.6f, intro.volume, 3);
		Assert.True(jungle.isPlaying);
		// Counted from app start, so the two-second boot wait lies inside the 3 to 3.5 s.
		Assert.InRange(Time.unscaledTime, 3f, 3.5f);
		Restore();
	}

	[Fact]
	public void Music_SwitchedBackOnDuringItsFadeOut_PlaysAgainAtItsVolume()
	{
		Boot();
		// Music is switched back on 0.3 s into its fade-out; two seconds later intro plays at its
		// full 0.6, not the faded volume.
		gm.audioManager.SetMusic(false);
		Host.Do("wait 0.3");
		gm.audioManager.SetMusic(true);
		Host.Do("wait 2");
		Assert.True(Theme("introMusic").source.isPlaying);
		Assert.Equal(0.6f, Theme("introMusic").source.volume, 3);
		Restore();
	}

	[Fact]
	public void Ads_InterstitialAndRewardedVideo_PauseAndMuteWhileShown_ThenResume_RewardGranted()
	{
		Boot();
		// While the interstitial shows, time scale and listener volume are 0; two frames later
		// both are 1 again and the show time is saved under action_time_show_ads.
		Host.Do("call AdsManager AdsManager.ShowInterstitialAdNoCallback");
		Assert.StartsWith("AudienceNetwork: showing InterstitialAd", Host.Log.Last());
		Assert.Equal((0f, 0f), (Time.timeScale, AudioListener.volume));
		Host.Do("frames 2");
		Assert.Equal((1f, 1f), (Time.timeScale, AudioListener.volume));
		Assert.True(PlayerPrefs.HasKey("action_time_show_ads"));

		// The modal gets a second to finish opening before its Video button is pressed; the
		// rewarded video mutes the listener, and three seconds later sound is back and one supply
		// box granted.
		Host.Do("call GameManager/Modals/GetSupplyBox GenericModal.DoModalOpen");
		Host.Do("wait 1");
		Host.Do("click GameManager/Modals/GetSupplyBox/Container/Video");
		Assert.StartsWith("AudienceNetwork: showing RewardedVideoAd", Host.Log.Last());
		Assert.Equal(0f, AudioListener.volume);
		Host.Do("wait 3");
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal(1, gm.GetPlayerPrefs().PlayerTotalSupplyBoxes);
		Restore();
	}

	/// <summary>
	/// Rows: failed networks, whether a promo server answers, and the expected log line or outcome;
	/// "KO" means the failure callback, "at once" success with nothing shown.
	/// </summary>
	[Theory]
	[InlineData("", false, "AudienceNetwork: showing RewardedVideoAd")]
	[InlineData("facebook", false, "MobileAds: showing RewardBasedVideoAd")]
	[InlineData("admob", false, "AudienceNetwork: showing InterstitialAd")]
	[InlineData("facebook,admob", true, "StaticAdModal (StaticAdModal): Show")]
	[InlineData("facebook,admob", false, "KO")]
	[InlineData("disabled", false, "at once")]
	public void AdRouting_RewardedFallsThroughNetworks_ToInterstitial_ToPromoWhenConnected_OrFails(string fail, bool connected, string expect)
	{
		string url = null;
		// A using over null is allowed, so the server exists only on connected rows and is
		// disposed either way.
		using (var server = connected ? Server(out url) : null)
		try
		{
			Boot(fail, url);
			// Connected rows need the check answered before routing; staticAdAndConnected below
			// must follow the row's flag.
			if (connected) Assert.True(WaitConnected());
			Host.Do("wait 5");
			var ads = gm.adsManager;
			Assert.Equal(connected, ads.staticAdAndConnected);
			// The interstitial fallback: only AdMob serves rewarded videos here, and it has none.
			if (fail == "admob") ads.fbads.rewardedVideoAdEnabled = false;
			// With ads disabled the success callback runs synchronously, checked right after the
			// call.
			if (fail == "disabled") ads.adsEnabled = false;
			string result = null;
			// Only log lines after this point are searched, so boot-time lines cannot match.
			int logStart = Host.Log.Count;
			ads.ShowRewardedVideoAd(() => result = "OK", () => result = "KO");
			if (expect == "at once") Assert.Equal("OK", result);
			Host.Do("wait 1");
			// The promo modal holds the answer back until its Close button is pressed.
			if (connected)
			{
				Assert.Null(result);
				Host.Do("click GameManager/AdsManager/StaticAdModal/Container/Close");
				Host.Do("wait 1");
			}
			if (expect == "at once") Assert.DoesNotContain(Host.Log.Skip(logStart), l => l.Contains("showing"));
			else if (expect != "KO") Assert.Contains(Host.Log.Skip(logStart), l => l.StartsWith(expect));
			Assert.Equal(expect == "KO" ? "KO" : "OK", result);
			// Whatever route was taken, time scale and volume end at 1.
			Assert.Equal((1f, 1f), (Time.timeScale, AudioListener.volume));
		}
		finally { Restore(); }
	}

	[Fact]
	public void Promo_ReloadsTheNetworksRewardedVideos()
	{
		// Both networks fail at boot, so the promo shows; with failures then switched off, within
		// a second both networks report a rewarded video ready.
		using (Server(out string url))
		try
		{
			Boot("facebook,admob", url);
			Assert.True(WaitConnected());
			Host.Do("wait 5");
			var ads = gm.adsManager;
			int logStart = Host.Log.Count;
			ads.ShowRewardedVideoAd(() => { }, () => { });
			Assert.Contains(Host.Log.Skip(logStart), l => l.StartsWith("StaticAdModal (StaticAdModal): Show"));
			AudienceNetwork.AdStandIn.FailLoads = GoogleMobileAds.Api.AdStandIn.FailLoads = false;
			Host.Do("wait 1");
			Assert.True(ads.fbads.rewardedVideoAvailable && ads.admob.rewardedVideoAvailable);
		}
		finally { Restore(); }
	}

	/// <summary>
	/// Rows: failed networks, interstitial fallback, expected success and failure counts; one
	/// network failing still answers success once, both failing without fallback answers failure
	/// once.
	/// </summary>
	[Theory]
	[InlineData("", true, 1, 0)]
	[InlineData("facebook", true, 1, 0)]
	[InlineData("facebook,admob", false, 0, 1)]
	public void RewardedLoad_AnswersOnce_FailsOnlyWhenBothNetworksFail(string fail, bool interstitialFallback, int ok, int ko)
	{
		Boot(fail);
		var ads = gm.adsManager;
		ads.useInterstitialAsFallback = interstitialFallback;
		int oks = 0, kos = 0;
		ads.LoadRewardedVideoAd(() => oks++, () => kos++, true);
		Host.Do("wait 1");
		Assert.Equal((ok, ko), (oks, kos));
		Restore();
	}

	[Fact]
	public void Networks_AnAdmobLoadRunsOnlyItsOwnCallbacks_ADisabledFacebookInterstitialOnlyAnswersKO()
	{
		Boot();
		var admob = gm.adsManager.admob;
		int first = 0, second = 0;
		// Two loads with separate counters both end at 1: neither callback runs twice or for the
		// other load.
		admob.LoadRewardedVideoAd(() => first++, null, true);
		Host.Do("wait 1");
		admob.LoadRewardedVideoAd(() => second++, null, true);
		Host.Do("wait 1");
		Assert.Equal((1, 1), (first, second));

		var fbads = gm.adsManager.fbads;
		// With its interstitial disabled, the network answers KO only and logs no showing line.
		fbads.interstitialAdEnabled = false;
		string result = "";
		int logStart = Host.Log.Count;
		fbads.ShowInterstitialAd(true, () => result += "OK", () => result += "KO");
		Host.Do("wait 1");
		Assert.Equal("KO", result);
		Assert.DoesNotContain(Host.Log.Skip(logStart), l => l.Contains("showing"));
		Restore();
	}

	[Fact]
	public void AdPeriod_AnInterstitialTooSoonIsSkippedAsSuccess_ForceOrAnElapsedPeriodShowsIt()
	{
		Boot();
		var ads = gm.adsManager;
		// Counts interstitial shows from either network.
		int shown() => Host.Log.Count(l => l.StartsWith("AudienceNetwork: showing InterstitialAd") || l.StartsWith("MobileAds: showing InterstitialAd"));
		int ok = 0;
		ads.ShowInterstitialAd(false, () => ok++);
		Host.Do("wait 1");
		Assert.Equal((1, 1), (shown(), ok));

		// A second show inside the period is skipped, still answers success, and logs the skip.
		ads.ShowInterstitialAd(false, () => ok++);
		Host.Do("wait 1");
		Assert.Equal((1, 2), (shown(), ok));
		Assert.Contains(Host.Log, l => l.Contains("AD PERIOD skipped"));

		// Forcing shows despite the period.
		ads.ShowInterstitialAd(true, () => ok++);
		Host.Do("wait 1");
		Assert.Equal((2, 3), (shown(), ok));

		// The saved time, Unix seconds as a string, is moved back adPeriod + 1 seconds, so an
		// unforced show goes through.
		long past = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - ads.adPeriod - 1;
		PlayerPrefs.SetString("action_time_show_ads", past.ToString());
		ads.ShowInterstitialAd(false, () => ok++);
		Host.Do("wait 1");
		Assert.Equal((3, 4), (shown(), ok));
		Restore();
	}

	[Fact]
	public void StatsFlush_FiresOnStatsUpdatedOnceAfterItsDelay()
	{
		Boot();
		var prefs = gm.gamePlayerPrefs;
		int flushes = 0;
		// With OnStatsUpdated before the delayed call, one flush comes between 0.9 and 1.2 s.
		prefs.onStatsUpdated += () => flushes++;
		prefs.OnStatsUpdated();
		prefs.OnStatsUpdatedDelayed();
		Host.Do("wait 0.9");
		Assert.Equal(0, flushes);
		Host.Do("wait 0.3");
		Assert.Equal(1, flushes);

		// With the delayed call first, the flush comes between 9.8 and 10.2 s later, and eleven
		// more seconds bring no extra one.
		prefs.OnStatsUpdatedDelayed();
		prefs.OnStatsUpdated();
		Host.Do("wait 9.8");
		Assert.Equal(1, flushes);
		Host.Do("wait 0.4");
		Assert.Equal(2, flushes);
		Host.Do("wait 11");
		Assert.Equal(2, flushes);
		Restore();
	}

	[Fact]
	public void Services_Connectivity_Analytics_LeChuckStats_Cheat_Vibration_SemaphorePruning()
	{
		// The server serves only the boot's connectivity check and is disposed once it has
		// answered.
		using (Server(out string url))
		{
			Boot("", url);
			Assert.True(WaitConnected());
		}
		// The boot group is checked until it completes, then pruned.
		Assert.DoesNotContain(Host.Log.SkipWhile(l => !l.Contains("BootComplete() <")).Skip(1), l => l.Contains("Check semaphoreGroup > GameManagerBoot"));

		// The cheat completes a level of world 1: best and current level become 2, total stars 2
		// or 3, and the total reaches analytics and the stats list.
		Host.Do("call GamePlayerPrefs TravelChefGamePlayerPrefs.Cheat1LevelForCurrentWorld");
		var prefs = gm.GetPlayerPrefs();
		Assert.Equal(2, prefs.GetPlayerBestLevelInWorld(1));
		Assert.Equal(2, prefs.GetPlayerCurrentLevelInWorld(1));
		Assert.InRange(prefs.playerTotalStars, 2, 3);
		Assert.Contains(Firebase.Analytics.FirebaseAnalytics.LoggedEvents, e => e.Name == "player_total_stars");
		Assert.Contains(LeChuckAPI.Stats, s => s.stat == "total-stars" && s.value == prefs.playerTotalStars);

		// Opening the viewed-video modal logs the supply-box analytics event.
		gm.modalViewedVideo.OpenModal();
		Assert.Equal("player_get_supply_box", Firebase.Analytics.FirebaseAnalytics.LoggedEvents.Last().Name);

		// Two vibrate calls, the second after vibration is switched off, count one vibration.
		Host.Do("call ServiceTools VibrationManagerTools.Vibrate");
		gm.vibrationManager.SetVibration(false);
		Host.Do("call ServiceTools VibrationManagerTools.Vibrate");
		Assert.Equal(1, Handheld.vibrateCount);
		Restore();
	}
}
