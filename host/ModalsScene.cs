// Scene "TC2ModalsScene": TravelChefModalsManager and the modals the game opens by name (uid): settings, achievements,
// bestiary (with its view-animal modal, opened from an animal's photo, linked so the book hides behind it), rateMe,
// videoViewed, getSupplyBox, useSupplyBox, cheat. The builders of the single modals are shared with the boot scene
// (BootModals) and the level scenes (Cheat). TravelChefModalsManagerTools on the manager relays inspector calls.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using B = ExampleHost.Build;
using UnityEngine.UI;
using com.lantavik.ui;
using com.lantavik.travelchef;
using GenericModal = com.lantavik.travelchef.GenericModal;

namespace ExampleHost
{
	/// <summary>
	/// Builds the modals scene and the single modals that other scenes reuse. Each modal comes from
	/// ModalBuilders.Modal, with its script added on the same object and its content placed in
	/// rectContainer.
	/// </summary>
	public static class ModalsScene
	{
		public static void Build()
		{
			var canvas = B.UI("ModalsCanvas").transform;
			// The view-animal modal is built first because the bestiary's slots and its link need
			// it.
			var view = ViewAnimal(canvas);
			var bestiary = Bestiary(canvas, view);
			// view.modal is assigned inside ViewAnimal, so this line depends on that call. The
			// view modal is not in the manager's list below and is reached through this link.
			bestiary.linkedGenericModals.Add(view.modal);
			var modals = new List<GenericModal>
			{
				Settings(canvas), Achievements(canvas), bestiary, RateMe(canvas).GetComponent<GenericModal>(), VideoViewed(canvas).modal,
				SupplyBox(canvas, "GetSupplyBox", "getSupplyBox", false), SupplyBox(canvas, "UseSupplyBox", "useSupplyBox", true), Cheat(canvas).GetComponent<GenericModal>(),
			};
			// The manager sits at the scene root next to its Tools component; the lambda sets the
			// list once the component exists.
			B.Add<TravelChefModalsManager>(B.Obj("ModalsManager", null, typeof(TravelChefModalsManagerTools)), m => { m.debugMode = true; m.modals = modals; });
		}

		// ---------------- modals shared with other scenes ----------------
		/// <summary>TCSettingsModal (its Initialize runs on each open) with the music, sounds and vibration toggles; a tap on a toggle's Switch switches it.</summary>
		public static GenericModal Settings(Transform parent)
		{
			var modal = ModalBuilders.Modal("Settings", parent, "settings");
			var settings = modal.gameObject.AddComponent<TCSettingsModal>();
			settings.musicToggle = Toggle("Music", modal.rectContainer);
			settings.soundsToggle = Toggle("Sounds", modal.rectContainer);
			settings.vibrationToggle = Toggle("Vibration", modal.rectContainer);
			// vibrationGO is the toggle's own object, so showing or hiding it takes the whole
			// vibration row.
			settings.vibrationGO = settings.vibrationToggle.gameObject;
			return modal;
		}

		/// <summary>A GenericToggle whose nested Switch button relays its tap through GenericToggleChild.</summary>
		static GenericToggle Toggle(string name, Transform parent)
		{
			var go = B.UI(name, parent);
			// The toggle animator runs in unscaled time like the modals, so it still switches
			// while the game is paused.
			B.Animator(go, new RuntimeAnimatorController("Toggle")
				.State("close", 1f, loop: true).To("open").When("isOn", true)
				.State("open", 1f, loop: true).To("close").When("isOn", false)
				.Param("isInteractable", true), unscaled: true);
			var toggle = go.AddComponent<GenericToggle>();
			toggle.rectOn = B.UI("On", go.transform, typeof(CanvasGroup)).GetComponent<RectTransform>();
			toggle.rectOff = B.UI("Off", go.transform, typeof(CanvasGroup)).GetComponent<RectTransform>();
			var button = B.Button("Switch", go.transform, null, null);
			// The Switch button is added with no target; its only listener is the
			// GenericToggleChild placed on the button itself, a child of the toggle object.
			button.onClick.AddPersistentListener(button.gameObject.AddComponent<GenericToggleChild>(), "DoToggle");
			return toggle;
		}

