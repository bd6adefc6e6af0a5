// Level scenes "TC_WorldLevelPlay{world}-{level}", one per configured level from one builder; only the level config varies
// (ink, lines, thresholds, world colours, the world's animal and its food; level 1-1 adds HelpPointerScript_1_1 and the tutorial flag).
// World layout (camera size 5): draw area x -2.7..2.7, y -3..3 with a "Rock" (obstacle) at 0,0 (1 x 0.5); the producer "Fridge"
// (its food lands in GamePlay/Produced) and a "Food" above the area; the "Animal" (required) and the "Cannon" (not required) below it,
// each with Helper/OpenZone and Helper/EatZone.
using com.lantavik.gamemgmt;
using com.lantavik.tools;
using com.lantavik.tools.animation;
using com.lantavik.travelchef;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using B = ExampleHost.Build;
using GenericModal = com.lantavik.travelchef.GenericModal;

namespace ExampleHost
{
	/// <summary>
	/// Builds every object of one level scene through Build: the UI canvas, the GamePlay root with
	/// its manager, the drawer and the clues, then the items as scene roots. It wires them together
	/// through field assignments and persistent listeners.
	/// </summary>
	public static class LevelScene
	{
		/// <summary>
		/// Plain concatenation with no padding, so world 2, level 3 gives "TC_WorldLevelPlay2-3"
		/// and world 10, level 1 gives "TC_WorldLevelPlay10-1".
		/// </summary>
		public static string SceneName(int world, int level) { return "TC_WorldLevelPlay" + world + "-" + level; }

		/// <summary>
		/// Static cache filled lazily by DrawerPrefab, so every level built in the same run shares
		/// one drawer prefab.
		/// </summary>
		static GameObject drawerPrefab;

