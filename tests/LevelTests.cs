// Jobs 6 (play a level) and 7 (clues and tutorial) through the host's level scenes, and the rules they rest on: star loss
// at the ink thresholds, the success rule, next level / next world, progress values, the lose streak, and the gameplay
// classes' rules (ink and lines, ink over, drawing over, pause, reset, the producer's queue).
using System.Collections.Generic;
using System.Linq;
using com.lantavik.tools;
using com.lantavik.tools.animation;
using com.lantavik.travelchef;
using ExampleHost;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Each test opens a level scene, drives it with the host's text commands, then checks the gameplay
/// manager, the stored prefs and the UI, and ends by asserting that the engine recorded no
/// exceptions.
/// </summary>
public class LevelTests
{
	/// <summary>
	/// These are expression-bodied, so each use reads the singleton as it is at that moment, which
	/// matters once a test has changed scene.
	/// </summary>
	static GamePlayManager Gpm => GamePlayManager.instance;
	static TravelChefGamePlayerPrefs Prefs => TravelChefGameManager.instance.GetPlayerPrefs();
	static GameObject Find(string path) => Commands.Find(path);
	/// <summary>
	/// This uses activeInHierarchy, so an object counts only when its parents are active too;
	/// several asserts pair it with activeSelf being false on the alternative object.
	/// </summary>
	static bool Active(string path) => Find(path).activeInHierarchy;

	/// <summary>Opens a level as the editor would (boot first, then back to it), with its own prefs and some supply boxes.</summary>
	static void Open(string level, int boxes = 0, float wait = 2)
	{
		// Each open gets a new prefs file seeded with just the supply box count, so stars, plays
		// and loss counts start from nothing.
		string file = TempPrefs.New(("playerTotalSupplyBoxes", boxes));
		// The level string is read by character: "1-2" gives world '1'-'0' = 1 and level '2'-'0' =
		// 2, so only single-digit worlds and levels fit.
		Host.OpenInEditor(LevelScene.SceneName(level[0] - '0', level[2] - '0'), file);
		Host.Do("wait " + wait);
	}

	/// <summary>
	/// This names whichever object is the first child of Produced when it is called, not
	/// necessarily the newest one; on an empty group GetChild(0) throws, so callers use it only
	/// after play has run a while.
	/// </summary>
	static string Produced() => "GamePlay/Produced/" + Find("GamePlay/Produced").transform.GetChild(0).name;

	/// <summary>One line (1 ink by default), play, then the placed food and the produced one into the animal's mouth.</summary>
	static void Win(string line = "-2,2 -1,2 -1,2")
	{
		Host.Do("draw " + line);
		Host.Do("click PlayButton");
		Host.Do("wait 1.5");
		Host.Do("trigger Food Animal/Helper/EatZone enter");
		// Produced() is evaluated only now, after the 1.5 wait, when the fridge has put its food
		// under Produced.
		Host.Do("trigger " + Produced() + " Animal/Helper/EatZone enter");
		Host.Do("wait 3");
	}

	static void Lose()
	{
		// Play followed at once by cancel ends the run without feeding the animal; SuccessRule
		// shows that a cancelled run never succeeds, so this counts as a lost play.
		Host.Do("call PlayControls GamePlayManagerTools.PlaySimulation");
		Host.Do("call PlayControls GamePlayManagerTools.CancelSimulation");
		Host.Do("wait 2");
	}

