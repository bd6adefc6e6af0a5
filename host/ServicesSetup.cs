// The boot scene's service modules, as set in the GameManager object's inspector: AudioManager with its clips, AdsManager with
// FBAds, Admob and the StaticAdModal promo, VibrationManager, FirebaseManager (each on a child of the GameManager object).
// Setting: ADS_ENABLED=0 unticks AdsManager.adsEnabled (ads off: rewards granted at once).
using System;
using System.Linq;
using UnityEngine;
using com.lantavik.gamemgmt;
using com.lantavik.travelchef;
using com.lantavik.ui;

namespace ExampleHost
{
	public static class ServicesSetup
	{
		/// <summary>Sound names the game plays (level builders give consumers Eat/Kill and the top bar StarLost).</summary>
		public const string Eat = "eat", Kill = "kill", StarLost = "starLost";
		public static readonly string[] Sounds = { "button", "bookOpen", "pageTurn", "windUI", "collectBox1", "openBox", "newAchievement", "star_unlock", Eat, Kill, StarLost };
		public static readonly string[] Themes = { "introMusic", "jungleMusic" };

		public static void Add(GameObject gameManagerObject, TravelChefGameManager gm)
		{
			var root = gameManagerObject.transform;
			gm.audioManager = Build.Add<AudioManager>(Build.Obj("AudioManager", root), a =>
			{
				a.debugMode = true;
				a.soundClips = Sounds.Select(n => new AudioManagerClip { name = n, clip = AudioClip.Create(n, 22050, 1, 44100, false), volume = 0.8f }).ToArray();
				a.themeClips = Themes.Select(n => new AudioManagerClip { name = n, clip = AudioClip.Create(n, 44100 * 30, 2, 44100, false), volume = 0.6f, loop = true }).ToArray();
			});

			var adsObject = Build.Obj("AdsManager", root);
			var fbads = Build.Add<FBAds>(adsObject);
			var admob = Build.Add<Admob>(adsObject, m =>
			{
				m.appIdAndroid = "ca-app-pub-0000000000000000~1111111111";
				m.interstitialAndroid = "ca-app-pub-0000000000000000/2222222222";
				m.videoRewardAndroid = "ca-app-pub-0000000000000000/3333333333";
			});
			gm.adsManager = Build.Add<AdsManager>(adsObject, ads =>
			{
				ads.debugMode = true;
				ads.adsEnabled = Environment.GetEnvironmentVariable("ADS_ENABLED") != "0";
				ads.adPeriod = 180;
				ads.useInterstitialAsFallback = true;
				ads.useStaticAdAsFallback = true;
				ads.fbads = fbads;
				ads.admob = admob;
				ads.staticAdModal = Promo(adsObject.transform);
			});

			gm.vibrationManager = Build.Add<VibrationManager>(Build.Obj("VibrationManager", root), v => v.debug = true);
			gm.firebaseManager = Build.Add<FirebaseManager>(Build.Obj("FirebaseManager", root), f => f.debugMode = true);
			// The relays other scenes' buttons name in their inspector events (they find the GameManager themselves).
			Build.Obj("ServiceTools", root, typeof(AudioManagerTools), typeof(VibrationManagerTools));
		}

		/// <summary>The promo: a modal from ModalBuilders with the StaticAdModal script, the game's logo and icon and a link button.</summary>
		static StaticAdModal Promo(Transform parent)
		{
			var modal = ModalBuilders.Modal("StaticAdModal", parent, "staticAd");
			var container = modal.rectContainer.transform;
			var promo = modal.gameObject.AddComponent<StaticAdModal>();
			promo.debugMode = true;
			promo.gameLogoImage = Build.Image("GameLogo", container);
			promo.gameIconImage = Build.Image("GameIcon", container);
			promo.games = new[] { "Bubble Jungle", "Tiny Tanks" }.Select(Game).ToArray();
			Build.Button("ButtonGame", container, promo, nameof(StaticAdModal.OnGameLinkClick));
			return promo;
		}

		static StaticAdGame Game(string title)
		{
			var game = ScriptableObject.CreateInstance<StaticAdGame>();
			string id = title.Replace(" ", "").ToLowerInvariant();
			game.name = title;
			game.gameLogo = UnityEngine.Sprite.Placeholder(id + "Logo", 8, 4);
			game.gameIcon = UnityEngine.Sprite.Placeholder(id + "Icon");
			game.gameUrl = "https://play.google.com/store/apps/details?id=com.example." + id;
			return game;
		}
	}
}
