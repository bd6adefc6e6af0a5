/*
 * Persists the player's progress, stars, boosters, animals and rating prompts in Unity
 * PlayerPrefs, on top of the base prefs class's ListRead/ListWrite lists and OnStatsUpdatedDelayed
 * notifications. Single values each sit under one int key, while per-world and per-level values
 * live in keyed PlayerPrefsList entries whose keys come from GetKeyForWorldLevel. List writes
 * follow one pattern: read the list, replace the entry, and assign it back through the property
 * setter, which stores it and raises the update. Star writes cascade from a level's stars to a
 * recount of that world and then of the overall total, and several setters also push the new value
 * to the lechuck stats API when it is ready.
 */
using System;
using com.lantavik.gamemgmt;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.Events;
using Sirenix.OdinInspector;

namespace com.lantavik.travelchef
{
	public class TravelChefGamePlayerPrefs : GamePlayerPrefs
	{
		/// <summary>
		/// Filled lazily by GameManager() and null until that method first runs.
		/// </summary>
		protected TravelChefGameManager tcGameManager;

        /// <summary>
        /// Hooks two listeners. Every unlocked achievement bumps the unread counter whatever the
        /// notify flag is. Clicking the achievement notification opens the "achievements" modal and
        /// pauses the play drawer while that modal is open.
        /// </summary>
        private void Start()
        {
            var achievementsManager = GameManager().achievementsManager;
            achievementsManager.onAchievementUnlocked += (achievement, notify) =>
            {
                playerNewAchievements++;
            };

            var achievementNotification = GameManager().notificationsManager.newAchievementNotification;
            achievementNotification.onAchievementNotificationClick += () =>
            {
                // Captured at click time so that the close callback resumes the drawer only when
                // this click paused it.
                bool inPlayScene = GamePlayManager.instance != null;
                if (inPlayScene)
                {
                    GamePlayManager.instance.drawerManager.Pause(true);
                }
                GameManager().modalsManagerHandler.OpenModal("achievements", () =>
                {
                    if (inPlayScene)
                    {
                        GamePlayManager.instance.drawerManager.Pause(false);
                    }
                });
            };
        }

        /// <summary>
        /// Fetches the singleton once and reuses it; while the singleton is still null, the lookup
        /// is retried on the next call.
        /// </summary>
        private TravelChefGameManager GameManager()
        {
            if (tcGameManager == null)
            {
                tcGameManager = TravelChefGameManager.instance;
            }
            return tcGameManager;
        }

        /// <summary>
        /// A high-water mark that defaults to 1. The setter ignores any value not above the stored
        /// one: with 3 stored, setting 2 or 3 writes nothing and raises no update.
        /// </summary>
        [ShowInInspector]
         public int bestWorld
        {
            get
            {
                return PlayerPrefs.GetInt("bestWorld", 1);
            }
            set
            {
                if (value > bestWorld)
                {
                    PlayerPrefs.SetInt("bestWorld", value);
                    OnStatsUpdatedDelayed("bestWorld");
                }
            }
        }
        
        /// <summary>
        /// Unlike bestWorld, this always overwrites, and -1 means unset. The playerStarsByWorld
        /// setter treats it as a zero-based world index, where 0 to 5 select the stat for worlds 1
        /// to 6.
        /// </summary>
        [ShowInInspector]
        public int currentWorldIdx
        {
            get
            {
                return PlayerPrefs.GetInt("currentWorldIdx", -1);
            }
            set
            {
                PlayerPrefs.SetInt("currentWorldIdx", value);
                OnStatsUpdatedDelayed("currentWorldIdx");
            }
        }

        /// <summary>
        /// Maps a world number, as a string, to the player's current level. The setter persists
        /// through ListWrite, logs the JSON in debug mode and then raises the update; the same
        /// setter shape repeats for the lists below.
        /// </summary>
        private PlayerPrefsList playerCurrentLevels
        {
            get
            {
                return ListRead("playerCurrentLevels");
            }
            set
            {
                ListWrite("playerCurrentLevels", value);
                if (debugPlayerPrefs)
                {
                    gameManager.DebugLog("playerCurrentLevels write " + JsonUtility.ToJson(value));
                }
                OnStatsUpdatedDelayed("playerCurrentLevels");
            }
        }
        
