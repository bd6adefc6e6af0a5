// Jobs 5 (world map) and 8-14 (bestiary, achievements, settings, rate me, modals by name, back key, cheat menu) through the
// host's scenes, and the rules they rest on: the world lock, ShouldDisplayRateMe, the achievements condition, GenericModal's
// open/close guards, time-scale restore and linked modals (with the supply-box modals' video → box flow).
using System;
using System.Linq;
using com.lantavik.gamemgmt;
using com.lantavik.travelchef;
using ExampleHost;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class WorldModalTests
{
	/// <summary>
	/// Shortcuts read afresh at each call, since a start or scene load replaces the manager, its
	/// prefs and the active scene.
	/// </summary>
	static TravelChefGameManager Gm => TravelChefGameManager.instance;
	static TravelChefGamePlayerPrefs Prefs => Gm.GetPlayerPrefs();
	static T Find<T>(string path) => Commands.Find(path).GetComponent<T>();
	static string ActiveScene() => SceneManager.GetActiveScene().name;
	static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;

	/// <summary>Opens a scene as the editor would (boot first, then back to it).</summary>
	static string Open(string scene, params (string key, int value)[] saved)
	{
		// The prefs path is returned so a test can start again on the same saved values; two
		// seconds cover boot and the return to the scene.
		string file = TempPrefs.New(saved);
		Host.OpenInEditor(scene, file);
		Host.Do("wait 2");
		return file;
	}

	/// <summary>
	/// Found at each read, as each map load brings a new selection manager.
	/// </summary>
	static WorldSelectionManager Map => UnityEngine.Object.FindObjectOfType<WorldSelectionManager>();

	[Fact]
	public void WorldMap_LockedWorldShut_LevelItems_BoxLevelOpensVideoModalFirst_LevelBackReopensWorld()
	{
		Open(Scenes.World);
		var world = Config.Worlds()[0];
		// World 1: three stars on level 1, two on level 2, level 3 current and best.
		Prefs.SetPlayerStarsForWorldLevel(1, 1, 3);
		Prefs.SetPlayerStarsForWorldLevel(1, 2, 2);
		Prefs.SetPlayerCurrentLevelForWorld(3, 1);
		Prefs.SetPlayerBestLevelForWorld(3, 1);

		// The second world is locked, so Open leaves it shut; back on the first, Open works and
		// saves index 0.
		Host.Do("click Next");
		Host.Do("click Open");
		Assert.True(Map.currentWorld.isLocked);
		Assert.False(Map.currentWorld.isOpen);
		Host.Do("click Prev");
		Host.Do("click Open");
		Assert.True(Map.currentWorld.isOpen);
		Assert.Equal(0, PlayerPrefs.GetInt("currentWorldIdx", -1));

		var level2 = Find<WorldLevelItem>("Level2");
		// Two earned stars show yellow and the third the world's off color.
		Assert.Equal(new[] { Color.yellow, Color.yellow, world.selectionStarsOffColor }, new[] { level2.star1.color, level2.star2.color, level2.star3.color });
		Assert.True(Find<Animator>("Level3").GetBool("isCurrent"));
		Assert.False(Find<Animator>("Level2").GetBool("isCurrent"));
		// The box shows on the current level 3, not on the finished level 2.
		Assert.Equal((false, true), (level2.supplyBox.activeSelf, Find<WorldLevelItem>("Level3").supplyBox.activeSelf));
		var level4 = Find<WorldLevelItem>("Level4");
		// Level 4, past the best level, shows its locked number at alpha 0.75.
		Assert.Equal((true, false, 0.75f), (level4.numberTextLocked.gameObject.activeSelf, level4.numberText.gameObject.activeSelf, level4.contentCanvas.alpha));

		// Tapping locked level 4 leaves the map in place.
		Host.Do("click Level4");
		Host.Do("wait 1");
		Assert.Equal(Scenes.World, ActiveScene());
		Host.Do("click Level3");
		Host.Do("click Level3");   // a second tap: the level still opens once
		Host.Do("wait 3");
		// Level 3 has a box, so the viewed-video modal opens first with the map still active,
		// granting one box stored for world 1 level 3.
		Assert.True(Gm.modalViewedVideo.modal.isOpen);
		Assert.Equal(1, Prefs.PlayerTotalSupplyBoxes);
		Assert.True(Prefs.GetPlayerSupplyBoxForWorldLevel(1, 3));
		Assert.Equal(Scenes.World, ActiveScene());
		// Closing that modal is what loads the level scene.
		Host.Do("click GameManager/Modals/VideoViewed/Container/Close");
		Host.Do("wait 2");
		Assert.Equal(LevelScene.SceneName(1, 3), ActiveScene());
		// Reopening the modal inside the level must not load it again: one async open line in the
		// whole log.
		Gm.modalViewedVideo.OpenModal();
		Host.Do("wait 3");
		Assert.Single(Host.Log, l => l.Contains("Open scene Async '" + LevelScene.SceneName(1, 3)));

		// Escape from the level returns to the map with the world open, and level 3 no longer
		// shows its box.
		Host.Do("key escape");
		Host.Do("wait 2");
		Assert.Equal(Scenes.World, ActiveScene());
		Assert.True(Map.currentWorld.isOpen);
		Assert.False(Find<WorldLevelItem>("Level3").supplyBox.activeSelf);
		Assert.Empty(Engine.exceptions);
	}

	/// <summary>
	/// Rows: saved best world, total stars, second world's availability, expected lock; only best
	/// world 2 with 3 stars on an available world opens it.
	/// </summary>
	[Theory]
	[InlineData(1, 9, true, true)]
	[InlineData(2, 2, true, true)]
	[InlineData(2, 3, false, true)]
	[InlineData(2, 3, true, false)]
	public void WorldLock_NeedsBestWorldStarsAndAvailability(int bestWorld, int stars, bool available, bool locked)
	{
		Open(Scenes.World, ("bestWorld", bestWorld), ("playerTotalStars", stars));
		Config.Worlds()[1].isAvailable = available;
		Host.Do("click Next");
		Host.Do("click Open");
		Assert.Equal(locked, Map.currentWorld.isLocked);
		Assert.Equal(!locked, Map.currentWorld.isOpen);
		// The index is saved only when the world opens; -1 is the default when no key exists.
		Assert.Equal(locked ? -1 : 1, PlayerPrefs.GetInt("currentWorldIdx", -1));
		Assert.True(Config.Worlds()[1].IsLocked());   // IsLocked weighs the world's own stars alone
		// Three stars on world 2 level 1 turn IsLocked false.
		Prefs.SetPlayerStarsForWorldLevel(2, 1, 3);
		Assert.False(Config.Worlds()[1].IsLocked());
	}

	[Fact]
	public void Bestiary_TurnsToCurrentWorld_LockedAndUnlocked_CounterCleared_PhotoOpensViewAnimal()
	{
		// Saved with the second world current and two new animals; only dog counts as unlocked.
		Open(Scenes.World, ("currentWorldIdx", 1), ("playerNewAnimals", 2));
		Prefs.SetAnimalStatus("dog", true);
		Prefs.SetAnimalStatus("cat", false);
		Assert.Equal(1, Prefs.totalAnimalsUnlocked);
		Host.Do("click OpenBestiary");
		Host.Do("wait 3");
		var book = UnityEngine.Object.FindObjectOfType<TCBestiary>();
		// Pages sorted by world number, turned to index 1 for the current world, done moving, and
		// the new-animals counter cleared by opening.
		Assert.Equal(new[] { 1, 2 }, book.sortedPages.Select(p => p.worldConfig.number));
		Assert.Equal(1, book.currentPageIdx);
		Assert.False(book.isMovingPage);
		Assert.Equal(0, Prefs.playerNewAnimals);
		Assert.Equal("1/3", book.animalsUnlockedText.text);
		var dog = book.sortedPages[0].animals[0];
		var cat = book.sortedPages[0].animals[1];
		// An unlocked animal shows its name and sprite; a locked one shows "???", its locked
		// sprite and locked food.
		Assert.Equal(("Dog", "animal-dog", true), (dog.animalName.text, dog.animalImage.sprite.name, dog.food[1].unlockedRect.gameObject.activeSelf));
		Assert.Equal(("???", "animal-cat-locked", true), (cat.animalName.text, cat.animalImage.sprite.name, cat.food[0].lockedRect.gameObject.activeSelf));
		// World 2's second animal is hidden at alpha 0.
		Assert.Equal(0, book.sortedPages[1].animals[1].contentCanvas.alpha);

		Host.Do("click ModalsCanvas/Bestiary/Container/Book/Controls/Prev");
		Host.Do("wait 1");
		Assert.Equal(0, book.currentPageIdx);
		// A locked animal's photo does not open the view.
		Host.Do("click ModalsCanvas/Bestiary/Container/Book/Pages/Page-W01/Front/Animal2/Photo");
		var view = Find<TCViewAnimalModal>("ModalsCanvas/ViewAnimal");
		Assert.False(view.modal.isOpen);
		Host.Do("click ModalsCanvas/Bestiary/Container/Book/Pages/Page-W01/Front/Animal1/Photo");
		Host.Do("wait 1");
		// The view shows a dog prefab clone and hides the bestiary, which is back and still open
		// once the view closes.
		Assert.True(view.modal.isOpen);
		Assert.Equal("Animal-dog(Clone)", view.animalContent.GetChild(0).name);
		var bestiary = TravelChefModalsManager.instance.GetModal("bestiary");
		Assert.True(bestiary.isInvisible);
		Host.Do("click ModalsCanvas/ViewAnimal/Container/Close");
		Host.Do("wait 1");
		Assert.False(bestiary.isInvisible);
		Assert.True(bestiary.isOpen);

		// The next photo replaces the animal shown before (found by its Animator: the game's animals animate).
		Prefs.SetAnimalStatus("cat", true);
		Host.Do("click ModalsCanvas/Bestiary/Container/Book/Pages/Page-W01/Front/Animal2/Photo");
		Host.Do("wait 1");
		// Only the cat remains: the dog clone was removed.
		Assert.Equal(new[] { "Animal-cat(Clone)" }, view.animalContent.Cast<Transform>().Select(t => t.name));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void Achievements_UnlockOnStats_NotifyEachOnce_FourAPage_ReloadedNextStart_Reset()
	{
		// The file is kept for the restart below.
		string file = Open(Scenes.World);
		// Stars reaching 3 unlock stars-3 at once, saved as 1 under userAch-stars-3.
		Prefs.playerTotalStars = 3;
		Prefs.totalAnimalsUnlocked = 1;
		Prefs.playerTotalStars = 4;
		Assert.Equal(1, PlayerPrefs.GetInt("userAch-stars-3"));
		Host.Do("wait 7");
		// Two unlocks, each notified with one sound; the queue ends empty and the counter at 2.
		Assert.Equal(2, Host.Log.Count(l => l.Contains("Get sound newAchievement")));
		Assert.Empty(Gm.notificationsManager.achievementsQueue);
		Assert.Equal(2, Prefs.playerNewAchievements);

		Host.Do("click OpenAchievements");
		Host.Do("wait 1.5");
		var modal = UnityEngine.Object.FindObjectOfType<TCAchievementsModal>();
		// 2 of 5 unlocked; five items fill a page of four and a page of one, the first being
		// stars-3 with its on icon.
		Assert.Equal("2/5", modal.unlockedAchievementsText.text);
		var pages = modal.contentPageParent.Cast<Transform>().ToList();
		Assert.Equal(new[] { 4, 1 }, pages.Select(p => p.childCount));
		var first = pages[0].GetChild(0).GetComponent<VisualAchievement>();
		Assert.Equal(("stars-3", true, false), (first.achievementItem.uid, first.iconOn.gameObject.activeSelf, first.iconOff.gameObject.activeSelf));
		// Opening the modal cleared the new-achievements counter.
		Assert.Equal(0, Prefs.playerNewAchievements);

		// A new start on the same file reloads animals-1 as completed, keeps stars-10 open, and
		// logs no unlock again.
		Host.Start(file);
		Host.Do("wait 3");
		Assert.True(Gm.achievementsManager.IsAchievementCompletedByUid("animals-1"));
		Assert.False(Gm.achievementsManager.IsAchievementCompletedByUid("stars-10"));
		Assert.DoesNotContain(Host.Log, l => l.Contains("unlocked"));
		// Reset clears completion and removes the saved key.
		Gm.achievementsManager.ResetAllAchievements();
		Assert.False(Gm.achievementsManager.IsAchievementCompletedByUid("animals-1"));
		Assert.False(PlayerPrefs.HasKey("userAch-stars-3"));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void Achievements_ADisabledOneStaysLocked_ANotificationShownAsItAppearsPlays()
	{
		// Ten stars at start would meet stars-10, but disabled it stays incomplete while stars-3
		// completes.
		Host.Start(TempPrefs.New(("playerTotalStars", 10)));
		var item = Gm.achievementsManager.GetAchievementByUid("stars-10");
		var notification = UnityEngine.Object.Instantiate(Gm.notificationsManager.newAchievementNotification, Vector3.zero, Quaternion.identity);
		item.enabled = false; // the config's items are shared by every start
		try
		{
			// Shown directly; after 3.5 s its title is set and it reports itself available again.
			notification.Show(item);
			Host.Do("wait 3.5");
		}
		finally { item.enabled = true; }
		Assert.False(item.IsCompleted());
		Assert.True(Gm.achievementsManager.IsAchievementCompletedByUid("stars-3"));
		Assert.Equal("STAR COLLECTOR", notification.title.text);
		Assert.True(notification.IsAvailable());
		Assert.Empty(Engine.exceptions);
	}

	/// <summary>
	/// Rows: condition, value compared with a stat of 3, expected completion; none never completes.
	/// </summary>
	[Theory]
	[InlineData(AchievementItem.Condition.more, 3, false)]
	[InlineData(AchievementItem.Condition.more, 2, true)]
	[InlineData(AchievementItem.Condition.more_eq, 3, true)]
	[InlineData(AchievementItem.Condition.less, 3, false)]
	[InlineData(AchievementItem.Condition.less, 4, true)]
	[InlineData(AchievementItem.Condition.less_eq, 3, true)]
	[InlineData(AchievementItem.Condition.eq, 3, true)]
	[InlineData(AchievementItem.Condition.eq, 4, false)]
	[InlineData(AchievementItem.Condition.none, 3, false)]
	public void AchievementCondition_ComparesTheStatWithItsValue(AchievementItem.Condition condition, int value, bool completed)
	{
		Host.Start(TempPrefs.New(("playerNewAnimals", 3)));
		var item = ScriptableObject.CreateInstance<AchievementItem>();
		item.stat = "playerNewAnimals";
		item.condition = condition;
		item.value = value;
		Assert.Equal(completed, item.CheckCompletion());
		// An unknown stat name gives the same answer as the known one in every row.
		item.stat = "noSuchStat";
		Assert.Equal(completed, item.CheckCompletion());
	}

	[Fact]
	public void Settings_InitializeReflectsStored_TogglesChangeThem_MusicReachesAudioManager()
	{
		// Sounds saved off; music and vibration have no key and read on.
		Open(Scenes.World, ("soundsSetting", 0));
		Host.Do("click OpenSettings");
		Host.Do("wait 1");
		var settings = Find<TCSettingsModal>("ModalsCanvas/Settings");
		Assert.Equal((true, false, true), (settings.musicToggle.IsOn(), settings.soundsToggle.IsOn(), settings.vibrationToggle.IsOn()));

		// The switch writes 0 at once; after the 1.5 s fade no source on the audio manager plays.
		Host.Do("click ModalsCanvas/Settings/Container/Music/Switch");
		Assert.Equal(0, PlayerPrefs.GetInt("musicSetting"));
		Host.Do("wait 1.5");
		Assert.DoesNotContain(Gm.audioManager.GetComponents<AudioSource>(), s => s.isPlaying);
		// Switching on saves 1 and starts the map's jungle theme immediately.
		Host.Do("click ModalsCanvas/Settings/Container/Music/Switch");
		Assert.Equal(1, PlayerPrefs.GetInt("musicSetting"));
		Assert.True(Gm.audioManager.GetTheme("jungleMusic").source.isPlaying);
		// Sounds go from 0 to 1, vibration from on to 0.
		Host.Do("click ModalsCanvas/Settings/Container/Sounds/Switch");
		Host.Do("click ModalsCanvas/Settings/Container/Vibration/Switch");
		Assert.Equal((1, 0), (PlayerPrefs.GetInt("soundsSetting"), PlayerPrefs.GetInt("vibrationSetting")));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void RateMe_ShownTwoSecondsIntoTheMap_NoCountsADecline_YesStoresVersionAndOpensStore()
	{
		// Best world 2 and two app opens saved; the modal is shut at 2.5 s and open by 3.5 s.
		var file = TempPrefs.New(("bestWorld", 2), ("totalAppOpens", 2));
		Host.OpenInEditor(Scenes.World, file);
		Host.Do("wait 2.5");
		var rate = Gm.modalRate.GetComponent<GenericModal>();
		Assert.False(rate.isOpen);
		Host.Do("wait 1");
		Assert.True(rate.isOpen);
		// No closes it and counts one decline.
		Host.Do("click GameManager/Modals/RateMe/Container/No");
		Host.Do("wait 1");
		Assert.False(rate.isOpen);
		Assert.Equal(1, Prefs.userDeclinedRateTimes);

		Gm.modalRate.OpenModal();
		Host.Do("wait 1");
		// Yes stores this version as rated, clears declines and opens the store URL.
		Host.Do("click GameManager/Modals/RateMe/Container/Yes");
		Assert.True(Prefs.IsVersionRated(Application.version));
		Assert.Equal(0, Prefs.userDeclinedRateTimes);
		Assert.Contains("market.android.com", Application.lastOpenedUrl);
		Assert.Empty(Engine.exceptions);
	}

	/// <summary>
	/// Rows: best world, rated, opens, declines, seconds since last shown (-1 never), expected;
	/// with no declines 3 and 4 opens do not show and 6 do, and the wait grows: 80000 to 90000 s at
	/// one decline, 6 to 8 days at two, 14 to 16 at four.
	/// </summary>
	[Theory]
	[InlineData(1, false, 3, 0, -1, false)]
	[InlineData(2, true, 3, 0, -1, false)]
	[InlineData(2, false, 4, 0, -1, false)]
	[InlineData(2, false, 6, 0, 0, true)]
	[InlineData(2, false, 3, 1, 80000, false)]
	[InlineData(2, false, 3, 1, 90000, true)]
	[InlineData(2, false, 3, 2, 6 * 86400, false)]
	[InlineData(2, false, 3, 2, 8 * 86400, true)]
	[InlineData(2, false, 3, 4, 14 * 86400, false)]
	[InlineData(2, false, 3, 4, 16 * 86400, true)]
	public void RateMe_BestWorldUnratedEveryThirdOpen_WaitGrowsWithDeclines(int bestWorld, bool rated, int opens, int declines, long shownAgo, bool shows)
	{
		Host.Start(TempPrefs.New(("bestWorld", bestWorld), ("userDeclinedRateTimes", declines)));
		// One frame runs before the values are set.
		Engine.Step();
		Prefs.totalAppOpens = opens;
		if (rated) Prefs.SetRatedVersion(Application.version);
		// Last-shown time saved as Unix seconds shownAgo before now; -1 leaves no key.
		if (shownAgo >= 0) PlayerPrefs.SetString("action_time_show-rate-modal", (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - shownAgo).ToString());
		Assert.Equal(shows, Gm.ShouldDisplayRateMe());
		// Asked again at once, it still shows only with no declines.
		if (shows) Assert.Equal(declines == 0, Gm.ShouldDisplayRateMe());
	}

	[Fact]
	public void ModalByName_LoadsModalsSceneAdditively_CloseUnloadsItAndRunsCloseAction()
	{
		Open(Scenes.World);
		bool closed = false;
		// The modal does not exist until the modals scene loads additively during the wait; then
		// settings is open, the map stays active, time scale is 0.
		Find<TravelChefGameManagerTools>("Menu").OpenModal("settings", () => closed = true);
		Assert.Null(Gm.modalsManagerHandler.GetModal("settings"));
		Host.Do("wait 1");
		Assert.True(Loaded(Scenes.Modals));
		Assert.Equal(Scenes.World, ActiveScene());
		Assert.True(Gm.modalsManagerHandler.GetModal("settings").isOpen);
		Assert.Equal(0, Time.timeScale);

		// Close runs the action, unloads the modals scene and puts time scale back to 1.
		Host.Do("click ModalsCanvas/Settings/Container/Close");
		Host.Do("wait 1");
		Assert.True(closed);
		Assert.False(Loaded(Scenes.Modals));
		Assert.Equal(1, Time.timeScale);
		Host.Do("click OpenAchievements");
		Host.Do("wait 1");
		Assert.True(TravelChefModalsManager.instance.GetModal("achievements").isOpen);
		bool overClosed = false;
		// Settings opened over the open achievements modal; closing through the modals manager
		// unloads the scene and still runs settings' action.
		Find<TravelChefGameManagerTools>("Menu").OpenModal("settings", () => overClosed = true);   // a modal over the open one
		Host.Do("call ModalsManager TravelChefModalsManagerTools.Close");
		Host.Do("wait 1");
		Assert.False(Loaded(Scenes.Modals));
		Assert.True(overClosed);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void GenericModal_RefusesOpenTwiceAndCloseWhileMoving_RestoresTimeScale_HidesForLinked_VideoAddsBox()
	{
		Open(Scenes.Play);
		var modal = Gm.modalGetSupplyBox;
		var getBox = modal.GetComponent<TCGetSupplyBoxModal>();
		// A non-default scale, so the restore on close can be told from a reset to 1.
		Time.timeScale = 0.5f;
		Assert.True(modal.ModalOpen());
		Assert.Equal(0, Time.timeScale);
		bool? second = null;
		// A second open while the first is under way is refused and its callback gets false; a
		// close while still moving is refused too.
		Assert.False(modal.ModalOpen(ok => second = ok));
		Assert.False(second);
		Assert.False(modal.ModalClose());
		Host.Do("wait 1");
		Assert.True(modal.isOpen);
		// Once open, the video option is enabled and the bubble reads 0.
		Assert.True(modal.GetComponent<Animator>().GetBool("watchVideoEnabled"));
		Assert.Equal("0", getBox.bubbleNotification.text);

		// Within two frames the viewed-video modal opens and hides this one; three seconds later
		// it closes, this one reappears, and box count and bubble read 1.
		Host.Do("click GameManager/Modals/GetSupplyBox/Container/Video");
		Host.Do("frames 2");
		Assert.True(Gm.modalViewedVideo.modal.isOpen);
		Assert.True(modal.isInvisible);
		Host.Do("wait 3");
		Assert.False(Gm.modalViewedVideo.modal.isOpen);
		Assert.False(modal.isInvisible);
		Assert.Equal(1, Prefs.PlayerTotalSupplyBoxes);
		Assert.Equal("1", getBox.bubbleNotification.text);

		// The first close is accepted, a second while closing refused, and afterwards time scale
		// is back to 0.5.
		Assert.True(modal.ModalClose());
		Assert.False(modal.ModalClose());
		Host.Do("wait 1");
		Assert.False(modal.isOpen);
		Assert.Equal(0.5f, Time.timeScale);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void GenericModal_RefusedOpenOrCloseLeavesTheFirstCallersCallbacks()
	{
		Open(Scenes.Play);
		var modal = Gm.modalGetSupplyBox;
		var told = new System.Collections.Generic.List<string>();
		Assert.True(modal.ModalOpen(ok => told.Add("open " + ok), ok => told.Add("closed " + ok)));
		Assert.False(modal.ModalOpen(ok => told.Add("again " + ok), ok => told.Add("again closed " + ok)));
		Assert.False(modal.ModalClose(ok => told.Add("close " + ok)));
		Host.Do("wait 1");
		Assert.True(modal.ModalClose());
		Host.Do("wait 1");
		// Refused calls answer False at once; the first caller's open answers True after its
		// animation, and its close callback, given at open, answers True when the later close
		// ends.
		Assert.Equal(new[] { "again False", "close False", "open True", "closed True" }, told);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void BackKey_LevelToOpenWorld_CloseWorld_Play_Intro_Quit_ModalClosesOnEscape()
	{
		Open(LevelScene.SceneName(1, 1), ("introViewed", 1));
		// Escape from level 1-1 opens the map with the world open; with settings open, one escape
		// unloads the modals scene and shuts the world; further escapes go to Play, to Intro with
		// introViewed reset to 0, then request quit.
		Host.Do("key escape");
		Host.Do("wait 2");
		Assert.Equal(Scenes.World, ActiveScene());
		Assert.True(Map.currentWorld.isOpen);
		Host.Do("click OpenSettings");
		Host.Do("wait 1");
		Host.Do("key escape");
		Host.Do("wait 1");
		Assert.False(Loaded(Scenes.Modals));
		Assert.False(Map.currentWorld.isOpen);
		Host.Do("key escape");
		Host.Do("wait 2");
		Assert.Equal(Scenes.Play, ActiveScene());
		Host.Do("key escape");
		Host.Do("wait 2");
		Assert.Equal(Scenes.Intro, ActiveScene());
		Assert.Equal(0, PlayerPrefs.GetInt("introViewed"));
		Assert.False(Application.quitRequested);
		Host.Do("key escape");
		Assert.True(Application.quitRequested);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void CheatMenu_DebugBuildOnly_PausesDrawing_TutorialFrameRateAndScale()
	{
		Open(LevelScene.SceneName(1, 2));
		var cheat = UnityEngine.Object.FindObjectOfType<TCCheatGameModal>();
		var modal = cheat.GetComponent<GenericModal>();
		Host.Do("click CheatButton");
		Host.Do("wait 1");
		Assert.True(modal.isOpen);
		// Opening pauses the drawer manager, read from its last Pause log line.
		Assert.EndsWith("Pause True", Host.Log.Last(l => l.Contains("DrawerManager") && l.Contains("Pause")));
		Assert.Equal("30 FPS", cheat.framerateCounter.text);
		// Within two frames the counter reads 60 FPS and simulation scale is 0.5.
		Host.Do("click Fps60");
		Host.Do("click SimSlow");
		Host.Do("frames 2");
		Assert.Equal("60 FPS", cheat.framerateCounter.text);
		Assert.Equal(0.5f, GamePlayManager.instance.simulationTimeScale);
		// Show tutorial closes the menu, resumes drawing and shows the help pointer.
		Host.Do("click ShowTutorial");
		Host.Do("wait 1");
		Assert.False(modal.isOpen);
		Assert.EndsWith("Pause False", Host.Log.Last(l => l.Contains("DrawerManager") && l.Contains("Pause")));
		Assert.True(GamePlayManager.instance.gameplayBoot.helpPointer.container.activeSelf);

		// Outside a debug build the button refuses and logs why; the flag is restored in the
		// finally.
		Debug.isDebugBuild = false;
		try
		{
			Host.Do("click CheatButton");
			Host.Do("wait 1");
			Assert.False(modal.isOpen);
			Assert.Contains(Host.Log, l => l.Contains("Not a debug build"));
		}
		finally { Debug.isDebugBuild = true; }
		Assert.Empty(Engine.exceptions);
	}
}
