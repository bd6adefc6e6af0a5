/*
 * Asset for one level of a world: its line and ink limits, star thresholds and supply box flag,
 * with progress read from TravelChefGamePlayerPrefs. Each public query calls Init first. Init
 * re-reads the prefs and overwrites levelSceneName from the game manager, so results track the
 * current save but need a live manager and a world set on the asset.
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
	[CreateAssetMenu(fileName = "World", menuName = "ScriptableObject/TravelChef/WorldLevel", order = 1)]
    [Serializable]
	public class WorldLevelScriptableObject : ScriptableObject
	{
		[HeaderAttribute("World ----------------")]
		public WorldScriptableObject world;

		[HeaderAttribute("Settings ----------------")]
		public int levelNumber = 0;
		public int maxLines = 3;
		[Range(0f, 100f)]
		public float maxInk = 10f;
		public bool hasSuplyBox = false;
		public string levelSceneName = String.Empty;

		[HeaderAttribute("Stars percentages ----------------")]
		[Range(0f, 100f)]
		public float ink1StarPercent = 0f;
		[Range(0f, 100f)]
		public float ink2StarPercent = 33f;
		[Range(0f, 100f)]
		public float ink3StarPercent = 66f;
		[Range(0f, 100f)]
		public float inkBoosterPercent = 33f;

		[HeaderAttribute("DO NOT SET ----------------")]
		protected TravelChefGameManager gameManager;
		private int worldNumber;
		private int starsUnlocked;
        private bool isLocked = true;
        private TravelChefGamePlayerPrefs playerPrefs;

		#region GAMEMANAGER
		private TravelChefGameManager GameManager()
		{
			if(gameManager == null)
				gameManager = TravelChefGameManager.instance;
			return gameManager;
		}
		#endregion

		#region SECTIONS
		private bool HasSuplyBoxCollected()
		{
			Init();
			if(playerPrefs != null)
				return playerPrefs.GetPlayerSupplyBoxForWorldLevel(worldNumber, levelNumber);
			else
				return false;
		}
		#endregion

		#region INIT
		/// <summary>
		/// A level opens once it has at least one star or when its number equals the world's best
		/// level. For example, if the best level is 4, level 4 with zero stars is open, while level
		/// 5 with zero stars stays locked.
		/// </summary>
		public void Init()
		{
            playerPrefs = GameManager().GetPlayerPrefs();
			worldNumber = world.number;
			levelSceneName = GameManager().GetLevelSceneName(levelNumber, worldNumber);
			starsUnlocked = playerPrefs.GetPlayerStarsForWorldLevel(worldNumber, levelNumber);
			int bestLevelWorld = playerPrefs.GetPlayerBestLevelInWorld(worldNumber);
			if(starsUnlocked>=1 || bestLevelWorld == levelNumber)
				isLocked = false;
			else
				isLocked = true;
		}
		#endregion

		public bool IsLocked()
		{
			Init();
			return isLocked;
		}

		public bool HasAvailableSupplyBox()
		{
			Init();
			// HasSuplyBoxCollected runs Init again; the result is true only for levels with a box
			// that the save does not yet mark as collected.
			return hasSuplyBox==true && HasSuplyBoxCollected()==false;
		}

		public int GetWorldNumber()
		{
			Init();
			return worldNumber;
		}

		public int GetStarsUnlocked()
		{
			Init();
			return starsUnlocked;
		}
	}
}