        /// <summary>
        /// Returns 1 for a world with no stored entry, so an unplayed world starts at its first
        /// level.
        /// </summary>
        public int GetPlayerCurrentLevelInWorld(int worldNumber)
        {
            var ppPlayerCurrentLevelInWorldValue = playerCurrentLevels.GetValue(worldNumber.ToString());
            if (ppPlayerCurrentLevelInWorldValue != null)
            {
                return ppPlayerCurrentLevelInWorldValue.intValue;
            }
            
            return 1;
        }
        
        /// <summary>
        /// Replaces the world's entry unconditionally, even with a lower level, unlike
        /// SetPlayerBestLevelForWorld. The final assignment goes through the setter, which persists
        /// the list and raises the update.
        /// </summary>
        public void SetPlayerCurrentLevelForWorld(int worldLevel, int worldNumber)
        {
            var playerCurrentLevels = this.playerCurrentLevels;
            playerCurrentLevels.RemoveValue(worldNumber.ToString());
            playerCurrentLevels.AddValue(worldLevel, worldNumber.ToString());
            this.playerCurrentLevels = playerCurrentLevels;
        }
        
        private PlayerPrefsList playerBestLevels
        {
            get
            {
                return ListRead("playerBestLevels");
            }
            set
            {
                ListWrite("playerBestLevels", value);
                if (debugPlayerPrefs)
                {
                    gameManager.DebugLog("playerBestLevels write " + JsonUtility.ToJson(value));
                }
                OnStatsUpdatedDelayed("playerBestLevels");
            }
        }

        /// <summary>
        /// Defaults to 1, like the current level.
        /// </summary>
        public int GetPlayerBestLevelInWorld(int worldNumber)
        {
            var ppPlayerBestLevelInWorldValue = playerBestLevels.GetValue(worldNumber.ToString());
            if (ppPlayerBestLevelInWorldValue != null)
            {
                return ppPlayerBestLevelInWorldValue.intValue;
            }
            
            return 1;
        }
        
        /// <summary>
        /// Only ever raises the best level. With no entry the baseline is 1, so setting 1 writes
        /// nothing and setting 2 stores 2.
        /// </summary>
        public void SetPlayerBestLevelForWorld(int worldLevel, int worldNumber)
        { 
            if (worldLevel > GetPlayerBestLevelInWorld(worldNumber))
            {
                var playerBestLevels = this.playerBestLevels;
                playerBestLevels.RemoveValue(worldNumber.ToString());
                playerBestLevels.AddValue(worldLevel, worldNumber.ToString());
                this.playerBestLevels = playerBestLevels;
            }
        }

        /// <summary>
        /// Advances the current world by one level. With best level b, if b+1 fits within the
        /// world's level count, it gives level b 2 or 3 stars (the int overload of Random.Range
        /// excludes 4), moves the current and best levels to b+1, and returns true. Example: a
        /// 10-level world at best 10 gives 11 &gt; 10, so nothing changes, the best-level and
        /// per-world star lists are printed, and false is returned.
        /// </summary>
        public bool Cheat1LevelForCurrentWorld()
        {
            var currentWorld = GameManager().config.GetCurrentWorld();
            var playerBestLevelsInWorld = GetPlayerBestLevelInWorld(currentWorld.number);
            var nextWorldLevel = playerBestLevelsInWorld + 1;
            if (nextWorldLevel <= currentWorld.worldLevels.Length)
            {
                // The stars are set before advancing the level, and this star write also recounts
                // the world and overall totals.
                SetPlayerStarsForWorldLevel(currentWorld.number, playerBestLevelsInWorld, UnityEngine.Random.Range(2, 4));
                SetPlayerCurrentLevelForWorld(nextWorldLevel, currentWorld.number);
                SetPlayerBestLevelForWorld(nextWorldLevel, currentWorld.number);
                return true;
            }
            
            print("------ Best levels: -------");
            print(playerBestLevels.ToJson());
            print("------ Stars by world: -------");
            print(playerStarsByWorld.ToJson());
            return false;
        }

