/*
 * Holds the game's lists of worlds and animals, set in the inspector, along with store links and
 * stat keys, and answers questions about world order. As a manager module it reads the current
 * world index from the player preferences reached through travelChefGameManager. GetCurrentWorld
 * therefore works only once that reference is set. World order is the order of the worlds array,
 * and worlds are matched by id, not by reference.
 */
using UnityEngine;

namespace com.lantavik.travelchef
{
// ! Main configuration of the game, where worlds, animals and etcetera are defined and controlled
public class TravelChefGameConfig : TravelChefGameManagerModule
{
	[Header("TravelChefGameConfig ---------------")]
	[Sirenix.OdinInspector.ListDrawerSettings(NumberOfItemsPerPage = 5)]
	public WorldScriptableObject[] worlds;
	[Sirenix.OdinInspector.ListDrawerSettings(NumberOfItemsPerPage = 5)]
	public AnimalScriptableObject[] animals;

	[HideInInspector]
	protected string moduleName = "TravelChefGameConfig";

	#region "EXTERNAL STORES"
	[Sirenix.OdinInspector.ListDrawerSettings(NumberOfItemsPerPage = 5)]
	public string urlStores = "http://links.example/travel-chef";
	public string urlGooglePlay = "http://links.example/travel-chef-android";
	public string urlAppStore = "http://links.example/travel-chef-ios";
	#endregion "EXTERNAL STORES"

	#region "LECHUCK"
	[Header("Lechuck stats ---------------")]
	// Stats related to Lechuck
	public string lechuckStatAnimalsUnlocked = "animals-unlocked";
	public string lechuckStatTotalInkUsed = "total-ink";
	public string lechuckStatInkCleared = "ink-cleared";
	public string lechuckStatWonFirstAttempt = "won-first";
	public string lechuckStatUsedClueBoosters = "used-clues";
	public string lechuckStatTotalStars = "total-stars";
	public string lechuckStatTotalStarsWorld01 = "total-stars-world-01";
	public string lechuckStatTotalStarsWorld02 = "total-stars-world-02";
	public string lechuckStatTotalStarsWorld03 = "total-stars-world-03";
	public string lechuckStatTotalStarsWorld04 = "total-stars-world-04";
	public string lechuckStatTotalStarsWorld05 = "total-stars-world-05";
	public string lechuckStatTotalStarsWorld06 = "total-stars-world-06";
	#endregion "LECHUCK"
	#region "getters"
	public WorldScriptableObject GetCurrentWorld()
	{
		int index = travelChefGameManager.GetPlayerPrefs().currentWorldIdx;
		// An index outside the array, for example 7 with five worlds, or -1, falls back to the
		// first world.
		if (worlds.Length > index && index >= 0)
		{
			return worlds[index];
		}

		return worlds[0];
	}

	public int GetNextWorldIdx(WorldScriptableObject world)
	{
		for (int i = 0; i < worlds.Length; i++)
		{
			WorldScriptableObject thisWorld = worlds[i];
			// A match counts only if the world also has a successor, so for the last world the
			// loop runs to the end without returning.
			if (world.id == thisWorld.id && i + 1 < worlds.Length)
			{
				return i + 1;
			}
		}

		// Returned when the given world is the last one or is not in the array; for example, the
		// fifth of five worlds gives -1.
		return -1;		
	}

	public WorldScriptableObject GetNextWorld(WorldScriptableObject world)
	{
		for (int i = 0; i < worlds.Length; i++)
		{
			WorldScriptableObject thisWorld = worlds[i];
			if (world.id == thisWorld.id && i + 1 < worlds.Length)
			{
				return worlds[i + 1];
			}
		}

		// A last or absent world yields itself, so GetNextWorldNumber then gives that world's own
		// number.
		return world;		
	}

	public int GetNextWorldNumber(WorldScriptableObject world)
	{
		WorldScriptableObject nextWorld = GetNextWorld(world);
		return nextWorld.number;
	}

	#endregion "getters"
}
}
