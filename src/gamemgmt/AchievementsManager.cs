/*
 * Keeps a list of achievement assets in step with PlayerPrefs and unlocks them when their stat
 * conditions are met. Start restores each item's completed flag from PlayerPrefs and can schedule
 * a delayed check of every locked, enabled achievement; a check limited to one stat can also be
 * run by name. Each unlock goes through UnlockAchievement, which persists the flag, raises
 * onAchievementUnlocked and sends an analytics event. The query methods filter the same
 * availableAchievements array by completion, enabled state, stat or position.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;

namespace com.lantavik.gamemgmt
{
    public class AchievementsManager : GameManagerModule
    {
        [HideInInspector] protected string moduleName = "AchievementsManager";

        [Header("AchievementsManager ---------------")]
        public bool autoScheduleCheckAchievements = true;

        /// <summary>
        /// Acts as a one-shot trigger: on the next Update after it is set, every achievement is
        /// persisted and the flag is cleared again.
        /// </summary>
        public bool doPersistAllAchievements = false;
        
        public AchievementItem[] availableAchievements;

        /// <summary>
        /// Prefix of each PlayerPrefs key, with the achievement uid appended, so "userAch-" with
        /// uid "first_win" gives "userAch-first_win".
        /// </summary>
        public string userAchievementKey = "userAch-";

        /// <summary>
        /// Receives the unlocked item and the notify flag given to UnlockAchievement, so listeners
        /// can tell silent unlocks from announced ones.
        /// </summary>
        public UnityAction<AchievementItem,bool> onAchievementUnlocked;

        /// <summary>
        /// Set while a delayed CheckAllAchievementsCompletion is pending, so repeated schedule
        /// requests collapse into one call.
        /// </summary>
        bool checkAllAchievementsCompletionScheduled = false;

        void Start()
        {
            // Without the game manager or its prefs object nothing is loaded or checked, since
            // CheckCompletion reads its stats from that prefs object.
            if (gameManager == null || gameManager.gamePlayerPrefs == null) return;
            
            // Loading comes before scheduling so that the delayed check skips items already
            // completed in saved data.
            LoadUserAchievements();

            if (autoScheduleCheckAchievements)
            {
                ScheduleCheckAllAchievementsCompletion();
            }
        }


        void Update()
        {
            if (doPersistAllAchievements)
            {
                doPersistAllAchievements = false;
                PersistAllAchievements();
            }
        }

        public void ScheduleCheckAllAchievementsCompletion()
        {
            if (!checkAllAchievementsCompletionScheduled)
            {
                checkAllAchievementsCompletionScheduled = true;
                // The check runs two seconds later, invoked by method name; the pending flag is
                // cleared when CheckAllAchievementsCompletion starts.
                Invoke("CheckAllAchievementsCompletion", 2f);
            }
        }

        /// <summary>
        /// Only locked, enabled items whose stat equals statName are checked. The result holds the
        /// items newly unlocked, and is empty if there are none.
        /// </summary>
        public AchievementItem[] CheckAchievementsCompletionByStatName(string statName)
        {
            AchievementItem[] lockedAchievements = GetLockedAchievements(statName);
            return CheckAchievementsCompletion(lockedAchievements);
        }

        public AchievementItem[] CheckAllAchievementsCompletion()
        {
            checkAllAchievementsCompletionScheduled = false;
            AchievementItem[] lockedAchievements = GetLockedAchievements();
            return CheckAchievementsCompletion(lockedAchievements);
        }

        /// <summary>
        /// Each item is checked and unlocked with notification; only items whose check returns true
        /// are collected, in list order.
        /// </summary>
        protected AchievementItem[] CheckAchievementsCompletion(AchievementItem[] achList)
        {
            List<AchievementItem> newAchievementsUnlocked = new List<AchievementItem>();

            foreach (AchievementItem achItem in achList)
            {
                bool unlocked = UnlockAchievementAndNotify(achItem);
                if (unlocked)
                {
                    newAchievementsUnlocked.Add(achItem);

                    if (debugMode) Debug.Log("Achievement " + achItem.uid + " unlocked");
                }
            }

            return newAchievementsUnlocked.ToArray();
        }


        protected bool UnlockAchievementAndNotify(AchievementItem achievementItem)
        {
            return UnlockAchievement(achievementItem, true, true);
        }
        protected bool UnlockAchievementWithoutNotifying(AchievementItem achievementItem)
        {
            return UnlockAchievement(achievementItem, true, false);
        }

        /// <summary>
        /// Marks the item completed without reading its stat; persisting, the listener and
        /// analytics run only if the item was not already completed.
        /// </summary>
        protected void UnlockAchievementWithoutCheck(AchievementItem achievementItem)
        {
             UnlockAchievement(achievementItem, false, true);
        }

        /// <summary>
        /// check chooses between testing the stat condition and forcing completion, while notify is
        /// only passed on to onAchievementUnlocked. When the result is false, nothing is persisted,
        /// raised or sent.
        /// </summary>
        protected bool UnlockAchievement(AchievementItem achievementItem, bool check, bool notify)
        {
            bool unlocked = false;

            if (check)
            {
                unlocked = achievementItem.CheckCompletion();
            }
            else
            {
                unlocked = achievementItem.CompleteWithoutCheck();
            }

            if (unlocked)
            {
                PersistAchievement(achievementItem);

                if (onAchievementUnlocked != null) onAchievementUnlocked(achievementItem,notify);
                
                Analytics.CustomEvent("ach-unlock", new Dictionary<string, object>
                {
                    { "ach-uid", achievementItem.uid }
                });  
            }

            return unlocked;
        }

        /// <summary>
        /// An empty statName matches every stat. enabled is compared by equality, so passing false
        /// returns the disabled locked items. A null or empty list yields an empty array.
        /// </summary>
        public AchievementItem[] GetLockedAchievements(string statName = "", bool enabled = true)
        {
            if (availableAchievements == null || availableAchievements.Length == 0) return new List<AchievementItem>().ToArray();

            AchievementItem[] lockedAchievements = System.Array.FindAll(availableAchievements,
                ach => (ach.completed == false) && (ach.enabled == enabled) && (statName != string.Empty ? ach.stat == statName : true));

            return lockedAchievements;
        }

        public AchievementItem[] GetUnlockedAchievements(string statName = "", bool enabled = true, bool randomize = false)
        {
            if (availableAchievements == null || availableAchievements.Length == 0) return new List<AchievementItem>().ToArray();

            AchievementItem[] unlockedAchievements = System.Array.FindAll(availableAchievements,
                ach => (ach.completed == true) && (ach.enabled == enabled) && (statName != string.Empty ? ach.stat == statName : true));

            if (randomize)
            {
                // Each item gets a random key from 0 to 9998 and the items are sorted by it; items
                // that draw equal keys keep their original relative order.
                unlockedAchievements = unlockedAchievements.OrderBy(ach => Random.Range(0, 9999)).ToArray();
            }

            return unlockedAchievements;
        }

        public AchievementItem[] GetAchievementsSorted()
        {
            if (availableAchievements == null || availableAchievements.Length == 0) return new List<AchievementItem>().ToArray();

            AchievementItem[] list = System.Array.FindAll(availableAchievements, ach => ach.enabled == true);
            // Sorted ascending by position, with equal positions keeping list order.
            return list.OrderBy(ach => ach.position).ToArray();
        }

        /// <summary>
        /// Counts enabled items, or only the enabled completed ones; with 10 enabled items of which
        /// 3 are completed, true returns 3 and false returns 10.
        /// </summary>
        public int GetTotalEnabledAchievements(bool onlyUnlocked = false)
        {
            if (availableAchievements == null || availableAchievements.Length == 0) return 0;

            AchievementItem[] list = System.Array.FindAll(availableAchievements,
                ach => (ach.enabled == true) && (onlyUnlocked == true ? ach.completed == true : true));

            return list.Length;
        }

        public void PersistAchievement(AchievementItem achievementItem)
        {
            string key = userAchievementKey + achievementItem.uid;

            // A completed item is stored as 1, while an incomplete one has its key removed rather
            // than stored as 0; LoadUserAchievements treats both absence and any value other than
            // 1 as not completed.
            if (achievementItem.IsCompleted())
            {
                PlayerPrefs.SetInt(key, 1);
            }
            else
            {
                if (PlayerPrefs.HasKey(key))
                {
                    PlayerPrefs.DeleteKey(key);
                }
            }
        }

        public void PersistAllAchievements()
        {
            foreach (AchievementItem ach in availableAchievements)
            {
                PersistAchievement(ach);
            }
        }

        /// <summary>
        /// Clears both the in-memory flag and the saved key of every item.
        /// </summary>
        public void ResetAllAchievements()
        {
            foreach (AchievementItem ach in availableAchievements)
            {
                ach.SetUncompleted();

                string key = userAchievementKey + ach.uid;
                if (PlayerPrefs.HasKey(key))
                {
                    PlayerPrefs.DeleteKey(key);
                }
            }
        }

        /// <summary>
        /// Every non-null item is set from saved data, so a completed flag left on the asset itself
        /// is overridden; only a stored 1 counts as completed.
        /// </summary>
        public void LoadUserAchievements()
        {
            foreach (AchievementItem ach in availableAchievements)
            {
                if (ach == null) continue;

                string key = userAchievementKey + ach.uid;
                if (PlayerPrefs.HasKey(key))
                {
                    bool completed = PlayerPrefs.GetInt(key) == 1 ? true : false;

                    if (completed)
                    {
                        ach.CompleteWithoutCheck();
                    }
                    else
                    {
                        ach.SetUncompleted();
                    }
                }
                else
                {
                    ach.SetUncompleted();
                }
            }
        }

        /// <summary>
        /// Returns the first item with a matching uid, or null when none matches.
        /// </summary>
        public AchievementItem GetAchievementByUid(string uid)
        {
            AchievementItem ach = System.Array.Find(availableAchievements, item => item.uid == uid);
            return ach;
        }

        public bool IsAchievementCompletedByUid(string uid)
        {
            AchievementItem ach = GetAchievementByUid(uid);
            if (ach != null)
            {
                return ach.IsCompleted();
            }
            return false;
        }
    }
}