        /// <summary>
        /// Running total of all stars, normally written by RecalculateTotalStars. The analytics
        /// event fires only when the value rises, but the write, the update and the API push happen
        /// on every set. The API call reads the value back after it is stored.
        /// </summary>
        public int playerTotalStars
        {
	        get
	        {
		        return PlayerPrefs.GetInt("playerTotalStars", 0);
	        }
	        set
	        {
		        if (value > playerTotalStars)
		        {
                    FirebaseAnalytics.LogEvent("player_total_stars", "stars", value);
                }
                PlayerPrefs.SetInt("playerTotalStars", value);
                OnStatsUpdatedDelayed("playerTotalStars");
                
                if (gameManager.IsLechuckApiReady())
                {
                    gameManager.lechuck.api.putStat((put) => {
                    
                    }, TravelChefGameManager.instance.config.lechuckStatTotalStars, playerTotalStars, true);
                }
            }
        }
        
        /// <summary>
        /// Separator between the world and level parts of composite keys; RecalculateWorldStars
        /// splits keys at its first occurrence.
        /// </summary>
        private string separator = "-";
        /// <summary>
        /// Builds keys such as "2-7" for world 2, level 7. The lists for lost games, plays and
        /// clues append their own suffix to this key.
        /// </summary>
        public string GetKeyForWorldLevel(int worldNumber, int worldLevelNumber) {
            return worldNumber + separator + worldLevelNumber;
        }
        
        /// <summary>
        /// Maps a world number to that world's star total; only RecalculateWorldStars writes it.
        /// </summary>
        private PlayerPrefsList playerStarsByWorld
        {
            get
            {
                return ListRead("playerStarsByWorld");
            }
            set
            {
                ListWrite("playerStarsByWorld", value);
                if (debugPlayerPrefs)
                {
                    gameManager.DebugLog("playerStarsByWorld write " + JsonUtility.ToJson(value));
                }
                OnStatsUpdatedDelayed("playerStarsByWorld");
                
                // Updates for all six per-world star properties are raised on every write,
                // whichever world changed.
                OnStatsUpdatedDelayed("starsForWorld01");
                OnStatsUpdatedDelayed("starsForWorld02");
                OnStatsUpdatedDelayed("starsForWorld03");
                OnStatsUpdatedDelayed("starsForWorld04");
                OnStatsUpdatedDelayed("starsForWorld05");
                OnStatsUpdatedDelayed("starsForWorld06");
                
                // API UPDATE
                if (gameManager.IsLechuckApiReady())
                {
                    // The stat pushed here follows currentWorldIdx, not the world that was just
                    // recalculated. An index of -1 (unset) or above 5 matches no case, so nothing
                    // is sent.
                    switch (currentWorldIdx)
                    {
                        case 0:
                            gameManager.lechuck.api.putStat((put) => {
                            
                            }, TravelChefGameManager.instance.config.lechuckStatTotalStarsWorld01, starsForWorld01, true);
                            break;
                            
                        case 1:
                            gameManager.lechuck.api.putStat((put) => {
                            
                            }, TravelChefGameManager.instance.config.lechuckStatTotalStarsWorld02, starsForWorld02, true);
                            break;
                            
                        case 2:
                            gameManager.lechuck.api.putStat((put) => {
                            
                            }, TravelChefGameManager.instance.config.lechuckStatTotalStarsWorld03, starsForWorld03, true);
                            break;
                            
                        case 3:
                            gameManager.lechuck.api.putStat((put) => {
                            
                            }, TravelChefGameManager.instance.config.lechuckStatTotalStarsWorld04, starsForWorld04, true);
                            break;
                            
                        case 4:
                            gameManager.lechuck.api.putStat((put) => {
                            
                            }, TravelChefGameManager.instance.config.lechuckStatTotalStarsWorld05, starsForWorld05, true);
                            break;
                            
                        case 5:
                            gameManager.lechuck.api.putStat((put) => {
                            
                            }, TravelChefGameManager.instance.config.lechuckStatTotalStarsWorld06, starsForWorld06, true);
                            break;
                    }
                }
                // END API UPDATE
            }
        }
        
        /// <summary>
        /// Returns 0 for a world with no entry.
        /// </summary>
        public int GetPlayerStarsForWorld(int worldNumber)
        {
            var ppPlayerStarsForWorldValue = playerStarsByWorld.GetValue(worldNumber.ToString());
            if (ppPlayerStarsForWorldValue != null)
            {
                return ppPlayerStarsForWorldValue.intValue;
            }
            return 0;
        }

