using System;
using System.Globalization;
using UnityEngine;

namespace com.lantavik.tools
{
    /// <summary>
    /// Shared helpers. An action time is the moment (UTC unix seconds) an action was last done,
    /// kept in PlayerPrefs under "action_time_" + action, so spacing rules such as the ad period
    /// and the rate-me wait last across runs.
    /// </summary>
    public static class CUtils
    {
        private const string actionTimePrefix = "action_time_";

        private static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        // An action never done is available at once.
        public static bool IsActionAvailable(string action, int seconds)
        {
            return IsActionAvailable(action, seconds, false);
        }

        /// <summary>
        /// With setTimeIfAvailable, an available action is also recorded as done now, so the next
        /// check waits the full period again.
        /// </summary>
        public static bool IsActionAvailable(string action, int seconds, bool setTimeIfAvailable)
        {
            bool available = GetActionRemainingTime(action, seconds) <= 0;
            if (available && setTimeIfAvailable)
            {
                SetActionTime(action);
            }
            return available;
        }

        public static void SetActionTime(string action)
        {
            PlayerPrefs.SetString(actionTimePrefix + action, Now().ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Seconds left until the action is available again; 0 when it already is. A clock set
        /// back never makes the wait longer than the period itself.
        /// </summary>
        public static long GetActionRemainingTime(string action, int seconds)
        {
            long lastTime;
            if (!long.TryParse(PlayerPrefs.GetString(actionTimePrefix + action, string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture, out lastTime))
            {
                return 0;
            }
            long remaining = lastTime + seconds - Now();
            return Math.Max(0, Math.Min(remaining, seconds));
        }

        /// <summary>
        /// The remove-ads purchase. Nothing in this project sells or records it, so ads are never
        /// removed and the ads checks stay in force.
        /// </summary>
        public static bool IsAdsRemoved()
        {
            return false;
        }

        public static void OpenUrl(string url)
        {
            Application.OpenURL(url);
        }

        // Local time, e.g. "2024-05-01 18:30:05".
        public static string GetCurrentTimeString()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