		public static void Build(int world, int level)
		{
			WorldLevelScriptableObject config = Config.Level(world, level);
			// Cycles through the world's animals by level. With 3 animals, level 1 takes index 0,
			// level 3 index 2 and level 4 index 0 again. Level must be at least 1: C# remainder
			// keeps the dividend's sign, so level 0 would give index -1. An empty animals array
			// divides by zero.
			AnimalScriptableObject animal = config.world.animals[(level - 1) % config.world.animals.Length];
			// Only the animal's first food is used, and an empty food array throws. This one food
			// feeds the fridge, the "Food" item and the animal's nutrient capacity.
			FoodScriptableObject food = animal.food[0];

			// The level scene carries its own autoloader set to Scenes.Boot, the same as the menu
			// scenes.
			MenuScenes.Autoloader();
			GameObject mainCamera = B.Obj("Main Camera", null, typeof(Camera));
			mainCamera.tag = "MainCamera";
			// Pulled back to z -10 so the items at z 0 lie in front of it.
			mainCamera.transform.position = new Vector3(0, 0, -10);

			// ---- UI: top bar, bottom bar, boosters, play button, magnifier, nutrients bar, modals ----
			Transform ui = B.UI("UI").transform;
			TopBar topBar = TopBarUI(ui);
			var bottomBar = B.Add<BottomBar>(B.UI("BottomBar", ui));
			// A one-element array: only the bar's background takes the world colour.
			bottomBar.worldColorImages = new[] { B.Image("BottomBarBG", bottomBar.transform) };
			bottomBar.supplyBoxButton = B.Button("SupplyBoxButton", bottomBar.transform, null, null);
			bottomBar.supplyBoxHighlight = B.UI("SupplyBoxHighlight", bottomBar.supplyBoxButton.transform);
			// Both boosters are plain buttons with a Count text. They are handed to the
			// GamePlayManager below, so they must exist before it is set up.
			GameObject inkBooster = Booster("InkBooster", bottomBar.transform), lineBooster = Booster("LineBooster", bottomBar.transform);

			var playTools = B.Add<GamePlayManagerTools>(B.UI("PlayControls", ui));
			Button playButton = B.Button("PlayButton", playTools.transform, playTools, "PlaySimulation");
			playButton.transform.position = new Vector3(2.2f, -4.5f, 0);
			// The three listeners decide the play button's visibility. The manager tools show it
			// through onEnablePlayButton and hide it through onDisablePlayButton or when the
			// simulation starts.
			playTools.onEnablePlayButton.AddPersistentListener(playButton.gameObject, "SetActive", true);
			playTools.onDisablePlayButton.AddPersistentListener(playButton.gameObject, "SetActive", false);
			playTools.onPlaySimulation.AddPersistentListener(playButton.gameObject, "SetActive", false);
			// Starts hidden, so it appears only once onEnablePlayButton fires.
			playButton.gameObject.SetActive(false);

			var zoomUI = B.Add<CameraZoomUI>(B.UI("CameraZoomUI", ui));
			zoomUI.magnifier = B.Image("Magnifier", zoomUI.transform).gameObject;

			var bar = B.Add<TCGameNutrientsBar>(B.UI("NutrientsBar", ui));
			bar.barImage = B.Image("Fill", bar.transform);
			bar.barImage.fillAmount = 0.1f; // the bar fills from here
			// Both transitions out of "shown" test completed and differ only in failed. With
			// completed true, failed false goes to "complete" and failed true goes to "failed".
			B.Animator(bar.gameObject, new RuntimeAnimatorController("NutrientsBar")
				.State("hidden", 0.1f).To("shown").When("available", true)
				.State("shown", 0.3f).To("complete").When("completed", true).When("failed", false).To("failed").When("completed", true).When("failed", true)
				.State("complete", 0.5f).State("failed", 0.5f), true);

			TCEndGameModal endGame = EndGameModal(ui);
			// The level builds its own use-supply-box and cheat modals under its UI canvas. The
			// supply box keeps the uid "useSupplyBox" that ModalsScene also uses.
			GenericModal useBox = ModalsScene.SupplyBox(ui, "UseSupplyBoxModal", "useSupplyBox", true);
			topBar.cheatModal = ModalsScene.Cheat(ui);
			// The supply box button pauses drawing and opens the clue modal; closing it resumes drawing.
			bottomBar.supplyBoxButton.onClick.AddPersistentListener(playTools, "PauseDrawing");
			bottomBar.supplyBoxButton.onClick.AddPersistentListener(useBox, "DoModalOpen");
			// The listener hangs on onCloseComplete, so drawing resumes only after the closing
			// clip has finished.
			useBox.onCloseComplete.AddPersistentListener(playTools, "UnpauseDrawing");

			// ---- Gameplay: manager, drawer manager, clues ----
			GameObject root = B.Obj("GamePlay");
			var gpm = root.AddComponent<GamePlayManager>();
			gpm.levelConfig = config;
			gpm.inkBoosterGO = inkBooster; gpm.lineBoosterGO = lineBooster;
			gpm.bottomBar = bottomBar; gpm.endGameModal = endGame;
			gpm.particlesTransform = B.Obj("Particles", root.transform).transform;
			// Container for food the producers spawn at play time, keeping it under GamePlay.
			gpm.foodTransform = B.Obj("Produced", root.transform).transform;
			gpm.destroyAreaSprite = B.Sprite("DestroyArea", root.transform, 12, 16);
			gpm.cameraZoom = B.Obj("ZoomCamera", root.transform, typeof(Camera)).GetComponent<Camera>();
			// An orthographic size is half the visible height, so size 1 shows 2 units against the
			// 10 units of size 5, a fivefold zoom.
			gpm.cameraZoom.orthographicSize = 1;
			gpm.cameraZoomManager = B.Add<CameraZoomManager>(gpm.cameraZoom.gameObject);

			var drawer = B.Add<DrawerManager>(B.Obj("DrawerManager", root.transform), d => d.debug = true);
			// All drawn lines come from the single cached DrawerPolygon prefab.
			drawer.drawerPrefab = DrawerPrefab().GetComponent<DrawerPolygon>();
			drawer.drawArea = B.Obj("DrawArea", root.transform, typeof(BoxCollider2D)).transform;
			drawer.drawArea.GetComponent<BoxCollider2D>().size = new Vector2(5.4f, 6f);
			// As a trigger it only reports overlaps and never pushes bodies, so it marks the
			// drawing area without blocking falling food.
			drawer.drawArea.GetComponent<BoxCollider2D>().isTrigger = true;

			// Only world 1, level 1 counts as the first level; the play button is passed so the
			// hints can point at it.
			Clues(root.transform, level == 1 && world == 1, playButton.transform);

			// ---- Items: scene roots, so paths stay short ("Animal/Helper/EatZone") ----
			var fridge = Item("Fridge", null, new Vector2(-1.5f, 4.2f), typeof(BoxCollider2D), typeof(TCGameRoleProducer)).GetComponent<TCGameRoleProducer>();
			fridge.foodObject = food;
			fridge.spawnPoint = B.Obj("SpawnPoint", fridge.transform).transform;
			// The spawn point sits half a unit below the fridge's centre, and the force of (0, -1)
			// sends the food straight down.
			fridge.spawnPoint.localPosition = new Vector3(0, -0.5f, 0);
			fridge.produceForce = new Vector2(0, -1);

			// Item already gives it a TCGameItem and a placeholder SpriteRenderer. MakeFood then
			// replaces the sprite with the food image and skips a second TCGameItem.
			MakeFood(Item("Food", null, new Vector2(1.5f, 4.2f)), food);

			var rock = Item("Rock", null, Vector2.zero, typeof(BoxCollider2D), typeof(TCGameRoleScenery));
			// A solid (non-trigger) 1 x 0.5 box, so food bounces off it.
			rock.GetComponent<BoxCollider2D>().size = new Vector2(1f, 0.5f);

			TCGameRoleConsumer consumer = Consumer("Animal", null, new Vector2(1.5f, -4.2f), true);
			consumer.animalObject = animal;
			// Twice the food's nutrientsAmount: a food worth 10 gives a capacity of 20.
			consumer.nutrientsCapacity = food.nutrientsAmount * 2;
			consumer.nutrientsBar = bar;
			var tooltip = B.Add<TCGameTooltip>(B.Obj("Tooltip", consumer.transform));
			// The tooltip floats 1.2 units above the animal's centre.
			tooltip.transform.localPosition = new Vector3(0, 1.2f, 0);
			tooltip.isConsume = true;
			tooltip.content = B.Obj("Content", tooltip.transform).transform;
			tooltip.food1 = B.Sprite("FoodImage", tooltip.content, 0.5f, 0.5f);
			// The content hides as soon as drawing starts or the simulation plays, so it shows
			// only before the first stroke.
			tooltip.onStartDrawing.AddPersistentListener(tooltip.content.gameObject, "SetActive", false);
			tooltip.onPlaySimulation.AddPersistentListener(tooltip.content.gameObject, "SetActive", false);

			// Not required: feeding it makes its own producer throw the same food again (cannon mode).
			TCGameRoleConsumer cannon = Consumer("Cannon", null, new Vector2(-1.5f, -4.2f), false);
			// Built with animated false, so the cannon gets no animator or AnimatorTools.
			cannon.cannonMode = true;
			cannon.allowAnyFood = true;
			var cannonProducer = cannon.gameObject.AddComponent<TCGameRoleProducer>();
			// Zero initial items, so nothing waits in it at start and it sets no foodObject of its
			// own. The force (2, 2) points up and to the right at 45 degrees.
			cannonProducer.initialItems = 0;
			cannonProducer.produceForce = new Vector2(2, 2);
		}

