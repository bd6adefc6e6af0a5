// The game's config assets made in code (the project's ScriptableObject assets): two worlds (4 + 2 levels; level 1-3 holds a
// supply box; world 2 needs 3 stars), levels with their ink, lines and star thresholds, animals with foods (each food with its
// prefab), and the achievements list. Built once per app start: Engine.Reset drops the prefabs, so the next use rebuilds all.
using System.Collections.Generic;
using System.Linq;
using com.lantavik.gamemgmt;
using com.lantavik.travelchef;
using UnityEngine;

namespace ExampleHost
{
	/// <summary>
	/// A lazily built static config shared by every caller. The four public getters and Fill all go
	/// through Ensure, so the first call to any of them builds every asset at once, and later calls
	/// return the same arrays.
	/// </summary>
	public static class Config
	{
		/// <summary>
		/// Ensure rebuilds everything whenever this reads as null, so the assets live exactly as
		/// long as this prefab object does.
		/// </summary>
		static GameObject assetsMarker;
		static WorldScriptableObject[] worlds;
		static AnimalScriptableObject[] animals;
		static AchievementItem[] achievements;

		public static WorldScriptableObject[] Worlds() { Ensure(); return worlds; }
		public static AnimalScriptableObject[] Animals() { Ensure(); return animals; }
		public static AchievementItem[] Achievements() { Ensure(); return achievements; }

		/// <summary>The boot scene's TravelChefGameConfig gets the worlds and animals as set in the inspector.</summary>
		public static void Fill(TravelChefGameConfig c) { Ensure(); c.worlds = worlds; c.animals = animals; }

		/// <summary>
		/// Looks up by world number and levelNumber, not by array index. First throws
		/// InvalidOperationException when either is absent: Level(2, 3) throws, since world 2 holds
		/// only levels 1 and 2.
		/// </summary>
		public static WorldLevelScriptableObject Level(int world, int level)
		{
			return Worlds().First(w => w.number == world).worldLevels.First(l => l.levelNumber == level);
		}

		/// <summary>
		/// The pairs come in world then level order and are copied into a list: (1,1), (1,2),
		/// (1,3), (1,4), (2,1), (2,2).
		/// </summary>
		public static IEnumerable<(int world, int level)> LevelScenes()
		{
			return Worlds().SelectMany(w => w.worldLevels.Select(l => (w.number, l.levelNumber))).ToList();
		}

		/// <summary>
		/// The order of steps matters. Foods come before animals, which take them, and worlds come
		/// before animals and levels, which take the world. The world-to-animal arrays are set only
		/// after the animals exist because each side references the other.
		/// </summary>
		static void Ensure()
		{
			if (assetsMarker != null) return;
			assetsMarker = Engine.Prefab("ConfigAssets");
			FoodScriptableObject bone = Food("bone", "Bone", 10), meat = Food("meat", "Meat", 20), fish = Food("fish", "Fish", 10), honey = Food("honey", "Honey", 15);
			WorldScriptableObject w1 = World("world01", 1, "Jungle", 0, new Color(0.2f, 0.6f, 0.2f)), w2 = World("world02", 2, "Desert", 3, new Color(0.8f, 0.6f, 0.2f));
			AnimalScriptableObject dog = Animal("dog", "Dog", w1, bone, meat), cat = Animal("cat", "Cat", w1, fish), bear = Animal("bear", "Bear", w2, honey);
			w1.animals = new[] { dog, cat };
			w2.animals = new[] { bear };
			// ink, lines, 3-star %, 2-star %
			w1.worldLevels = new[] { Level(w1, 1, 10, 3, 66, 33), Level(w1, 2, 10, 2, 60, 30), Level(w1, 3, 8, 2, 66, 33, true), Level(w1, 4, 12, 3, 50, 25) };
			// Level numbers restart at 1 in each world, so a level is identified only by the pair
			// of world number and level number.
			w2.worldLevels = new[] { Level(w2, 1, 10, 3, 66, 33), Level(w2, 2, 10, 3, 66, 33) };
			worlds = new[] { w1, w2 };
			animals = new[] { dog, cat, bear };
			// Positions 0 to 4 are given explicitly. Two entries share the stat playerTotalStars
			// with values 3 and 10 under more_eq, so a total of 10 stars meets both.
			achievements = new[]
			{
				Achievement(0, "stars-3", "playerTotalStars", AchievementItem.Condition.more_eq, 3, "Starry chef", "Earn 3 stars"),
				Achievement(1, "animals-1", "totalAnimalsUnlocked", AchievementItem.Condition.more_eq, 1, "First friend", "Unlock an animal"),
				Achievement(2, "first-try", "playWonFirstAttempt", AchievementItem.Condition.more_eq, 1, "Sharp eye", "Win a level on the first attempt"),
				Achievement(3, "clue-1", "playerUsedClueBoosters", AchievementItem.Condition.more_eq, 1, "Curious", "Use a clue"),
				Achievement(4, "stars-10", "playerTotalStars", AchievementItem.Condition.more_eq, 10, "Star collector", "Earn 10 stars"),
			};
		}