        /// <summary>
        /// Fixed views for worlds 1 to 6, matching the update names raised by the
        /// playerStarsByWorld setter.
        /// </summary>
        public int starsForWorld01
        {
            get
            {
                return GetPlayerStarsForWorld(1);
            }
        }
        
        public int starsForWorld02
        {
            get
            {
                return GetPlayerStarsForWorld(2);
            }
        }
        
        public int starsForWorld03
        {
            get
            {
                return GetPlayerStarsForWorld(3);
            }
        }
        
        public int starsForWorld04
        {
            get
            {
                return GetPlayerStarsForWorld(4);
            }
        }
        
        public int starsForWorld05
        {
            get
            {
                return GetPlayerStarsForWorld(5);
            }
        }
        
        public int starsForWorld06
        {
            get
            {
                return GetPlayerStarsForWorld(6);
            }
        }

        /// <summary>
        /// Maps "world-level" keys to the best star count earned on that level.
        /// </summary>
        public PlayerPrefsList playerStarsByWorldLevel
        {
            get
            {
                return ListRead("playerStarsByWorldLevel");
            }
            set
            {
                ListWrite("playerStarsByWorldLevel", value);
                if (debugPlayerPrefs)
                {
                    gameManager.DebugLog("playerStarsByWorldLevel write " + JsonUtility.ToJson(value));
                }
                OnStatsUpdatedDelayed("playerStarsByWorldLevel");
            }
        }
        
        public int GetPlayerStarsForWorldLevel(int worldNumber, int worldLevel)
        {
            string key = GetKeyForWorldLevel(worldNumber, worldLevel);
            var ppPlayerStarsForWorldLevelValue = playerStarsByWorldLevel.GetValue(key);
            if (ppPlayerStarsForWorldLevelValue != null)
            {
                return ppPlayerStarsForWorldLevelValue.intValue;
            }
            return 0;
        }
        
        /// <summary>
        /// Only raises a level's stars, so with 2 stored a call with 1 leaves 2. The world and
        /// total recount at the end still runs on every call, including when nothing was written.
        /// </summary>
        public void SetPlayerStarsForWorldLevel(int worldNumber, int worldLevel, int stars)
        {
            int currentStars = GetPlayerStarsForWorldLevel(worldNumber, worldLevel);
            if (stars > currentStars)
            {
                string key = GetKeyForWorldLevel(worldNumber, worldLevel);
                var playerStarsWorldLevel = this.playerStarsByWorldLevel;
                playerStarsWorldLevel.RemoveValue(key);
                playerStarsWorldLevel.AddValue(stars, key);
                this.playerStarsByWorldLevel = playerStarsWorldLevel;
            }
            RecalculateWorldStars(worldNumber);
        }
        
        public PlayerPrefsList consecutiveLostByWorldLevel
        {
            get
            {
                return ListRead("consecutiveLostByWorldLevel");
            }
            set
            {
                ListWrite("consecutiveLostByWorldLevel", value);
                if (debugPlayerPrefs)
                {
                    gameManager.DebugLog("consecutiveLostByWorldLevel write " + JsonUtility.ToJson(value));
                }
                OnStatsUpdatedDelayed("consecutiveLostByWorldLevel");
            }
        }
        
        public int GetPlayerConsecutiveLostForLevel(int worldNumber, int worldLevel)
        {
            // The suffix sets these keys apart from plain level keys, e.g. "2-7_consecutive_lost".
            string key = GetKeyForWorldLevel(worldNumber, worldLevel)+"_consecutive_lost";
            var ppPlayerConsecutiveLostForLevelValue = consecutiveLostByWorldLevel.GetValue(key);
            if (ppPlayerConsecutiveLostForLevelValue != null)
            {
                return ppPlayerConsecutiveLostForLevelValue.intValue;
            }
            return 0;
        }
        
