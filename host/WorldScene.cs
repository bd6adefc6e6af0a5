// Scene "TC5World": the world map. WorldSelectionManager (world list: prev/next/open, name, image; level slots shown when a
// world opens), WorldSelectionBG (two gradients, the plane, the back button that closes the world), one WorldLevelItem
// slot per level of the longest world (a tap opens the level), TCWorldScene (rate-me check), menu buttons opening the
// modals by name through TravelChefGameManagerTools, a main camera, and a GameManagerAutoloader for a start in the editor.
using System.Linq;
using UnityEngine;
using B = ExampleHost.Build;
using com.lantavik.gamemgmt;
using com.lantavik.travelchef;
using com.lantavik.ui;

namespace ExampleHost
{
	public static class WorldScene
	{
		public static void Build()
		{
			MenuScenes.Autoloader();
			MenuScenes.MainCamera();
			B.Obj("WorldScene", null, typeof(TCWorldScene));
			var canvas = B.UI("WorldCanvas").transform;
			var worlds = Config.Worlds();

			var manager = B.Add<WorldSelectionManager>(B.UI("WorldSelection", canvas), m => m.debugMode = true);
			var bg = B.UI("BG", canvas).AddComponent<WorldSelectionBG>();
			bg.gradient1Lerp = Gradient("Gradient1", bg.transform);
			bg.gradient2Lerp = Gradient("Gradient2", bg.transform);
			bg.plane = B.Image("Plane", bg.transform);
			bg.buttonBack = B.Button("Back", bg.transform, manager, "CloseWorld").gameObject;
			bg.buttonBack.SetActive(false);
			bg.defaultWorldScriptableObject = worlds[0];
			bg.default2WorldScriptableObject = worlds[worlds.Length - 1];

			var list = B.UI("Worlds", manager.transform);
			B.Button("Prev", list.transform, manager, "PrevWorld");
			B.Button("Next", list.transform, manager, "NextWorld");
			B.Button("Open", list.transform, manager, "OpenCurrentWorld");
			manager.worldNameText = B.Text("WorldName", list.transform);
			manager.worldImage = B.Image("WorldImage", list.transform);
			var levels = B.UI("Levels", manager.transform);
			manager.levelItems = Enumerable.Range(1, worlds.Max(w => w.worldLevels.Length)).Select(i => LevelItem("Level" + i, levels.transform)).ToArray();
			manager.worldSelectionBG = bg;
			manager.worldsContainer = list;
			manager.levelsContainer = levels;

			var menu = B.Add<TravelChefGameManagerTools>(B.UI("Menu", canvas));
			foreach (string modal in new[] { "settings", "bestiary", "achievements" })
				B.Button("Open" + char.ToUpper(modal[0]) + modal.Substring(1), menu.transform, menu, "OpenModal", modal);
		}

		static GradientLerp Gradient(string name, Transform parent)
		{
			var gradient = B.UI(name, parent).AddComponent<GradientLerp>();
			gradient.graphicA = B.Image("A", gradient.transform);
			gradient.graphicB = B.Image("B", gradient.transform);
			return gradient;
		}

		/// <summary>A level slot: a tap calls OnLevelClick; its animator takes isCurrent / hasBox.</summary>
		static WorldLevelItem LevelItem(string name, Transform parent)
		{
			var button = B.Button(name, parent, null, null);
			var go = button.gameObject;
			B.Animator(go, new RuntimeAnimatorController("WorldLevelItem")
				.State("idle", 1f, loop: true).To("current").When("isCurrent", true)
				.State("current", 1f, loop: true).To("idle").When("isCurrent", false)
				.Param("hasBox", false));
			var item = go.AddComponent<WorldLevelItem>();
			button.onClick.AddPersistentListener(item, "OnLevelClick");
			item.contentCanvas = B.UI("Content", go.transform, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
			var content = item.contentCanvas.transform;
			item.bgImage = B.Image("BG", content);
			item.bowlImage = B.Image("Bowl", content);
			item.star1 = B.Image("Star1", content);
			item.star2 = B.Image("Star2", content);
			item.star3 = B.Image("Star3", content);
			item.numberText = B.Text("Number", content);
			item.numberTextLocked = B.Text("NumberLocked", content);
			item.supplyBox = B.Image("SupplyBox", content).gameObject;
			return item;
		}
	}
}