		/// <summary>A food prefab (the config's foodPrefabObject): what the producers instantiate.</summary>
		public static GameObject FoodPrefab(FoodScriptableObject food)
		{
			// The prefab is named after the food's id, and MakeFood gives it the same components
			// as the in-scene "Food" item.
			GameObject go = Engine.Prefab("Food-" + food.id);
			MakeFood(go, food);
			return go;
		}

		/// <summary>
		/// SpriteRenderer and TCGameItem are added only when missing, because Item may already have
		/// put them there. Rigidbody2D, the 0.25-radius (0.5-wide) CircleCollider2D and
		/// TCGameRoleFood are added unconditionally, so each object should pass through here once.
		/// </summary>
		static void MakeFood(GameObject go, FoodScriptableObject food)
		{
			if (go.GetComponent<SpriteRenderer>() == null) go.AddComponent<SpriteRenderer>();
			go.GetComponent<SpriteRenderer>().sprite = food.foodImage;
			go.AddComponent<Rigidbody2D>();
			go.AddComponent<CircleCollider2D>().radius = 0.25f;
			if (go.GetComponent<TCGameItem>() == null) go.AddComponent<TCGameItem>();
			go.AddComponent<TCGameRoleFood>().foodObject = food;
		}

		static GameObject DrawerPrefab()
		{
			// Created and configured on first use; later calls return the same object with its 0.1
			// diameter.
			if (drawerPrefab == null)
			{
				drawerPrefab = Engine.Prefab("Drawer", typeof(DrawerPolygon));
				drawerPrefab.GetComponent<DrawerPolygon>().diameter = 0.1f;
			}
			return drawerPrefab;
		}

