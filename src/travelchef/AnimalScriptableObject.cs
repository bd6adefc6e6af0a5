/*
 * Asset describing one animal: its display data, the food it takes and its prefab, with lock state
 * stored by id in the player prefs of TravelChefGameManager. The static tools walk the worlds in
 * the manager's config, so totals follow that config rather than which assets exist in the
 * project. The instance lock methods fetch the manager lazily and do nothing when no manager
 * instance exists.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using Sirenix.OdinInspector;
using com.lantavik.tools;
using com.lantavik.gamemgmt;

namespace com.lantavik.travelchef
{
    [CreateAssetMenu(fileName = "Animal", menuName = "ScriptableObject/TravelChef/Animal", order = 1)]
    [Serializable]
	public class AnimalScriptableObject : ScriptableObject
	{
        [HeaderAttribute("Settings ----------------")]
		public string id = "animal";
		public string name = "Animal";
		public string lockedName = "???";
        public WorldScriptableObject world;
		public Sprite unlockedImage;
		public Sprite lockedImage;
		public FoodScriptableObject[] food;
		public GameObject animalObjectPrefab;
		public bool mustBeFull = true;

		#region TOOLS
		/// <summary>
		/// Counts ids marked true in animalsUnlocked, with false as the default, so an animal asset
		/// listed in two worlds counts twice; returns 0 without a manager.
		/// </summary>
		public static int GetTotalUnlockedAnimals()
		{
			TravelChefGameManager gameManager = TravelChefGameManager.instance;
			if(gameManager)
			{
				GamePlayerPrefs.PlayerPrefsList list = gameManager.GetPlayerPrefs().animalsUnlocked;
				int n = 0;
				foreach(var world in gameManager.config.worlds)
				{
                    foreach(var animal in world.animals)
                    {
						if(list.GetBoolValue(animal.id, false))
							n++;
					}
				}
				return n;
			}
			else
			{
				return 0;
			}
		}
		public static int GetTotalAnimals()
		{
			TravelChefGameManager gameManager = TravelChefGameManager.instance;
			if(gameManager)
			{
				int n = 0;
				foreach(var world in gameManager.config.worlds)
				{
					n += world.animals.Length;
				}
				return n;
			}
			else
			{
				return 0;
			}
		}
		#endregion

		#region UNLOCK
		protected TravelChefGameManager gameManager;
		private TravelChefGameManager GameManager()
		{
			if(gameManager == null)
				gameManager = TravelChefGameManager.instance;
			return gameManager;
		}
		public bool IsUnlocked()
		{
			if(GameManager() != null)
			{
				return gameManager.GetPlayerPrefs().IsAnimalUnlocked(id);
			}
			return false;
		}
		/// <summary>
		/// Returns true only when the state actually changes, so unlocking an already unlocked
		/// animal returns false; Lock mirrors this.
		/// </summary>
		public bool Unlock()
		{
			if(GameManager() != null)
			{
				if(!IsUnlocked())
				{
					gameManager.GetPlayerPrefs().SetAnimalStatus(id, true);
					return true;
				}
			}
			return false;
		}
		public bool Lock()
		{
			if(GameManager() != null)
			{
				if(IsUnlocked())
				{
					gameManager.GetPlayerPrefs().SetAnimalStatus(id, false);
					return true;
				}
			}
			return false;
		}
		#endregion
	}
}