	[Fact]
	public void PlayLevel_FeedsTheAnimal_StoresProgress_NextOpensWorldMap()
	{
		Open("1-2");
		// The four points form one stroke, so linesUsed is 1 whatever its length; the stroke spans
		// -2 to 0, which is 2 of the level's 10 ink.
		Host.Do("draw -2,2 -1,2 0,2 0,2");
		Assert.Equal(1, Gpm.linesUsed);
		Host.Do("click PlayButton");
		Host.Do("wait 1.5");
		var animal = Find("Animal").GetComponent<TCGameRoleConsumer>();
		Assert.Equal("shown", Find("NutrientsBar").GetComponent<Animator>().GetCurrentStateName());
		// OpenZone only changes the animal's clip; nutrients change at EatZone, where this single
		// food fills 10.
		Host.Do("trigger Food Animal/Helper/OpenZone enter");
		Assert.Equal("open", animal.GetComponent<AnimatorTools>().currentClip);
		Host.Do("trigger Food Animal/Helper/EatZone enter");
		Assert.Equal(10, animal.nutrientsFilled);
		Assert.Equal("eat", animal.GetComponent<AnimatorTools>().currentClip);
		// The cannon eats the fridge's food and throws the same food again.
		string fromFridge = Produced();
		Host.Do("trigger " + fromFridge + " Cannon/Helper/EatZone enter");
		Host.Do("wait 1");
		// Produced() is called again after the wait because the first child of Produced may now be
		// the cannon's food.
		Host.Do("trigger " + Produced() + " Animal/Helper/EatZone enter");
		Host.Do("wait 3");

		// With 2 ink used, 80% is left, which is above the 60% three-star mark, so the level
		// scores 3; as the only level won, the world and total stars are 3 as well, and current
		// and best level in world 1 move on to 3.
		Assert.True(Gpm.simulationResultSuccess);
		Assert.Equal(3, Prefs.GetPlayerStarsForWorldLevel(1, 2));
		Assert.Equal(3, Prefs.GetPlayerStarsForWorld(1));
		Assert.Equal(3, Prefs.playerTotalStars);
		Assert.Equal(3, Prefs.GetPlayerCurrentLevelInWorld(1));
		Assert.Equal(3, Prefs.GetPlayerBestLevelInWorld(1));
		// Winning unlocks the cat and counts one new animal; playWonFirstAttempt is 1 because this
		// is the level's first play, unlike the third-play win in LoseStreak.
		Assert.True(Prefs.IsAnimalUnlocked("cat"));
		Assert.Equal(1, Prefs.playerNewAnimals);
		Assert.Equal(1, Prefs.playWonFirstAttempt);
		Assert.True(Active("PanelSuccess") && !Find("PanelFail").activeSelf);
		Assert.Equal(3, Gpm.endGameModal.starsColor.Count(s => s.gameObject.activeSelf));
		Assert.Equal("1", Gpm.endGameModal.bestiaryBubbleText.text);

		// From 1-2, Next leads to the world map rather than to 1-3, which agrees with the 1-2 row
		// of the Next theory.
		Host.Do("click NextButton");
		Host.Do("wait 3");
		Assert.Equal(Scenes.World, SceneManager.GetActiveScene().name);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void SupplyBoxClue_HandShowsTheLines_TraceTutorialPlays_HelpReloadUsesABox()
	{
		// Two boxes are seeded: the clue spends one and the help reload spends the other, so the
		// last part of the test finds none left.
		Open("1-2", boxes: 2);
		Host.Do("click SupplyBoxButton");
		Host.Do("wait 1");
		Assert.True(Find("UseSupplyBoxModal").GetComponent<GenericModal>().isOpen);
		Assert.True(Active("UseClue") && !Find("NoClue").activeSelf);
		Host.Do("draw -2,2 -1,2 0,2 0,2");
		Assert.Equal(0f, Gpm.drawerManager.totalInkUsed);   // drawing is paused under the modal
		Host.Do("click UseClue");
		Assert.Equal(1, Prefs.PlayerTotalSupplyBoxes);
		Assert.Equal(1, Prefs.GetTotalUsedCluesForLevel(1, 2));

		// The hand goes along the tutorial's line 1, from its first point to its last.
		Transform hand = Find("HelpPointer").transform, line1 = Gpm.tutorialObject.line1PointsTransform;
		var seen = new List<Vector3>();
		// The hand's position is sampled over 200 single frames; Vector2.Distance drops z, so only
		// the 2D path has to pass within 0.05 of both end points.
		for (int i = 0; i < 200; i++) { Host.Do("frames 1"); seen.Add(hand.position); }
		Assert.Contains(seen, p => Vector2.Distance(p, line1.GetChild(0).position) < 0.05f);
		Assert.Contains(seen, p => Vector2.Distance(p, line1.GetChild(line1.childCount - 1).position) < 0.05f);

		// The trace tutorial draws two lines, which shows up as two "Line start" log entries, and
		// then starts the simulation by itself, even though the stroke drawn under the modal
		// counted nothing.
		Host.Do("click CheatButton");
		Host.Do("wait 1");
		Host.Do("click TraceTutorial");
		Host.Do("wait 2");
		Assert.Equal(2, Gpm.drawerManager.totalLinesUsed);
		Assert.Equal(2, Host.Log.Count(l => l.Contains("Line start")));
		Assert.True(Gpm.isPlayingSimulation);

		// After the cancel, the end screen shows HelpButton in place of GetHelpButton, and the
		// help bubble reads 1, the one box left; pressing it spends that box, brings the used clue
		// boosters to 2 and shows the help pointer.
		Host.Do("call PlayControls GamePlayManagerTools.CancelSimulation");
		Host.Do("wait 2");
		Assert.True(Active("HelpButton") && !Find("GetHelpButton").activeSelf);
		Assert.Equal("1", Gpm.endGameModal.helpBubbleText.text);
		Host.Do("click HelpButton");
		Host.Do("wait 2");
		Assert.Equal(0, Prefs.PlayerTotalSupplyBoxes);
		Assert.Equal(2, Prefs.playerUsedClueBoosters);
		Assert.False(TravelChefGameManager.instance.useHelpRequested);
		Assert.True(Gpm.gameplayBoot.helpPointer.container.activeSelf);

		Assert.False(Gpm.bottomBar.supplyBoxButton.interactable);   // off while the tutorial shows

		// No box left: the clue modal shows its no-clue content.
		Host.Do("scene " + LevelScene.SceneName(1, 2));
		// The level is reloaded without Open, so the prefs file is kept, and it now holds 0 boxes.
		Host.Do("wait 2");
		Host.Do("click SupplyBoxButton");
		Host.Do("wait 1");
		Assert.True(Active("NoClue") && !Find("UseClue").activeSelf);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void HelpPointer_SingleDragAfterAResetShowsItsTrail()
	{
		Open("1-2");
		var pointer = Gpm.gameplayBoot.helpPointer;
		// Passing true also finds the trail while its object is inactive.
		var trail = pointer.spriteHandDrag.GetComponentInChildren<TrailRenderer>(true);
		pointer.PointerReset();
		// The pointer is driven directly: a reset, then one drag from x -2 to 2; the trail only
		// has to be enabled on some frame within the 90, not at the end.
		pointer.StartCoroutine(pointer.DragTo(0, new Vector3(-2, 0, 0), new Vector3(2, 0, 0), 0.5f, 1));
		bool shown = false;
		for (int i = 0; i < 90; i++) { Host.Do("frames 1"); shown |= trail.enabled; }
		Assert.True(shown);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void Level1_1_HintLoopMovesTheHandThroughItsPoints_TooltipShowsThenHidesOnDrawing()
	{
		// The tooltip is hidden right after opening and is shown only once the 200 frames have
		// passed.
		Open("1-1", wait: 1);
		Assert.False(Find("Animal/Tooltip/Content").activeSelf);
		Transform hand = Find("HelpPointer").transform, points = Find("HintPoints").transform;
		var seen = new List<Vector3>();
		for (int i = 0; i < 200; i++) { Host.Do("frames 1"); seen.Add(hand.position); }
		Assert.True(Find("Animal/Tooltip/Content").activeSelf);
		// The hand must pass through points 0, 2, 3 and 6 of HintPoints, not every point.
		foreach (int p in new[] { 0, 2, 3, 6 })
			Assert.Contains(seen, s => Vector2.Distance(s, points.GetChild(p).position) < 0.05f);
		// Any stroke hides the tooltip again.
		Host.Do("draw -2,2 -1,2 -1,2");
		Assert.False(Find("Animal/Tooltip/Content").activeSelf);
		Assert.Empty(Engine.exceptions);
	}

	// Level 1-2: 10 ink, stars at 60% and 30% left. Ink drawn point by point is evaluated at each point.
	[Theory]
	[InlineData("-2,2 -1,2 0,2 1,2 1,2", 70f, 3)]
	[InlineData("-2,2 -1,2 0,2 1,2 2,2 2,2", 60f, 3)]
	[InlineData("-2.5,2 -1.5,2 -0.5,2 0.5,2 1.5,2 2.5,2 2.5,2", 50f, 2)]
	[InlineData("-2.5,2 -0.5,2 1.5,2 2.5,2 2.5,1 1.5,1 0.5,1 0.5,1", 20f, 1)]
	public void StarsAreLostAtTheInkThresholds(string points, float remaining, int stars)
	{
		Open("1-2");
		Host.Do("draw " + points);
		// Ink is the stroke's length: row 1 runs -2 to 1, so 3 of 10 ink and 70% left; row 2
		// spends 4 and keeps exactly 60%, still 3 stars; row 3 spends 5, leaving 50%, under 60%,
		// so 2 stars; row 4 spends 2+2+1+1+1+1 = 8, leaving 20%, under 30%, so 1 star.
		Assert.Equal(remaining, Gpm.totalInkRemainingPercent, 2);
		Assert.Equal(stars, Gpm.maxStarsToEarn);
		var topBar = Find("TopBar").GetComponent<TopBar>();
		// The top bar's fill is the remaining fraction, for example 70 becomes 0.7.
		Assert.Equal(remaining / 100f, topBar.fillBarImage.fillAmount, 3);
		Host.Do("wait 0.5");
		// After the 0.5 wait, a lost star's animation has shrunk to a near-zero x scale.
		Assert.Equal(stars < 3, topBar.star3Animation.transform.localScale.x < 0.01f);
		Assert.Equal(stars < 2, topBar.star2Animation.transform.localScale.x < 0.01f);
		Assert.Empty(Engine.exceptions);
	}

	// Level 2-1: the bear needs two honeys. Success needs a star, every required animal alive and full, and no cancel.
	[Theory]
	[InlineData("full", true)]
	[InlineData("dead", false)]
	[InlineData("cancel", false)]
	[InlineData("settled", false)]
	public void SuccessRule_EndsOnFullDeadCancelOrSettled(string end, bool success)
	{
		Open("2-1");
		Host.Do("draw -2,2 -1,2 -1,2");
		Host.Do("click PlayButton");
		Host.Do("wait 1.5");
		// "full" feeds both foods; "dead" feeds one and then kills the animal; "cancel" feeds both
		// but cancels; "settled" feeds nothing and turns off the produced item's body, so the run
		// completes with the bear unfed.
		if (end != "settled") Host.Do("trigger Food Animal/Helper/EatZone enter");
		if (end == "dead") Host.Do("call Animal TCGameRoleConsumer.DoKill");
		if (end == "full" || end == "cancel") Host.Do("trigger " + Produced() + " Animal/Helper/EatZone enter");
		if (end == "cancel") Host.Do("call PlayControls GamePlayManagerTools.CancelSimulation");
		if (end == "settled") Host.Do("call " + Produced() + " TCGameItem.DisableRigidbody");
		Host.Do("wait 6");
		Assert.True(Gpm.simulationCompleted);
		// Only "full" scores 3 stars and leaves the lost count at 0; every other ending stores 0
		// stars and a lost count of 1, and the chef shows fail.
		Assert.Equal(success, Gpm.simulationResultSuccess);
		Assert.Equal(success ? 3 : 0, Prefs.GetPlayerStarsForWorldLevel(2, 1));
		Assert.Equal(success ? 0 : 1, Prefs.GetPlayerConsecutiveLostForLevel(2, 1));
		Assert.Equal(success, Find("PanelSuccess").activeSelf);
		Assert.Equal(success ? "3" : "fail", Gpm.endGameModal.chefAnimator.GetCurrentStateName());
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void LoseStreak_CountsLossesAndHighlightsTheBox_WinResetsIt_PlaysCountedPerStart_BestStarsKept()
	{
		Open("1-2");
		// Each loss is followed by a replay; one loss leaves the supply box highlight off, and the
		// second turns it on.
		Lose();
		Host.Do("click ReplayButton");
		Host.Do("wait 3");
		Assert.Equal(1, Gpm.consecutiveLostGames);
		Assert.False(Active("SupplyBoxHighlight"));
		Lose();
		Host.Do("click ReplayButton");
		Host.Do("wait 3");
		Assert.Equal(2, Prefs.GetPlayerConsecutiveLostForLevel(1, 2));
		Assert.True(Active("SupplyBoxHighlight"));
		// There are three plays: the first open plus two replays, counted per start; level 2-1 was
		// never opened, so it stays at 0.
		Assert.Equal(3, Prefs.GetTotalPlaysForLevel(1, 2));
		Assert.Equal(0, Prefs.GetTotalPlaysForLevel(2, 1));
		Win();
		Assert.Equal(0, Prefs.GetPlayerConsecutiveLostForLevel(1, 2));
		Assert.Equal(0, Prefs.playWonFirstAttempt);        // won on the third play

		// A lower score later keeps the best stars; world and total stars add up the levels.
		Host.Do("click ReplayButton");
		Host.Do("wait 3");
		// This win uses 8 ink and leaves 20%, so it earns 1 star, while the stored best for 1-2
		// stays 3.
		Win("-2.5,2 -0.5,2 1.5,2 2.5,2 2.5,1 1.5,1 0.5,1 0.5,1");
		Assert.Equal(1, Gpm.simulationResultStars);
		Assert.Equal(3, Prefs.GetPlayerStarsForWorldLevel(1, 2));
		Host.Do("scene " + LevelScene.SceneName(1, 1));
		Host.Do("wait 2");
		// On 1-1 a 5-ink stroke leaves 50%, worth 2 stars, so world 1 and the total sum to 3 + 2 =
		// 5.
		Win("-2.5,2 -1.5,2 -0.5,2 0.5,2 1.5,2 2.5,2 2.5,2");
		Assert.Equal(2, Prefs.GetPlayerStarsForWorldLevel(1, 1));
		Assert.Equal(5, Prefs.GetPlayerStarsForWorld(1));
		Assert.Equal(5, Prefs.playerTotalStars);
		Assert.Empty(Engine.exceptions);
	}

	// Next: the next level's scene; the world map when the next level holds a box (1-3) or is in the next world (after 1-4,
	// with an interstitial on level 4), or when there is no next level (2-2).
	[Theory]
	[InlineData("1-1", "TC_WorldLevelPlay1-2", -1, 1, false)]
	[InlineData("1-2", "TC5World", 0, 1, false)]
	[InlineData("1-4", "TC5World", 1, 2, true)]
	[InlineData("2-2", "TC5World", -1, 1, false)]
	public void NextGoesToTheNextLevelOrTheWorldMap(string level, string scene, int currentWorldIdx, int bestWorld, bool interstitial)
	{
		Open(level);
		// Win's default line uses 1 ink, so every row succeeds.
		Win();
		Assert.True(Gpm.simulationResultSuccess);
		Host.Do("click NextButton");
		Host.Do("wait 3");
		Assert.Equal(scene, SceneManager.GetActiveScene().name);
		Assert.Equal(bestWorld, Prefs.bestWorld);
		// A currentWorldIdx of -1 skips this check, as in the 1-1 and 2-2 rows.
		if (currentWorldIdx >= 0) Assert.Equal(currentWorldIdx, Prefs.currentWorldIdx);
		// Finishing 1-4 sets world 2's current level to 1.
		if (level == "1-4") Assert.Equal(1, Prefs.GetPlayerCurrentLevelInWorld(2));
		Assert.Equal(interstitial, Host.Log.Any(l => l.Contains("showing InterstitialAd")));
		Assert.Empty(Engine.exceptions);
	}

	// Level 1-1: 10 ink, 3 lines. Rules of DrawerManager/DrawerPolygon as the level uses them.
	[Fact]
	public void Drawing_CountsInkAndLines_ObstacleRefusesPoints_OutsideEndsTheLine_PauseAndReset_LinesRunOut()
	{
		Open("1-1");
		// The stroke -2 to 2 costs 4 ink, leaving 60%, and uses one of 3 lines.
		Host.Do("draw -2,2 -1,2 0,2 1,2 2,2 2,2");
		Assert.Equal(4f, Gpm.drawerManager.totalInkUsed, 3);
		Assert.Equal(60f, Gpm.totalInkRemainingPercent, 2);
		Assert.Equal((1, 2), (Gpm.linesUsed, Gpm.linesRemaining));
		Assert.Equal("2", Find("UI/TopBar/Lines").GetComponent<UnityEngine.UI.Text>().text);

		Host.Do("draw -2,0 -1,0 0,0 1,0 1,0");            // the rock at 0,0 refuses the rest of the stroke
		Assert.Contains(Host.Log, l => l.EndsWith("drawer-line-collision-noend"));
		// Only the segment before the rock counts, -2 to -1, so 4 + 1 = 5 ink.
		Assert.Equal(5f, Gpm.drawerManager.totalInkUsed, 3);
		Host.Do("draw -2,-2 -1,-2 -1,-4 -1,-4");           // y -4 is outside the area: the line ends there
		Assert.Contains(Host.Log, l => l.EndsWith("drawer-line-collision-end"));
		Assert.Equal((3, 0), (Gpm.linesUsed, Gpm.linesRemaining));
		Assert.True(Gpm.isPlayingSimulation);              // no line left: drawing over starts the simulation

		// Reopening the level restores full ink and lines for the pause checks.
		Open("1-1");
		Gpm.PauseDraw(true);
		Host.Do("draw -2,2 -1,2 0,2 0,2");
		Assert.Equal(0, Gpm.drawerManager.totalLinesUsed);
		Gpm.PauseDraw(false);
		Host.Do("draw -2,2 -1,2 0,2 0,2");
		// ResetAllDrawers takes back the line just drawn: 0 ink used, 100% left and all 3 lines.
		Host.Do("call GamePlay/DrawerManager DrawerManager.ResetAllDrawers");
		Assert.Equal((0f, 100f, 3), (Gpm.drawerManager.totalInkUsed, Gpm.totalInkRemainingPercent, Gpm.linesRemaining));
		Assert.False(Gpm.isPlayingSimulation);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void DrawerWithError_ATapThenALine_ChargesOnlyTheLine()
	{
		Open("1-1");
		Gpm.drawerManager.drawerPrefab = Engine.Prefab("DrawerWithError", typeof(DrawerPolygonWithError)).GetComponent<Drawer>();
		Host.Do("call GamePlay/DrawerManager DrawerManager.ResetAllDrawers");
		Host.Do("draw -2,2 -2,2");          // a tap: one point, so the line is cleared
		Host.Do("draw 0,2 1,2 1,2");
		// The tap charges nothing and the stroke from 0 to 1 charges 1, so the total is 1.
		Assert.Equal(1f, Gpm.drawerManager.totalInkUsed, 3);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void InkOver_EndsTheFirstLine_StartsTheSimulation_TimeScaleRamps()
	{
		Open("1-1");
		// Ink runs out during the third segment, so 0% is left, one star remains, and the one line
		// ends and starts the simulation.
		Host.Do("draw -2.5,2 2.5,2 2.5,1 -2.5,1 -2.5,0.5 -2.5,0.5");   // 5 + 1 + 5 > 10 ink
		Assert.Equal(1, Prefs.inkCleared1Line);
		Assert.Equal(1, Gpm.drawerManager.totalLinesUsed);
		Assert.Equal(0f, Gpm.totalInkRemainingPercent);
		Assert.Equal(1, Gpm.maxStarsToEarn);
		Assert.True(Gpm.isPlayingSimulation);
		var scales = new List<float>();
		for (int i = 0; i < 30; i++) { Host.Do("frames 1"); scales.Add(Time.timeScale); }
		// Zero values are dropped from the per-frame samples of timeScale, leaving steps of 0.2 up
		// to 1.
		Assert.Equal(new[] { 0.2f, 0.4f, 0.6f, 0.8f, 1f }, scales.Where(s => s > 0).Select(s => (float)System.Math.Round(s, 2)).Distinct().ToArray());
		// The stored total is 11, the full drawn length of 5 + 1 + 5, not the 10 the level
		// allowed.
		Assert.Equal(11, Prefs.playerTotalInkUsed);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void ItemsSpinningEitherWayStillMove_TheRunWaits()
	{
		Open("1-1");
		Host.Do("call PlayControls GamePlayManagerTools.PlaySimulation");
		Host.Do("wait 1.5");
		// The Food only spins and the produced item's body is turned off, yet after 6 the run has
		// not completed, unlike "settled" in SuccessRule, where the same switch on an untouched
		// Food ends it.
		Find("Food").GetComponent<Rigidbody2D>().angularVelocity = -100;   // clockwise, in place
		Host.Do("call " + Produced() + " TCGameItem.DisableRigidbody");
		Host.Do("wait 6");
		Assert.False(Gpm.simulationCompleted);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void Producer_MakesItsQueuedFoodInTheSimulation_CannonProducesWhatItAte_IgnoresItsOwnFood()
	{
		Open("1-1");
		var fridge = Find("Fridge").GetComponent<TCGameRoleProducer>();
		Host.Do("wait 1");
		// Nothing is produced before play; the fridge works as soon as play starts and is done,
		// with one item made, by the 1.5 wait.
		Assert.Equal(0, Find("GamePlay/Produced").transform.childCount);
		Host.Do("call PlayControls GamePlayManagerTools.PlaySimulation");
		Assert.True(fridge.IsWorking());
		Host.Do("wait 1.5");
		Assert.False(fridge.IsWorking());
		var food = Find(Produced()).GetComponent<TCGameRoleFood>();
		Assert.Equal(1, Find("GamePlay/Produced").transform.childCount);
		Assert.Equal(fridge, food.originProducer);
		// The fridge's food moves along -y at a speed of 1.
		Assert.Equal(new Vector2(0, -1), food.gameItem.rigidbody2D.velocity);

		var cannon = Find("Cannon").GetComponent<TCGameRoleProducer>();
		Host.Do("trigger " + Produced() + " Cannon/Helper/EatZone enter");
		Assert.True(cannon.IsWorking());
		Host.Do("wait 1");
		var thrown = Find(Produced()).GetComponent<TCGameRoleFood>();
		// The cannon throws the same food type it ate, with itself as the origin.
		Assert.Equal((cannon, food.foodObject), (thrown.originProducer, thrown.foodObject));
		// Feeding the cannon its own thrown food leaves that food unconsumed.
		Host.Do("trigger " + Produced() + " Cannon/Helper/EatZone enter");
		Host.Do("wait 1");
		Assert.False(thrown.IsConsumed());
		Assert.Empty(Engine.exceptions);
	}
}
