/*
 * Asset for one world: its id and number, its star requirement, its level and animal lists, and
 * the colours and sprites used by the selection screens and gameplay. Progress is not stored here.
 * IsLocked reads this world's saved stars from the TravelChefGameManager player prefs, which
 * GameManager() finds lazily and caches in gameManager.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using Sirenix.OdinInspector;
using com.lantavik.gamemgmt;
using com.lantavik.tools;

namespace com.lantavik.travelchef
{
	[CreateAssetMenu(fileName = "World", menuName = "ScriptableObject/TravelChef/World", order = 1)]
	[Serializable]
	public class WorldScriptableObject : ScriptableObject
	{
		[HeaderAttribute("Settings ----------------")]
		public string id = String.Empty;
		public int number = 0;
		public string numberString = "00";
		public string worldName = String.Empty;
		public bool isAvailable = true;
		/// <summary>
		/// Compared with the saved stars in IsLocked: with requiredStars 20, a save of 19 stars
		/// keeps the world locked and 20 opens it.
		/// </summary>
		public int requiredStars = 0;
		public int totalStars = 45;
		/// <summary>
		/// Each level reads its world number from its own world field, not from its position in
		/// this array.
		/// </summary>
		public WorldLevelScriptableObject[] worldLevels;

		[HeaderAttribute("SelectionWorld ----------------")]
		public Sprite selectionFlagImage;
		public Sprite selectionUnlockedImage;
		public Sprite selectionLockedImage;
		public Sprite selectionLogoImage;
		public Color selectionFontColor = Color.black;
        public Color selectionGradient1ColorA;
        public Color selectionGradient1ColorB;
        public Color selectionGradient2ColorA;
        public Color selectionGradient2ColorB;
		public Color selectionBGColor = Color.black;
		public Color selectionStarsOffColor = Color.black;
		public Color selectionStarsOnColor = Color.black;
		public Color selectionStarsLockedColor = Color.black;

		[HeaderAttribute("SelectionLevel ----------------")]
		public Sprite selectionStarContainerImage;
		public Sprite selectionStarContainerLockedImage;
		public Color selectionLevelFGColor = Color.black;
		public Color selectionLevelBGColor = Color.black;

		[HeaderAttribute("Gameplay ----------------")]
		public Sprite levelBG;
		public Color gameplayMagnifierColor = Color.gray;
		public Color gameplayInkColor = Color.black;
		public Color gameplayBGColor = Color.black;
		public Color gameplayGradient1Color1;
		public Color gameplayGradient1Color2;
		public Color gameplayPencilImageColor = Color.black;
		public Color gameplayBottleImageColor = Color.black;

		[HeaderAttribute("Animals ----------------")]
		public Sprite animalPhotoBG;
		/// <summary>
		/// AnimalScriptableObject's totals read this array through the manager's config worlds, so
		/// an animal counts only when it is listed here in a configured world.
		/// </summary>
		public AnimalScriptableObject[] animals;

		#region GAMEMANAGER
		protected TravelChefGameManager gameManager;
		private TravelChefGameManager GameManager()
		{
			if(gameManager == null)
				gameManager = TravelChefGameManager.instance;
			return gameManager;
		}
		#endregion

		#region SECTIONS
		/// <summary>
		/// Needs a live TravelChefGameManager, because the result of GameManager() is used without
		/// a check. Locked while the saved stars for this world, looked up by number, are below
		/// requiredStars.
		/// </summary>
		public bool IsLocked()
		{
			int stars = GameManager().GetPlayerPrefs().GetPlayerStarsForWorld(number);
			return stars < requiredStars;
		}
		#endregion
	}
}