        /// <summary>
        /// Overwrites with whatever count is passed, so the caller does the counting.
        /// </summary>
        public void SetPlayerConsecutiveLostForLevel(int worldNumber, int worldLevel, int consecutiveLostGames)
        {
            string key = GetKeyForWorldLevel(worldNumber, worldLevel)+"_consecutive_lost";
            var ppConsecutiveLost = this.consecutiveLostByWorldLevel;
            ppConsecutiveLost.RemoveValue(key);
            ppConsecutiveLost.AddValue(consecutiveLostGames, key);
            this.consecutiveLostByWorldLevel = ppConsecutiveLost;
        }
        
        public PlayerPrefsList totalPlaysByWorldLevel
        {
            get
            {
                return ListRead("totalPlaysByWorldLevel");
            }
            set
            {
                ListWrite("totalPlaysByWorldLevel", value);
                if (debugPlayerPrefs)
                {
                    gameManager.DebugLog("totalPlaysByWorldLevel write " + JsonUtility.ToJson(value));
                }
                OnStatsUpdatedDelayed("totalPlaysByWorldLevel");
            }
        }
        
        public int GetTotalPlaysForLevel(int worldNumber, int worldLevel)
        {
            string key = GetKeyForWorldLevel(worldNumber, worldLevel)+"_totalPlays";
            var ppTotalPlaysForLevelValue = totalPlaysByWorldLevel.GetValue(key);
            if (ppTotalPlaysForLevelValue != null)
            {
                return ppTotalPlaysForLevelValue.intValue;
            }
            return 0;
        }
        
        /// <summary>
        /// Like the lost-games counter, this stores the given total as it is.
        /// </summary>
        public void SetTotalPlaysForLevel(int worldNumber, int worldLevel, int totalPlays)
        {
            string key = GetKeyForWorldLevel(worldNumber, worldLevel)+"_totalPlays";
            var ppTotalPlaysCount = this.totalPlaysByWorldLevel;
            ppTotalPlaysCount.RemoveValue(key);
            ppTotalPlaysCount.AddValue(totalPlays, key);
            this.totalPlaysByWorldLevel = ppTotalPlaysCount;
        }
        
        public PlayerPrefsList totalUsedCluesByWorldLevel
        {
            get
            {
                return ListRead("totalUsedCluesByWorldLevel");
            }
            set
            {
                ListWrite("totalUsedCluesByWorldLevel", value);
                if (debugPlayerPrefs)
                {
                    gameManager.DebugLog("totalUsedCluesByWorldLevel write " + JsonUtility.ToJson(value));
                }
                OnStatsUpdatedDelayed("totalUsedCluesByWorldLevel");
            }
        }
        
        public int GetTotalUsedCluesForLevel(int worldNumber, int worldLevel)
        {
            string key = GetKeyForWorldLevel(worldNumber, worldLevel)+"_totalUsedClues";
            var ppTotalCluesForLevelValue = totalUsedCluesByWorldLevel.GetValue(key);
            if (ppTotalCluesForLevelValue != null)
            {
                return ppTotalCluesForLevelValue.intValue;
            }
            return 0;
        }

        /// <summary>
        /// Reads the stored count, writes it plus one (0 becomes 1 for a new level), and also bumps
        /// the global used-clue counter, whose setter pushes its own stat.
        /// </summary>
        public void IncrementTotalUsedCluesForLevel(int worldNumber, int worldLevel)
        {
	        string key = GetKeyForWorldLevel(worldNumber, worldLevel) + "_totalUsedClues";
	        var ppTotalCluesCount = this.totalUsedCluesByWorldLevel;
	        // This call reads the list again through ListRead, so it returns the stored count from
	        // before this method's write.
	        var currentUsedClues = GetTotalUsedCluesForLevel(worldNumber, worldLevel);
	        ppTotalCluesCount.RemoveValue(key);
	        ppTotalCluesCount.AddValue(currentUsedClues+1, key);
	        this.totalUsedCluesByWorldLevel = ppTotalCluesCount;
	        playerUsedClueBoosters++;
        }
        