		/// <summary>
		/// Every item gets a TCGameItem in debug mode plus the listed components in order. The
		/// Vector2 position leaves z at 0. A placeholder sprite named after the item is added only
		/// when none of the components brought a SpriteRenderer.
		/// </summary>
		static GameObject Item(string name, Transform parent, Vector2 position, params System.Type[] components)
		{
			GameObject go = B.Obj(name, parent, typeof(TCGameItem));
			go.GetComponent<TCGameItem>().debugMode = true;
			foreach (var t in components) go.AddComponent(t);
			go.transform.position = position;
			if (go.GetComponent<SpriteRenderer>() == null) go.AddComponent<SpriteRenderer>().sprite = Sprite.Placeholder(name);
			return go;
		}

		/// <summary>An animal: body collider, a still rigidbody, the mouth's animator states, and its helper zones (open, eat).</summary>
		static TCGameRoleConsumer Consumer(string name, Transform parent, Vector2 position, bool animated)
		{
			GameObject go = Item(name, parent, position, typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(TCGameRoleConsumer));
			// Kinematic, so gravity and hits leave the animal in place while its collider still
			// takes part in contacts.
			go.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
			var consumer = go.GetComponent<TCGameRoleConsumer>();
			consumer.mouthPosition = B.Obj("Mouth", go.transform).transform;
			consumer.eatSounds = new[] { ServicesSetup.Eat };
			consumer.killSounds = new[] { ServicesSetup.Kill };
			// The mouth sits 0.4 above the centre, where the eat zone below is placed too.
			consumer.mouthPosition.localPosition = new Vector3(0, 0.4f, 0);
			if (animated)
			{
				// "close" returns to "idle", and "eat" calls PlayEatSound at its start before
				// going back to idle. "full" and "fail" have no end transition, and "fail" calls
				// OnFailComplete at 0.9 s of its 1 s.
				B.Animator(go, new RuntimeAnimatorController(name)
					.State("idle", 1f, true).State("open", 0.25f).State("close", 0.25f).OnEnd("idle")
					.State("eat", 0.5f).Event(0f, "PlayEatSound").OnEnd("idle").State("full", 1f).State("fail", 1f).Event(0.9f, "OnFailComplete"), true);
				go.AddComponent<AnimatorTools>();
			}
			Transform helper = B.Obj("Helper", go.transform, typeof(TCGameRoleConsumerHelper)).transform;
			// The open zone (radius 1.5) is centred on the animal. The eat zone (radius 0.4) is
			// centred on the mouth, 0.4 up.
			Zone(helper, "OpenZone", TCGameRoleConsumerHelperZone.Zone.Open, 1.5f);
			Zone(helper, "EatZone", TCGameRoleConsumerHelperZone.Zone.Eat, 0.4f).transform.localPosition = new Vector3(0, 0.4f, 0);
			return consumer;
		}

		static GameObject Zone(Transform helper, string name, TCGameRoleConsumerHelperZone.Zone zone, float radius)
		{
			GameObject go = B.Obj(name, helper, typeof(CircleCollider2D), typeof(TCGameRoleConsumerHelperZone));
			// If the settings name no defined layer, NameToLayer returns -1, which lies outside
			// the 0..31 range a GameObject layer accepts.
			go.layer = LayerMask.NameToLayer(GamePlayManager.Settings.consumerHelperLayer);
			go.GetComponent<CircleCollider2D>().radius = radius;
			// A trigger, so food passes through the zone while the overlap is still reported.
			go.GetComponent<CircleCollider2D>().isTrigger = true;
			go.GetComponent<TCGameRoleConsumerHelperZone>().zone = zone;
			return go;
		}

