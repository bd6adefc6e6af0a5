// The boot scene's achievements modules, as set in the GameManager object's inspector: AchievementsManager with the config's
// achievements, NotificationsManager with its NewAchievementNotification (icon, title, a tap opens the achievements modal).
// The notification's animator (unscaled): "show" trigger → "showing" (PlayAchievementSound, then Hide at its end) → "hide"
// trigger from any state → "hiding" (SetFinished at its end frees the notification for the next queued one) → "hidden".
using UnityEngine;
using com.lantavik.gamemgmt;
using com.lantavik.travelchef;

namespace ExampleHost
{
	public static class AchievementsSetup
	{
		public static void Add(GameObject gameManagerObject, TravelChefGameManager gm)
		{
			var root = gameManagerObject.transform;
			gm.achievementsManager = Build.Add<AchievementsManager>(Build.Obj("AchievementsManager", root), a =>
			{
				a.debugMode = true;
				a.availableAchievements = Config.Achievements();
			});

			var go = Build.Button("NewAchievementNotification", root, null, null).gameObject;
			Build.Animator(go, new RuntimeAnimatorController("NewAchievementNotification")
				.State("hidden", 1f, loop: true).To("showing").WhenTrigger("show")
				.State("showing", 2.5f).Event(0.2f, "AnimationEvent", "PlayAchievementSound").Event(2.5f, "AnimationEvent", "Hide").OnEnd("shown")
				.State("shown", 1f, loop: true)
				.State("hiding", 0.5f).Event(0.5f, "AnimationEvent", "SetFinished").OnEnd("hidden")
				.Any("hiding").WhenTrigger("hide"), unscaled: true);
			var notification = Build.Add<NewAchievementNotification>(go, n =>
			{
				n.icon = Build.Image("Icon", go.transform);
				n.title = Build.Text("Title", go.transform);
			});
			go.GetComponent<UnityEngine.UI.Button>().onClick.AddPersistentListener(notification, "OnClick");
			gm.notificationsManager = Build.Add<NotificationsManager>(Build.Obj("NotificationsManager", root), n =>
			{
				n.debugMode = true;
				n.newAchievementNotification = notification;
			});
		}
	}
}
