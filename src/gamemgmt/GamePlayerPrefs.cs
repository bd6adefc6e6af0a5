/*
 * Keeps player settings and keyed value lists in Unity PlayerPrefs, and batches stat-change
 * notifications. A list is a PlayerPrefsList made of four parallel lists. ListWrite turns it into
 * JSON with JsonUtility and stores it under a list name, and ListRead reads it back. A stat update
 * sets a pending flush time, and GMUpdateLowFrequency fires onStatsUpdated once that time has
 * passed, then clears it. The music, sounds and vibration flags are stored as ints set to 1 or 0
 * and are read from PlayerPrefs on every access.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace com.lantavik.gamemgmt
{
    /// <summary>
    /// GameManager plugin for handling player prefs.
    /// More info at https://docs.unity3d.com/ScriptReference/PlayerPrefs.html.
    /// </summary>
    public class GamePlayerPrefs : GameManagerModule
    {
        /// <summary>
        /// Setting debugDeletePlayerPrefs in the inspector wipes all PlayerPrefs at the next
        /// low-frequency update, and also resets achievements when an achievements manager exists;
        /// the flag then turns itself off.
        /// </summary>
        [Header("GamePlayerPrefs ---------------")]
        [Header("Debug -----------------")]
        // Access the debug deletion easily from inspector
        public bool debugDeletePlayerPrefs = false;

        /// <summary>
        /// Gates every Debug.Log in this module, including the ones made through Log.
        /// </summary>
        public bool debugPlayerPrefs;

        [HideInInspector]
        public UnityAction onStatsUpdated;
        /// <summary>
        /// Fired by ListRead only when the list already existed in PlayerPrefs.
        /// </summary>
        public UnityAction<string, PlayerPrefsList> onReadList;
        /// <summary>
        /// Fired by ListWrite after the list's own onWrite and before the JSON is stored.
        /// </summary>
        public UnityAction<string, PlayerPrefsList> onWriteList;

        /// <summary>
        /// Pending flush time in unscaled seconds; 0 or less means no flush is pending. Example:
        /// OnStatsUpdated at 5.0 sets 6.0, and further calls before the flush leave it at 6.0.
        /// </summary>
        private float flushStatsTime;

        [HideInInspector]
        protected string moduleName = "GamePlayerPrefs";

        // Symbolic type for player prefs lists
        [System.Serializable]
        public class PlayerPrefsList
        {
            /// <summary>
            /// Entry i is keys[i] together with intValues[i], stringValues[i] and boolValues[i];
            /// every add and remove touches all four lists so the indices stay aligned.
            /// </summary>
            public List<string> keys = new List<string>();

            public List<int> intValues = new List<int>();

            public List<string> stringValues = new List<string>();

            public List<bool> boolValues = new List<bool>();

            /// <summary>
            /// Invoked by ListWrite with this list before it is serialized, so changes made in the
            /// callback are the ones stored.
            /// </summary>
            public UnityAction<PlayerPrefsList> onWrite;

            public PlayerPrefsList() 
            {

            }

            // Return key index
            public int GetKeyIndex(string key)
            {
                // Linear search returning the first match or -1; a null key matches entries that
                // were added without a key.
                return keys.IndexOf(key);
            }
            
            // Reset list
            public void Reset()
            {
                keys.Clear();
                intValues.Clear();
                stringValues.Clear();
                boolValues.Clear();
            }

            /// <summary>
            /// The default is returned only when the key is absent. A present entry added with
            /// another type returns its stored default, so AddIntValue(5, "a") followed by
            /// GetBoolValue("a", true) gives false.
            /// </summary>
            public bool GetBoolValue(string key, bool defaultValue = false)
            {
                PlayerPrefsListValue value = GetValue(key);
                
                if (value == null)
                    return defaultValue;

                return value.boolValue;
            }

            public int GetIntValue(string key, int defaultValue = 0)
            {
                PlayerPrefsListValue value = GetValue(key);

                if (value == null)
                    return defaultValue;

                return value.intValue;
            }

            public string GetStringValue(string key, string defaultValue = null)
            {
                PlayerPrefsListValue value = GetValue(key);

                if (value == null)
                    return defaultValue;

                return value.stringValue;
            }

            public PlayerPrefsListValue GetValue(string key)
            {
                int keyIdx = GetKeyIndex(key);

                if (keyIdx >= 0)
                    return GetValue(keyIdx);

                return null;
            }

            public PlayerPrefsListValue GetValue(int idx)
            {
                // A fresh PlayerPrefsListValue is built from the parallel lists, so editing the
                // returned object does not change the list.
                if (keys.Count > idx)
                {
                    PlayerPrefsListValue v = new PlayerPrefsListValue();
                    v.intValue = intValues[idx];
                    v.stringValue = stringValues[idx];
                    v.boolValue = boolValues[idx];
                    return v;
                }

                return null;
            }

            // Remove specified key and values from current list
            public bool RemoveValue(string key)
            {
                int keyIdx = GetKeyIndex(key);

                // Key found in list, remove it
                if (keyIdx >= 0)
                    return RemoveValue(keyIdx);

                return false;
            }

            public bool RemoveValue(int idx)
            {
                // Key index found, remove it
                if (keys.Count > idx)
                {
                    keys.RemoveAt(idx);
                    intValues.RemoveAt(idx);
                    stringValues.RemoveAt(idx);
                    boolValues.RemoveAt(idx);

                    return true;
                }

                return false;
            }

            /// <summary>
            /// Adding with an existing key replaces that entry: the old one is removed and the new
            /// one is appended at the end, so order changes. With a null key nothing is removed, so
            /// unkeyed entries accumulate and are reachable only by index.
            /// </summary>
            public void AddValue(PlayerPrefsListValue value, string key = null)
            {                
                if (key != null)
                    RemoveValue(key);

                keys.Add(key);
                intValues.Add(value.intValue);
                stringValues.Add(value.stringValue);
                boolValues.Add(value.boolValue);
            }

            /// <summary>
            /// Fields not passed keep the defaults -1, null and false, which the typed overloads
            /// below rely on.
            /// </summary>
            public void AddValue(int intValue = -1, string stringValue = null, bool boolValue = false, string key = null)
            {
                PlayerPrefsListValue value = new PlayerPrefsListValue();
                value.intValue = intValue;
                value.stringValue = stringValue;
                value.boolValue = boolValue;

                AddValue(value, key);
            }

            public void AddValue(int intValue, string key = null)
            {
                AddValue(intValue, null, false, key);
            }

            public void AddValue(string stringValue, string key = null)
            {
                AddValue(-1, stringValue, false, key);
            }

            public void AddValue(bool boolValue, string key = null)
            {
                AddValue(-1, null, boolValue, key);
            }

            public void AddBoolValue(bool boolValue, string key = null)
            {
                AddValue(boolValue, key);
            }

            public void AddStringValue(string stringValue, string key = null)
            {
                AddValue(stringValue, key);
            }

            public void AddIntValue(int intValue, string key = null)
            {
                AddValue(intValue, key);
            }
            
            // Get current list as Json string
            public string ToJson()
            {
                // JsonUtility writes the four public lists; the list name is not part of the JSON
                // and is supplied as the PlayerPrefs key instead.
                return JsonUtility.ToJson(this);
            }

            // Convert Json string to PlayerPrefsList
            public static PlayerPrefsList FromJson(string json)
            {
                return JsonUtility.FromJson<PlayerPrefsList>(json);
            }
        }

        [System.Serializable]
        public class PlayerPrefsListValue
        {
            public int intValue         = -1;
            public string stringValue;
            public bool boolValue       = false;
        }

        // Init game player prefs
        public override void GMStart()
        {
        }

        // GM update should be called in main update at GameManager
        public override void GMUpdateLowFrequency()
        {
			// Check for player prefs deletion debug trigger
            if (debugDeletePlayerPrefs)
            {
                // Cleared before the wipe so the deletion runs only once per inspector toggle.
                debugDeletePlayerPrefs = false;

                DeleteAll();

                if (gameManager.achievementsManager != null)
                    gameManager.achievementsManager.ResetAllAchievements();
            }

            // Check for flushStats trigger to avoid too many writes at once
            if (Time.unscaledTime > flushStatsTime && flushStatsTime > 0)
            {
                if (debugPlayerPrefs)
                    Debug.Log("Flush updated stats");
                // Trigger stats updated callback when flush triggered
                if (onStatsUpdated != null)
                    onStatsUpdated.Invoke();

                // Resetting to 0 lets the next stats call schedule a new flush. Because this check
                // runs only on low-frequency updates, the callback fires on the first such update
                // after the deadline rather than at the exact time.
                flushStatsTime = 0;
            }
        }

        // Flush stats with a delay of 1.0s
        public void OnStatsUpdated()
        {
            // Only trigger stats update in 1.0s
            if (flushStatsTime <= 0)
            {
                if (debugPlayerPrefs)
                    Debug.Log("Stats updated");

                // Only the first call in a window schedules anything, so a pending 10 s flush from
                // OnStatsUpdatedDelayed is not shortened to 1 s.
                flushStatsTime = Time.unscaledTime + 1.0f;
            }
        }

        /// <summary>
        /// Checks the achievements tied to statName, schedules a flush 10 s out if none is pending,
        /// and logs each unlock to Firebase Analytics. Returns the unlocked items, or an empty
        /// array when no stat name is given or there is no achievements manager.
        /// </summary>
        public AchievementItem[] OnStatsUpdatedDelayed(string statName = "")
        {
            AchievementItem[] achievementsUnlocked = new AchievementItem[0];

            // Check achievements completed only for stat name specified as argument
            if (statName != string.Empty && gameManager.achievementsManager != null)
                achievementsUnlocked = gameManager.achievementsManager.CheckAchievementsCompletionByStatName(statName);

            // Only trigger stats update in 10.0s (flush only after user has finished important actions, such as pack purchase, picking up extra coins, etc)
            if (flushStatsTime <= 0)
            {
                if (debugPlayerPrefs)
                    Debug.Log("Stats updated");

                // A pending 1 s flush is kept as is and not pushed back to 10 s.
                flushStatsTime = Time.unscaledTime + 10f;
            }

            foreach (AchievementItem item in achievementsUnlocked)
            {
                Firebase.Analytics.FirebaseAnalytics.LogEvent(
                    Firebase.Analytics.FirebaseAnalytics.EventUnlockAchievement,
                    Firebase.Analytics.FirebaseAnalytics.ParameterAchievementId, item.uid
                );
            }

            return achievementsUnlocked;
        }

        /// <summary>
        /// Removes every PlayerPrefs key, including the stored lists and the three settings, which
        /// then read as enabled again.
        /// </summary>
        public void DeleteAll()
        {
            PlayerPrefs.DeleteAll();

            if (debugPlayerPrefs)
                Debug.Log("Player prefs deleted");
        }

        public void Log(string msg)
        {
            if (debugPlayerPrefs)
                Debug.Log(msg);
        }

        public bool musicSetting
        {
            get
            {
                // A missing key defaults to 1, so music is on until turned off; any stored value
                // other than 1 reads as off.
                return PlayerPrefs.GetInt("musicSetting", 1) == 1;
            }
            set
            {
                // Stored as an int because PlayerPrefs has no bool type.
                PlayerPrefs.SetInt("musicSetting", value == true ? 1 : 0);
            }
        }

        public bool soundsSetting
        {
            get
            {
                // Same 1/0 scheme as musicSetting, on by default.
                return PlayerPrefs.GetInt("soundsSetting", 1) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("soundsSetting", value == true ? 1 : 0);
            }
        }

        public bool vibrationSetting
        {
            get
            {
                // Same 1/0 scheme, on by default; VibrationManager reads and writes this value.
                return PlayerPrefs.GetInt("vibrationSetting", 1) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("vibrationSetting", value == true ? 1 : 0);
            }
        }

        // List stored in playerPrefs: plain list of key, values
        public void ListWrite(string listName, PlayerPrefsList playerPrefsList)
        {
            // Trigger generic write list callback first
            if (playerPrefsList.onWrite != null)
                playerPrefsList.onWrite.Invoke(playerPrefsList);

            // Trigger general write callback
            if (onWriteList != null)
                onWriteList.Invoke(listName, playerPrefsList);

            // Store json
            PlayerPrefs.SetString(listName, playerPrefsList.ToJson());
        }

        // Return specified list from PlayerPrefs and its callback, if exists, or create an empty one
        public PlayerPrefsList ListRead(string listName)
        {
            // When the key exists, the stored JSON is parsed and onReadList fires. Otherwise an
            // empty list is stored at once so the key exists from then on, and onReadList does not
            // fire.
            if (PlayerPrefs.HasKey(listName))
            {
                PlayerPrefsList list = PlayerPrefsList.FromJson(PlayerPrefs.GetString(listName));
                
                // Trigger general read list callback
                if (onReadList != null)
                    onReadList.Invoke(listName, list);

                return list;
            }
            else // Create empty list and set object in playerPrefs
            {
                PlayerPrefsList list = new PlayerPrefsList();
                PlayerPrefs.SetString(listName, list.ToJson());
                return list;
            }
        }
    }
}