		/// <summary>
		/// The prefab is built last, once id, name and nutrients are set, because FoodPrefab
		/// receives the food itself.
		/// </summary>
		static FoodScriptableObject Food(string id, string name, int nutrients)
		{
			var food = ScriptableObject.CreateInstance<FoodScriptableObject>();
			food.id = id; food.name = name; food.nutrientsAmount = nutrients;
			food.foodImage = Sprite.Placeholder("food-" + id, 0.5f, 0.5f);
			food.foodPrefabObject = LevelScene.FoodPrefab(food);
			return food;
		}

		static WorldScriptableObject World(string id, int number, string name, int requiredStars, Color color)
		{
			var world = ScriptableObject.CreateInstance<WorldScriptableObject>();
			// numberString pads to two digits, so world 1 becomes "01".
			world.id = id; world.number = number; world.numberString = number.ToString("00"); world.worldName = name;
			world.requiredStars = requiredStars;
			world.selectionBGColor = color; world.gameplayInkColor = Color.black; world.gameplayMagnifierColor = Color.gray;
			world.selectionStarsOnColor = Color.yellow; world.selectionStarsOffColor = Color.white; world.selectionStarsLockedColor = Color.gray;
			world.selectionFlagImage = Sprite.Placeholder(id + "-flag"); world.selectionUnlockedImage = Sprite.Placeholder(id + "-unlocked");
			world.selectionLockedImage = Sprite.Placeholder(id + "-locked"); world.selectionLogoImage = Sprite.Placeholder(id + "-logo");
			world.selectionStarContainerImage = Sprite.Placeholder(id + "-bowl"); world.selectionStarContainerLockedImage = Sprite.Placeholder(id + "-bowl-locked");
			world.levelBG = Sprite.Placeholder(id + "-bg"); world.animalPhotoBG = Sprite.Placeholder(id + "-photo-bg");
			return world;
		}

		static AnimalScriptableObject Animal(string id, string name, WorldScriptableObject world, params FoodScriptableObject[] foods)
		{
			var animal = ScriptableObject.CreateInstance<AnimalScriptableObject>();
			animal.id = id; animal.name = name; animal.world = world; animal.food = foods;
			animal.unlockedImage = Sprite.Placeholder("animal-" + id);
			animal.lockedImage = Sprite.Placeholder("animal-" + id + "-locked");
			// The animal's animated object (what TCViewAnimalModal shows and clears by its Animator).
			animal.animalObjectPrefab = Engine.Prefab("Animal-" + id, typeof(SpriteRenderer), typeof(Animator));
			// Uses the unlocked placeholder already assigned above, so the animated object shows
			// the same art as the unlocked image.
			animal.animalObjectPrefab.GetComponent<SpriteRenderer>().sprite = animal.unlockedImage;
			// A single looping one-second idle state with no transitions and no parameters.
			animal.animalObjectPrefab.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController("Animal-" + id).State("idle", 1f, true);
			return animal;
		}

		static WorldLevelScriptableObject Level(WorldScriptableObject world, int number, float ink, int lines, float star3, float star2, bool supplyBox = false)
		{
			var level = ScriptableObject.CreateInstance<WorldLevelScriptableObject>();
			level.world = world; level.levelNumber = number; level.maxInk = ink; level.maxLines = lines; level.hasSuplyBox = supplyBox;
			level.ink3StarPercent = star3; level.ink2StarPercent = star2;
			// The scene name is derived from the world and level numbers, so renumbering a level
			// changes which scene it opens.
			level.levelSceneName = LevelScene.SceneName(world.number, number);
			return level;
		}

		/// <summary>
		/// The stat, condition and value hold the unlock test as data; for example, "stars-3" holds
		/// playerTotalStars, more_eq and 3.
		/// </summary>
		static AchievementItem Achievement(int position, string uid, string stat, AchievementItem.Condition condition, int value, string title, string description)
		{
			var item = ScriptableObject.CreateInstance<AchievementItem>();
			item.position = position; item.uid = uid; item.stat = stat; item.condition = condition; item.value = value;
			item.title = title; item.description = description;
			// Each achievement gets two placeholders named from its uid, one for the unlocked icon
			// and one for the locked icon.
			item.icon = Sprite.Placeholder("ach-" + uid); item.iconLocked = Sprite.Placeholder("ach-" + uid + "-locked");
			return item;
		}
	}
}