		public static TCRateMeModal RateMe(Transform parent)
		{
			var modal = ModalBuilders.Modal("RateMe", parent, "rateMe");
			var rate = modal.gameObject.AddComponent<TCRateMeModal>();
			B.Button("Yes", modal.rectContainer, rate, "OnRateYesButton");
			B.Button("No", modal.rectContainer, rate, "OnDontRateButton");
			return rate;
		}

		/// <summary>TCVideoViewedModal: layer "Box" opens the box ("openBox") and raises openBoxSound, bubbleArrived (a box is
		/// added) and bubbleEnded (closes it when opened with autoclose).</summary>
		public static TCVideoViewedModal VideoViewed(Transform parent)
		{
			// The base modal states plus a second "Box" layer, so the box can animate while the
			// modal is open. Within the 1.5 s OpenBox clip the events fire at 0.2, 0.8 and 1.5 s,
			// the last at the clip's end.
			var controller = ModalBuilders.Controller("VideoViewed").Param("watchVideoEnabled", false)
				.Layer("Box").State("CloseBox", 1f, loop: true).To("OpenBox").When("openBox", true)
				.State("OpenBox", 1.5f).Event(0.2f, "AnimationEventTC", "openBoxSound").Event(0.8f, "AnimationEventTC", "bubbleArrived")
					.Event(1.5f, "AnimationEventTC", "bubbleEnded").OnEnd("BoxOpen")
				.State("BoxOpen", 1f, loop: true).To("CloseBox").When("openBox", false);
			var modal = ModalBuilders.Modal("VideoViewed", parent, "videoViewed", controller);
			var video = modal.gameObject.AddComponent<TCVideoViewedModal>();
			var c = modal.rectContainer;
			video.modal = modal;
			// Takes the "Close" button ModalBuilders.Modal already placed in the container instead
			// of adding another.
			video.closeButton = c.Find("Close").GetComponent<Button>();
			video.videoButton = B.Button("Video", c, null, null);
			// The box count starts as "0" until the modal fills it.
			video.bubbleNotification = B.Text("Boxes", c, "0");
			video.bulbImageON = B.Image("BulbOn", c);
			video.bulbImageOFF = B.Image("BulbOff", c);
			return video;
		}

		/// <summary>TCGetSupplyBoxModal (box count, video button); with use, TCUseSupplyBoxModal on it too (use a clue).</summary>
		public static GenericModal SupplyBox(Transform parent, string name, string uid, bool use)
		{
			// The same builder serves the get and use variants. LevelScene calls it with name
			// "UseSupplyBoxModal" and the same "useSupplyBox" uid.
			var controller = ModalBuilders.Controller(name).Param("buttonPositionCenter", true).Param("showButtonAnimation", false).Param("watchVideoEnabled", false);
			var modal = ModalBuilders.Modal(name, parent, uid, controller);
			var get = modal.gameObject.AddComponent<TCGetSupplyBoxModal>();
			var c = modal.rectContainer;
			get.videoButton = B.Button("Video", c, null, null);
			get.bubbleNotification = B.Text("Boxes", c, "0");
			get.bulbImageON = B.Image("BulbOn", c);
			get.bulbImageOFF = B.Image("BulbOff", c);
			// The get variant wires TCGetSupplyBoxModal.Initialize to the open start and stops
			// here.
			if (!use)
			{
				modal.onOpenStart.AddPersistentListener(get, "Initialize");
				return modal;
			}
			var useBox = modal.gameObject.AddComponent<TCUseSupplyBoxModal>();
			useBox.title = B.Text("Title", c);
			useBox.clueContent = B.Button("UseClue", c, useBox, "OnClickBoosterClue").gameObject;
			useBox.noClueContent = B.UI("NoClue", c);
			useBox.noVideoText = B.Text("NoVideo", c, "Watch a video to get a box").gameObject;
			// In the use variant both scripts share the object, but only
			// TCUseSupplyBoxModal.Initialize runs on open start.
			modal.onOpenStart.AddPersistentListener(useBox, "Initialize");
			return modal;
		}