		/// <summary>GamePlayBoot with the hand (HelpPointer), the tutorial lines and, in level 1-1, the hint loop of HelpPointerScript_1_1.</summary>
		static void Clues(Transform root, bool firstLevel, Transform playButton)
		{
			var boot = B.Add<GamePlayBoot>(B.Obj("GamePlayBoot", root));
			// Only level 1-1 gets HelpPointerScript_1_1 and the seven hint points. Other levels
			// leave boot.pointsContent untouched.
			if (firstLevel)
			{
				var hint = B.Add<HelpPointerScript_1_1>(B.Obj("HelpPointerScript_1_1", boot.transform));
				hint.customPoint1 = playButton;
				boot.pointsContent = Points("HintPoints", boot.transform, new Vector2(-2, 2), new Vector2(0, 1.5f), new Vector2(2, 1),
					new Vector2(-2, -1), new Vector2(-1, -1.5f), new Vector2(0, -2), new Vector2(1, -2.5f)).gameObject;
			}
			var tutorial = B.Add<HelpPointerScriptTutorial>(B.Obj("Tutorial", boot.transform));
			// The tutorial object exists in every level but shows its tutorial only in 1-1. The
			// play button and magnifier flags are on everywhere.
			tutorial.showTutorial = firstLevel;
			tutorial.showPlayButton = true;
			tutorial.showMagnifierTutorial = true;
			tutorial.playButtonTransform = playButton;
			// Line1 steps down from (-2, 2.5) to (2, 0.5) in five points, and Line2 has two
			// points.
			tutorial.line1PointsTransform = Points("Line1", tutorial.transform, new Vector2(-2, 2.5f), new Vector2(-1, 2), new Vector2(0, 1.5f), new Vector2(1, 1), new Vector2(2, 0.5f));
			tutorial.line2PointsTransform = Points("Line2", tutorial.transform, new Vector2(-2, -1.5f), new Vector2(-1, -2));

			var pointer = B.Add<HelpPointer>(B.Obj("HelpPointer", boot.transform));
			pointer.unescaledTime = true;
			pointer.container = B.Obj("Container", pointer.transform);
			pointer.spriteHand = B.Sprite("Hand", pointer.container.transform);
			pointer.spriteHandDrag = B.Sprite("HandDrag", pointer.container.transform);
			// The trail is a child of the drag hand, so it moves with that hand.
			B.Obj("Trail", pointer.spriteHandDrag.transform, typeof(TrailRenderer));
			pointer.loaderImage = B.Image("Loader", pointer.container.transform);
			pointer.demoMagnifier = (RectTransform)B.UI("DemoMagnifier", pointer.container.transform).transform;
			// Triggers walk idle → tapAndHold → magnifier → idle. No transition leaves tapAndHold
			// straight back to idle.
			B.Animator(pointer.gameObject, new RuntimeAnimatorController("HelpPointer")
				.State("idle", 0.1f).To("tapAndHold").WhenTrigger("TapAndHoldStart")
				.State("tapAndHold", 0.5f).To("magnifier").WhenTrigger("TapAndHoldMagnifier")
				.State("magnifier", 0.5f).To("idle").WhenTrigger("DisableMagnifier"), true);
		}

		static Transform Points(string name, Transform parent, params Vector2[] points)
		{
			Transform t = B.Obj(name, parent).transform;
			// Children are named P1, P2 and so on from 1, and placed through transform.position,
			// so the coordinates are world coordinates. An empty list yields an empty container.
			for (int i = 0; i < points.Length; i++) B.Obj("P" + (i + 1), t).transform.position = points[i];
			return t;
		}

		static TopBar TopBarUI(Transform ui)
		{
			// The top bar carries a GamePlayManagerTools of its own, separate from the one on
			// PlayControls.
			GameObject go = B.UI("TopBar", ui, typeof(GamePlayManagerTools), typeof(TopBar));
			var topBar = go.GetComponent<TopBar>();
			topBar.numberOfLinesText = B.Text("Lines", go.transform);
			topBar.levelText = B.Text("Level", go.transform);
			topBar.fillBarImage = B.Image("InkFill", go.transform);
			topBar.worldFlagImage = B.Image("Flag", go.transform);
			topBar.starLostAnimation = StarTween("StarLost", go.transform);
			topBar.starLostSound = ServicesSetup.StarLost;
			topBar.star1BlockRect = (RectTransform)B.UI("Star1Block", go.transform).transform;
			topBar.star2BlockRect = (RectTransform)B.UI("Star2Block", go.transform).transform;
			topBar.star3BlockRect = (RectTransform)B.UI("Star3Block", go.transform).transform;
			// Each star tween lives inside its star block, while StarLost sits directly on the
			// bar.
			topBar.star1Animation = StarTween("Star1", topBar.star1BlockRect);
			topBar.star2Animation = StarTween("Star2", topBar.star2BlockRect);
			topBar.star3Animation = StarTween("Star3", topBar.star3BlockRect);
			B.Button("CheatButton", go.transform, topBar, "OnCheatClick");
			// Only Start, PlaySimulation and EndSimulation drive transitions. StartDrawing,
			// LineConsumed and NumberOfLines (starting at 0) are declared with no transition using
			// them.
			B.Animator(go, new RuntimeAnimatorController("TopBar")
				.State("hidden", 0.1f).To("drawing").WhenTrigger("Start")
				.State("drawing", 0.3f).To("simulation").WhenTrigger("PlaySimulation")
				.State("simulation", 0.3f).To("ended").WhenTrigger("EndSimulation").State("ended", 0.3f)
				.TriggerParam("StartDrawing").TriggerParam("LineConsumed").Param("NumberOfLines", 0), true);
			return topBar;
		}