        /// <summary>
        /// Sums the stars of every level key whose world prefix equals worldNumber, stores that sum
        /// as the world's entry, and then recounts the overall total.
        /// </summary>
        private void RecalculateWorldStars(int worldNumber)
        {
            Log("Recalculating world #" + worldNumber + " total stars......");
            
            string key = string.Empty;
            int foundWorldNumber = -1;
            int totalStarsForWorld = 0;
            // The property is read again on each loop test and each access in the body, and every
            // read goes through ListRead.
            for (int i=0; i<playerStarsByWorldLevel.keys.Count; i++)
            {
                key = playerStarsByWorldLevel.keys[i];
                if (key != null)
                {
                    int indexOfSeparator = key.IndexOf(separator);
                    // Keys with no separator (index -1) or starting with it (index 0) are skipped,
                    // so "-1-3" never counts. For "12-4" the separator is at index 2 and the
                    // prefix parses to 12; int.Parse throws if the prefix is not an integer.
                    if (indexOfSeparator > 0)
                    {
                        foundWorldNumber = int.Parse(key.Substring(0, indexOfSeparator));
                        if (foundWorldNumber == worldNumber)
                        {
                            // Looks the value up by the loop position i, the same position the key
                            // was taken from.
                            var ppStarsForLevel = playerStarsByWorldLevel.GetValue(i);
                            totalStarsForWorld += ppStarsForLevel.intValue;
                        }
                    }
                }
            }
            // The world's total is replaced even when it is 0, so every recounted world has an
            // entry.
            var playerStarsWorld = this.playerStarsByWorld;
            playerStarsWorld.RemoveValue(worldNumber.ToString());
            playerStarsWorld.AddValue(totalStarsForWorld, worldNumber.ToString());
            this.playerStarsByWorld = playerStarsWorld;
            
            Log("Recalculated world #" + worldNumber + " total stars:" + totalStarsForWorld);
            
            RecalculateTotalStars();
        }
        
        /// <summary>
        /// Sums every world total in playerStarsByWorld and assigns the result through
        /// playerTotalStars, whose setter handles analytics and the API push.
        /// </summary>
        private void RecalculateTotalStars()
        {
	        Log("Recalculating total stars......");
            int totalStars = 0;
            for (int i=0; i<playerStarsByWorld.keys.Count; i++)
            {
                var ppPlayerStarsForWorldValue = playerStarsByWorld.GetValue(i);
                totalStars += ppPlayerStarsForWorldValue.intValue;
            }
            playerTotalStars = totalStars;
            Log("Recalculated total stars: " + playerTotalStars);
        }
        
        /// <summary>
        /// Unread-achievement counter, incremented by the listener in Start. Like playerNewAnimals,
        /// its setter raises no stats update.
        /// </summary>
        public int playerNewAchievements
        {
            get
            {
                return PlayerPrefs.GetInt("playerNewAchievements", 0);
            }
            set
            {
                PlayerPrefs.SetInt("playerNewAchievements", value);
            }
        }

        public int playerNewAnimals
        {
	        get
	        {
		        return PlayerPrefs.GetInt("playerNewAnimals", 0);
	        }
	        set
	        {
		        PlayerPrefs.SetInt("playerNewAnimals", value);
	        }
        }
        
        public int PlayerTotalSupplyBoxes {
	        get {
		        return PlayerPrefs.GetInt( "playerTotalSupplyBoxes", 0);
	        } 
	        set {
		        PlayerPrefs.SetInt("playerTotalSupplyBoxes", value);
		        OnStatsUpdatedDelayed("playerTotalSupplyBoxes");
	        }
        }

        /// <summary>
        /// Maps "world-level" keys to a collected flag.
        /// </summary>
        public PlayerPrefsList playerSupplyBoxesCollected
        {
            get
            {
                return ListRead("playerSupplyBoxesCollected");
            }
            set
            {
                ListWrite("playerSupplyBoxesCollected", value);
                if(debugPlayerPrefs)
                {
                    gameManager.DebugLog("playerSupplyBoxesCollected write "+value.ToJson());
                }
                OnStatsUpdatedDelayed("playerSupplyBoxesCollected");
            }
        }

        /// <summary>
        /// Returns false when the level has no entry.
        /// </summary>
        public bool GetPlayerSupplyBoxForWorldLevel(int worldNumber, int levelNumber)
        {
	        var key = GetKeyForWorldLevel(worldNumber, levelNumber);
	        var ppBoxCollectedForWorldLevel = playerSupplyBoxesCollected.GetValue(key);
	        if (ppBoxCollectedForWorldLevel != null)
	        {
		        return ppBoxCollectedForWorldLevel.boolValue;
	        }

	        return false;
        }