		/// <summary>TCCheatGameModal: tutorial, frame rate and simulation scale buttons (a level's TopBar.cheatModal).</summary>
		public static TCCheatGameModal Cheat(Transform parent)
		{
			var modal = ModalBuilders.Modal("Cheat", parent, "cheat");
			var cheat = modal.gameObject.AddComponent<TCCheatGameModal>();
			var c = modal.rectContainer;
			cheat.framerateCounter = B.Text("Fps", c);
			B.Button("ShowTutorial", c, cheat, "DoShowTutorial");
			B.Button("TraceTutorial", c, cheat, "DoTraceTutorial");
			// The button arguments are 30 and 60 frames per second, then simulation scales of 0.5
			// and 1.
			B.Button("Fps30", c, cheat, "SetTargetFramerate", 30);
			B.Button("Fps60", c, cheat, "SetTargetFramerate", 60);
			B.Button("SimSlow", c, cheat, "SetSimulationScale", 0.5f);
			B.Button("SimNormal", c, cheat, "SetSimulationScale", 1f);
			return cheat;
		}

		// ---------------- achievements ----------------
		static GameObject pagePrefab, rowPrefab;

		/// <summary>TCAchievementsModal (Initialize on open): pages of VisualAchievement rows and the "done/total" text.</summary>
		static GenericModal Achievements(Transform parent)
		{
			var modal = ModalBuilders.Modal("Achievements", parent, "achievements");
			var achievements = modal.gameObject.AddComponent<TCAchievementsModal>();
			achievements.contentPageParent = B.UI("Pages", modal.rectContainer).transform;
			achievements.unlockedAchievementsText = B.Text("Unlocked", modal.rectContainer, "0/0");
			// Both prefabs are created together on first use but checked through pagePrefab alone.
			// Row children are therefore built once and shared by every later Achievements call.
			if (pagePrefab == null)
			{
				pagePrefab = Engine.Prefab("AchievementsPage", typeof(RectTransform), typeof(VerticalLayoutGroup));
				rowPrefab = Engine.Prefab("VisualAchievement", typeof(RectTransform), typeof(VisualAchievement));
				var row = rowPrefab.GetComponent<VisualAchievement>();
				row.iconOn = B.Image("IconOn", rowPrefab.transform);
				row.iconOff = B.Image("IconOff", rowPrefab.transform);
				row.title = B.Text("Title", rowPrefab.transform);
				row.description = B.Text("Description", rowPrefab.transform);
			}
			achievements.contentPagePrefab = pagePrefab;
			achievements.visualAchievementPrefab = rowPrefab;
			modal.onOpenStart.AddPersistentListener(achievements, "Initialize");
			return modal;
		}