		static DOTweenAnimation StarTween(string name, Transform parent)
		{
			return B.Add<DOTweenAnimation>(B.Image(name, parent).gameObject, a =>
			{
				// isIndependentUpdate lets the DOTween tween ignore Time.timeScale. The tween's
				// type is not set here, only its 0.3 s duration and zero end value.
				a.isIndependentUpdate = true; a.duration = 0.3f; a.endValueV3 = Vector3.zero;
			});
		}

		static GameObject Booster(string name, Transform parent)
		{
			GameObject go = B.Button(name, parent, null, null).gameObject;
			B.Text("Count", go.transform);
			return go;
		}

		static TCEndGameModal EndGameModal(Transform ui)
		{
			GenericModal modal = ModalBuilders.Modal("EndGameModal", ui, "endGame");
			modal.canBeClosed = false;
			// DestroyImmediate removes the button at once instead of at the end of the frame. Find
			// needs the "Close" child that ModalBuilders.Modal adds; without it, .gameObject
			// throws.
			Object.DestroyImmediate(modal.rectContainer.Find("Close").gameObject);   // the end screen has no close button
			// The stars show one by one while the modal opens (OnStarShow events of its open clip).
			AnimationClip opening = modal.GetComponent<Animator>().runtimeAnimatorController.layers[0].states.Find(s => s.name == "opening").clip;
			// With OpenSeconds 0.25 the events fall at 0.0625, 0.125 and 0.1875 s for stars 1, 2
			// and 3, all before the clip ends at 0.25.
			for (int i = 1; i <= 3; i++) opening.AddEvent(new AnimationEvent { time = ModalBuilders.OpenSeconds * i / 4, functionName = "OnStarShow", intParameter = i });
			var end = modal.gameObject.AddComponent<TCEndGameModal>();
			Transform c = modal.rectContainer;
			end.starsColor = new Image[3]; end.starsEmpty = new Image[3]; end.starsTexts = new Text[3];
			for (int i = 0; i < 3; i++)
			{
				end.starsEmpty[i] = B.Image("StarEmpty" + (i + 1), c);
				end.starsColor[i] = B.Image("Star" + (i + 1), c);
				// Index 0, 1 and 2 get "Good", "Great" and "Perfect".
				end.starsTexts[i] = B.Text("StarsText" + (i + 1), c, new[] { "Good", "Great", "Perfect" }[i]);
			}
			end.panelSuccess = B.UI("PanelSuccess", c);
			end.buttonNextLevel = B.Button("NextButton", end.panelSuccess.transform, null, null);
			end.panelFail = B.UI("PanelFail", c);
			end.panelPromo = B.UI("PanelPromo", c);
			B.Button("PromoButton", end.panelPromo.transform, end, "OnMobilePromoClick");
			end.pleaseWaitPanel = B.UI("PleaseWait", c);
			// Hidden at build time, while the other panels keep their default active state.
			end.pleaseWaitPanel.SetActive(false);
			// Besides idle and fail, the chef has states named "1", "2" and "3", none with
			// transitions here.
			end.chefAnimator = B.Animator(B.UI("Chef", c), new RuntimeAnimatorController("Chef")
				.State("idle", 1f, true).State("fail", 1f).State("1", 1f).State("2", 1f).State("3", 1f), true);
			B.Button("ReplayButton", c, end, "OnReplayClick");
			B.Button("MenuButton", c, end, "OnMenuClick");
			end.bestiaryBubble = B.UI("BestiaryBubble", c);
			end.bestiaryBubbleText = B.Text("NewAnimals", end.bestiaryBubble.transform);
			B.Button("BestiaryButton", c, end, "OnBestiaryClick");
			end.helpObject = B.UI("Help", c);
			end.helpBubbleText = B.Text("Boxes", end.helpObject.transform);
			end.useHelpObject = B.Button("HelpButton", end.helpObject.transform, end, "OnHelpClick").gameObject;
			end.getHelpObject = B.Button("GetHelpButton", end.helpObject.transform, end, "OnGetHelpClick").gameObject;
			return end;
		}
	}
}