        /// <summary>
        /// Reads through ListRead directly, but still assigns back through the property so the
        /// write is persisted and announced.
        /// </summary>
        public void SetSupplyBoxCollectedForWorldLevel(int worldNumber, int worldLevel)
        {
	        var key = GetKeyForWorldLevel(worldNumber, worldLevel);
	        var playerSupplyBoxes = this.ListRead("playerSupplyBoxesCollected");
	        playerSupplyBoxes.RemoveValue(key);
	        playerSupplyBoxes.AddValue(true, key);
	        playerSupplyBoxesCollected = playerSupplyBoxes;
        }
        
        public int playerTotalInkBoosters
        {
	        get
	        {
		        return PlayerPrefs.GetInt("playerTotalInkBoosters", 0);
	        }
	        set
	        {
		        PlayerPrefs.SetInt("playerTotalInkBoosters", value);
		        OnStatsUpdatedDelayed("playerTotalInkBoosters");
	        }
        }

        public int playerTotalLineBoosters
        {
	        get
	        {
		        return PlayerPrefs.GetInt("playerTotalLineBoosters", 0);
	        }
	        set
	        {
		        PlayerPrefs.SetInt("playerTotalLineBoosters", value);
		        OnStatsUpdatedDelayed("playerTotalLineBoosters");
	        }
        }
        
        public int playerUsedInkBoosters
        {
	        get
	        {
		        return PlayerPrefs.GetInt("playerUsedInkBoosters", 0);
	        }
	        set
	        {
		        PlayerPrefs.SetInt("playerUsedInkBoosters", value);
			    OnStatsUpdatedDelayed("playerUsedInkBoosters");
	        }
        }
        
        public int playerUsedLineBoosters
        {
	        get
	        {
		        return PlayerPrefs.GetInt("playerUsedLineBoosters", 0);
	        }
	        set
	        {
		        PlayerPrefs.SetInt("playerUsedLineBoosters", value);
				OnStatsUpdatedDelayed("playerUsedLineBoosters");
	        }
        }
        
        /// <summary>
        /// Incremented by IncrementTotalUsedCluesForLevel; each set pushes the stored value to the
        /// API when it is ready.
        /// </summary>
        public int playerUsedClueBoosters
        {
	        get
	        {
		        return PlayerPrefs.GetInt("playerUsedClueBoosters", 0);
	        }
	        set
	        {
		        PlayerPrefs.SetInt("playerUsedClueBoosters", value);
		        OnStatsUpdatedDelayed("playerUsedClueBoosters");
		        
		        if (gameManager.IsLechuckApiReady())
		        {
			        gameManager.lechuck.api.putStat((put) => {
                    
			        }, TravelChefGameManager.instance.config.lechuckStatUsedClueBoosters, playerUsedClueBoosters, true);
		        }
	        }
        }

        public PlayerPrefsList animalsUnlocked
        {
            get
            {
                return ListRead("animals-unlocked");
            }
            set
            {
                ListWrite("animals-unlocked", value);
                // Kept in sync on every write by counting the entries stored with true;
                // SetAnimalStatus keeps a key for locked animals too.
                totalAnimalsUnlocked = value.boolValues.FindAll(unlocked => unlocked).Count;
                if(debugPlayerPrefs)
                {
                    gameManager.DebugLog("animals-unlocked write "+value.ToJson());
                }
                OnStatsUpdatedDelayed("animals-unlocked");
            }
        }
        
        public bool IsAnimalUnlocked(string animalId)
        {
            return animalsUnlocked.GetBoolValue(animalId);
        }
        
        /// <summary>
        /// Only an unlock raises the per-animal update named after the id; locking still rewrites
        /// the list and the derived total.
        /// </summary>
        public void SetAnimalStatus(string animalId, bool status)
        {
            var animalsUnlocked = this.animalsUnlocked;
            animalsUnlocked.RemoveValue(animalId);
            animalsUnlocked.AddBoolValue(status, animalId);
            this.animalsUnlocked = animalsUnlocked;
            if (status)
            {
                OnStatsUpdatedDelayed("animals-unlocked-"+animalId);
            }
        }
        