		// ---------------- bestiary ----------------
		/// <summary>TCBestiaryModal (Initialize on open start, Open on open complete) and the book: TCBestiary with its animator
		/// (TCBestiaryOpen raises loadPage and openComplete), one page per world (the last child is page 1), arrows, the count.</summary>
		static GenericModal Bestiary(Transform parent, TCViewAnimalModal view)
		{
			var modal = ModalBuilders.Modal("Bestiary", parent, "bestiary");
			var bestiaryModal = modal.gameObject.AddComponent<TCBestiaryModal>();
			var book = B.UI("Book", modal.rectContainer);
			// Within the 0.5 s open clip, loadPage fires at 0.1 s and openComplete at its end, and
			// then the book rests in TCBestiaryShown.
			B.Animator(book, new RuntimeAnimatorController("Bestiary")
				.State("TCBestiaryClose", 1f, loop: true)
				.State("TCBestiaryOpen", 0.5f).Event(0.1f, "AnimationEvent", "loadPage").Event(0.5f, "AnimationEvent", "openComplete").OnEnd("TCBestiaryShown")
				.State("TCBestiaryShown", 1f, loop: true), unscaled: true);
			var bestiary = book.AddComponent<TCBestiary>();
			bestiaryModal.bestiary = bestiary;
			bestiaryModal.contentRect = book.GetComponent<RectTransform>();
			bestiary.viewAnimalModal = view;
			bestiary.pagesRect = B.UI("Pages", book.transform).GetComponent<RectTransform>();
			var backPages = B.UI("BackPages", book.transform).GetComponent<RectTransform>();
			bestiary.controlsGroup = B.UI("Controls", book.transform, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
			bestiary.arrowNext = B.Button("Next", bestiary.controlsGroup.transform, bestiary, "GoPageNext");
			bestiary.arrowPrev = B.Button("Prev", bestiary.controlsGroup.transform, bestiary, "GoPagePrev");
			bestiary.infoGroup = B.UI("Info", book.transform, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
			bestiary.animalsUnlockedText = B.Text("AnimalsUnlocked", bestiary.infoGroup.transform);
			// Every page gets as many slots as the largest world has animals: worlds with 3 and 5
			// animals both get 5. Max throws when Config lists no worlds.
			int slots = Config.Worlds().Max(w => w.animals.Length);
			// Walking the worlds in reverse adds them as children in reverse: worlds 1, 2, 3
			// become children 3, 2, 1.
			foreach (var world in Config.Worlds().Reverse()) Page(world, bestiary.pagesRect, backPages, slots);
			modal.onOpenStart.AddPersistentListener(bestiaryModal, "Initialize");
			modal.onOpenComplete.AddPersistentListener(bestiaryModal, "Open");
			return modal;
		}

		static void Page(WorldScriptableObject world, Transform pages, RectTransform backPages, int slots)
		{
			// Pages are named after the world's numberString.
			var page = B.UI("Page-W" + world.numberString, pages).AddComponent<TCBestiaryPage>();
			page.worldConfig = world;
			// One BackPages container is shared by all pages.
			page.backPagesContainer = backPages;
			var front = B.UI("Front", page.transform).transform;
			page.pageFront = (RectTransform)front;
			page.pageFrontShadow = B.UI("FrontShadow", page.transform).GetComponent<RectTransform>();
			page.pageBack = B.UI("Back", page.transform).GetComponent<RectTransform>();
			page.worldNumberText = B.Text("WorldNumber", front);
			page.worldFlagImage = B.Image("Flag", front);
			page.worldLogoImage = B.Image("Logo", front);
			// Slots are named Animal1 to AnimalN and all sit on the page's front.
			page.animals = Enumerable.Range(1, slots).Select(i => AnimalSlot("Animal" + i, front)).ToArray();
		}

		static TCBestiaryPageAnimal AnimalSlot(string name, Transform parent)
		{
			var go = B.UI(name, parent, typeof(CanvasGroup));
			var animal = go.AddComponent<TCBestiaryPageAnimal>();
			animal.contentCanvas = go.GetComponent<CanvasGroup>();
			animal.animalName = B.Text("Name", go.transform);
			// The photo button's Image doubles as animalImage, so the picture shown is also the
			// tap target for OnPhotoClick.
			animal.animalImage = B.Button("Photo", go.transform, animal, "OnPhotoClick").GetComponent<Image>();
			animal.buttonDownload = B.UI("Download", go.transform);
			// Each animal slot gets exactly two food slots, each with a locked and an unlocked
			// marker.
			animal.food = Enumerable.Range(1, 2).Select(i =>
			{
				var slot = B.UI("Food" + i, go.transform, typeof(CanvasGroup));
				var food = slot.AddComponent<TCBestiaryPageAnimalFood>();
				food.canvasGroup = slot.GetComponent<CanvasGroup>();
				food.foodImage = B.Image("Image", slot.transform);
				food.lockedRect = B.UI("Locked", slot.transform).GetComponent<RectTransform>();
				food.unlockedRect = B.UI("Unlocked", slot.transform).GetComponent<RectTransform>();
				return food;
			}).ToArray();
			return animal;
		}

		/// <summary>TCViewAnimalModal: the animal's prefab is placed in AnimalContent over the world's photo background.</summary>
		static TCViewAnimalModal ViewAnimal(Transform parent)
		{
			var modal = ModalBuilders.Modal("ViewAnimal", parent, "viewAnimal");
			var view = modal.gameObject.AddComponent<TCViewAnimalModal>();
			// Stores the GenericModal on the view so Build can link it to the bestiary.
			view.modal = modal;
			view.background = B.Image("Background", modal.rectContainer);
			view.animalContent = B.UI("AnimalContent", modal.rectContainer).transform;
			return view;
		}
	}
}
