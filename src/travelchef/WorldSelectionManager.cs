using System;
using UnityEngine;
using UnityEngine.UI;

namespace com.lantavik.travelchef
{
    /// <summary>
    /// World map of the world selection scene. One world of the config is shown at a time; opening
    /// it stores it as the current world and sets up one level item per level. A world stays shut
    /// until the player has reached it (bestWorld), holds its required stars and it is available.
    /// </summary>
    public class WorldSelectionManager : MonoBehaviour
    {
        [Serializable]
        public class WorldSelectionItem
        {
            public int idx = -1;
            public WorldScriptableObject world;
            public bool isLocked = true;
            public bool isOpen = false;
        }

        [Header("Debug ----------------------")]
        public bool debugMode = false;

        [Header("References ----------------------")]
        public WorldSelectionBG worldSelectionBG;
        // Level slots of the map, in level order; slots past the world's last level stay hidden.
        public WorldLevelItem[] levelItems;
        public GameObject worldsContainer;
        public GameObject levelsContainer;
        public Text worldNameText;
        public Image worldImage;

        [Header("Do not set ----------------------")]
        public WorldSelectionItem currentWorld = new WorldSelectionItem();

        private TravelChefGameManager gameManager;

        /// <summary>
        /// Shows the current world; it opens at once when the game asked for it (coming back from
        /// a level), and that request is used up here.
        /// </summary>
        private void Start()
        {
            gameManager = TravelChefGameManager.instance;
            ShowWorld(Array.IndexOf(gameManager.config.worlds, gameManager.config.GetCurrentWorld()), false);
            HideLevels();

            if (gameManager.autoOpenWorld)
            {
                gameManager.autoOpenWorld = false;
                OpenCurrentWorld();
            }
        }

        private bool IsWorldLocked(WorldScriptableObject world)
        {
            TravelChefGamePlayerPrefs playerPrefs = gameManager.GetPlayerPrefs();
            return !world.isAvailable || world.number > playerPrefs.bestWorld || playerPrefs.playerTotalStars < world.requiredStars;
        }

        public void NextWorld()
        {
            if (!currentWorld.isOpen && currentWorld.idx + 1 < gameManager.config.worlds.Length)
            {
                ShowWorld(currentWorld.idx + 1, true);
            }
        }

        public void PrevWorld()
        {
            if (!currentWorld.isOpen && currentWorld.idx > 0)
            {
                ShowWorld(currentWorld.idx - 1, true);
            }
        }

        public void OpenCurrentWorld()
        {
            if (currentWorld.isOpen || currentWorld.world == null)
            {
                return;
            }
            currentWorld.isLocked = IsWorldLocked(currentWorld.world);
            if (currentWorld.isLocked)
            {
                Log("World " + currentWorld.world.number + " is locked");
                return;
            }

            Log("Open world " + currentWorld.world.number);
            gameManager.GetPlayerPrefs().currentWorldIdx = currentWorld.idx;

            // Each item is set up while inactive, so its OnEnable shows the current-level marker
            // and the box once it is ready.
            WorldLevelScriptableObject[] levels = currentWorld.world.worldLevels;
            for (int i = 0; i < levelItems.Length; i++)
            {
                WorldLevelItem item = levelItems[i];
                item.worldSelectionManager = this;
                item.gameObject.SetActive(false);
                if (i < levels.Length)
                {
                    item.SetUp(levels[i]);
                    item.gameObject.SetActive(true);
                }
                else
                {
                    item.Clean();
                }
            }

            if (worldsContainer != null)
            {
                worldsContainer.SetActive(false);
            }
            if (levelsContainer != null)
            {
                levelsContainer.SetActive(true);
            }
            if (worldSelectionBG != null)
            {
                worldSelectionBG.ShowPlane();
                worldSelectionBG.ShowBackButton();
            }
            currentWorld.isOpen = true;
        }

        public void CloseWorld()
        {
            if (!currentWorld.isOpen)
            {
                return;
            }

            Log("Close world " + currentWorld.world.number);
            HideLevels();
            if (worldSelectionBG != null)
            {
                worldSelectionBG.HidePlane();
                worldSelectionBG.HideBackButton();
            }
            currentWorld.isOpen = false;
        }

        private void ShowWorld(int idx, bool transition)
        {
            WorldScriptableObject world = gameManager.config.worlds[Mathf.Clamp(idx, 0, gameManager.config.worlds.Length - 1)];
            currentWorld = new WorldSelectionItem();
            currentWorld.idx = Array.IndexOf(gameManager.config.worlds, world);
            currentWorld.world = world;
            currentWorld.isLocked = IsWorldLocked(world);

            if (worldSelectionBG != null)
            {
                if (transition)
                {
                    worldSelectionBG.SetWorldTransition(world);
                }
                else
                {
                    // Also made the default, since WorldSelectionBG applies its default in its own
                    // Start.
                    worldSelectionBG.defaultWorldScriptableObject = world;
                    worldSelectionBG.SetWorldInstant(world);
                }
            }
            if (worldNameText != null)
            {
                worldNameText.text = world.worldName;
                worldNameText.color = world.selectionFontColor;
            }
            if (worldImage != null)
            {
                worldImage.sprite = currentWorld.isLocked ? world.selectionLockedImage : world.selectionUnlockedImage;
            }
        }

        private void HideLevels()
        {
            foreach (WorldLevelItem item in levelItems)
            {
                item.Clean();
                item.gameObject.SetActive(false);
            }
            if (levelsContainer != null)
            {
                levelsContainer.SetActive(false);
            }
            if (worldsContainer != null)
            {
                worldsContainer.SetActive(true);
            }
        }

        private void Log(string msg)
        {
            if (debugMode)
            {
                Debug.Log("WorldSelectionManager: " + msg);
            }
        }
    }
}