        /// <summary>
        /// Derived count, written by the animalsUnlocked setter on every list write; each set also
        /// pushes it to the API.
        /// </summary>
        public int totalAnimalsUnlocked
        {
	        get
	        {
		        return PlayerPrefs.GetInt("totalAnimalsUnlocked", 0);
	        }
	        set
	        {
		        PlayerPrefs.SetInt("totalAnimalsUnlocked", value);
		        OnStatsUpdatedDelayed("totalAnimalsUnlocked");
		        
		        if (gameManager.IsLechuckApiReady())
		        {
			        gameManager.lechuck.api.putStat((put) => {
                    
			        }, TravelChefGameManager.instance.config.lechuckStatAnimalsUnlocked, totalAnimalsUnlocked, true);
		        }
	        }
        }
        
        public int inkCleared1Line
        {
	        get
	        {
		        return PlayerPrefs.GetInt("inkCleared1Line", 0);
	        }
	        set
	        {
		        PlayerPrefs.SetInt("inkCleared1Line", value);
		        OnStatsUpdatedDelayed("inkCleared1Line");
		        
		        // The API receives the constant 1 here, not the stored count.
		        if (gameManager.IsLechuckApiReady())
		        {
			        gameManager.lechuck.api.putStat((put) => {
                    
			        }, TravelChefGameManager.instance.config.lechuckStatInkCleared, 1, true);
		        }
	        }
        }
        
        public int playWonFirstAttempt
        {
	        get
	        {
		        return PlayerPrefs.GetInt("playWonFirstAttempt", 0);
	        }
	        set
	        {
		        PlayerPrefs.SetInt("playWonFirstAttempt", value);
		        OnStatsUpdatedDelayed("playWonFirstAttempt");
		        
		        if (gameManager.IsLechuckApiReady())
		        {
			        gameManager.lechuck.api.putStat((put) => {
                    
			        }, TravelChefGameManager.instance.config.lechuckStatWonFirstAttempt, playWonFirstAttempt, true);
		        }
	        }
        }
        
        public int playerTotalInkUsed
        {
	        get
	        {
		        return PlayerPrefs.GetInt("playerTotalInkUsed", 0);
	        }
	        set
	        {
		        PlayerPrefs.SetInt("playerTotalInkUsed", value);
		        OnStatsUpdatedDelayed("playerTotalInkUsed");
		        
		        if (gameManager.IsLechuckApiReady())
		        {
			        gameManager.lechuck.api.putStat((put) => {
                    
			        }, TravelChefGameManager.instance.config.lechuckStatTotalInkUsed, playerTotalInkUsed, true);
		        }
	        }
        }
        
        /// <summary>
        /// Stored as 1 or 0, and any other stored int reads as false.
        /// </summary>
        public bool introViewed
        {
            get
            {
                return PlayerPrefs.GetInt("introViewed", 0)==1;
            }
            set
            {
                PlayerPrefs.SetInt("introViewed", value?1:0);
            }
        }
        public int totalAppOpens
        {
	        get
	        {
		        return PlayerPrefs.GetInt("totalAppOpens", 0);
	        }
	        set
	        {
		        PlayerPrefs.SetInt("totalAppOpens", value);
	        }
        }

        /// <summary>
        /// Maps version strings to a rated flag; unlike most lists here, its setter raises no stats
        /// update.
        /// </summary>
        public PlayerPrefsList userRatedVersions
        {
            get
            {
                return ListRead("rated-versions");
            }
            set
            {
                ListWrite("rated-versions", value);
                if(debugPlayerPrefs)
                {
                    gameManager.DebugLog("rated-versions write "+value.ToJson());
                }
            }
        }
        
        public bool IsVersionRated(string version)
        {
            return userRatedVersions.GetBoolValue(version);
        }
        
        /// <summary>
        /// Replaces any entry for the version with true.
        /// </summary>
        public void SetRatedVersion(string version)
        {
            var ratedVersions = this.userRatedVersions;
            ratedVersions.RemoveValue(version);
            ratedVersions.AddBoolValue(true, version);
            this.userRatedVersions = ratedVersions;
        }
        
        public int userDeclinedRateTimes
        {
	        get
	        {
		        return PlayerPrefs.GetInt("userDeclinedRateTimes", 0);
	        }
	        set
	        {
		        PlayerPrefs.SetInt("userDeclinedRateTimes", value);
	        }
        }
	}
}
