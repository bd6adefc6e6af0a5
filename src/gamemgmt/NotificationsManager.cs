using System.Collections.Generic;
using UnityEngine;
namespace com.lantavik.gamemgmt
{
    /// <summary>
    /// GameManager plugin for handling game notifications.
    /// </summary>
    public class NotificationsManager : GameManagerModule
    {
        [Header("NotificationsManager ---------------")]
        public NewAchievementNotification newAchievementNotification;
        public bool triggerNotification = false;

        [HideInInspector]
        protected string moduleName = "NotificationsManager";

        [Header("DO NOT SET")]
        // Next notification items to process
        public List<AchievementItem> achievementsQueue;

        /// <summary>
        /// Never assigned.
        /// </summary>
        private Semaphore bootSemaphore;

        // Init achievements queue (called on awake to assure it is always set before Start())
        private void Awake()
        {
            achievementsQueue = new List<AchievementItem>();
        }

        public override void GMStart()
        {
            // Add notification to handle queue on achievement unlocked trigger
            gameManager.achievementsManager.onAchievementUnlocked += DisplayAchievementNotification;
        }

        public void DisplayAchievementNotification(AchievementItem achievementItem, bool notify)
        {
            // Unlocks with notify false are not queued and never shown.
            if (notify)
                achievementsQueue.Add(achievementItem);
        }

        public void ClearAchievements()
        {
            achievementsQueue.Clear();
        }

        void Update()
        {
            // Debug
            if (triggerNotification)
            {
                triggerNotification = false;

                AchievementItem achievement = gameManager.achievementsManager.GetAchievementByUid("demo-ach");
                newAchievementNotification.Show(achievement);
            }

            // Handle achievements queue
            if (achievementsQueue.Count > 0 && newAchievementNotification.IsAvailable())
            {
                AchievementItem achievementItem = achievementsQueue[0];
                achievementsQueue.Remove(achievementItem);
                newAchievementNotification.Show(achievementItem);
            }
        }
    }    
}
