// Stand-in for the Firebase Analytics SDK (Firebase.Analytics): an analytics service that records the events it is given
// (FirebaseAnalytics.LoggedEvents) and logs each one. Only what src/ calls.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        readonly string text;
        public Parameter(string name, string value) { text = name + "=" + value; }
        public Parameter(string name, long value) { text = name + "=" + value; }
        public override string ToString() { return text; }
    }

    public class LoggedEvent
    {
        public string Name;
        public Parameter[] Parameters;
        public override string ToString() { return Name + " {" + string.Join(", ", Parameters.Select(p => p.ToString())) + "}"; }
    }

    public static class FirebaseAnalytics
    {
        public const string EventLevelStart = "level-started";
        public const string EventLevelEnd = "level-ended";
        public const string EventUnlockAchievement = "achievement-unlocked";
        public const string ParameterLevelName = "level";
        public const string ParameterAchievementId = "achievement";

        // Every event logged since the start (or since a test cleared it), oldest first.
        public static readonly List<LoggedEvent> LoggedEvents = new List<LoggedEvent>();

        public static void LogEvent(string name, Parameter[] parameters)
        {
            var e = new LoggedEvent { Name = name, Parameters = parameters };
            LoggedEvents.Add(e);
            Debug.Log("Firebase event: " + e);
        }

        public static void LogEvent(string name, string key, string value) { LogEvent(name, new[] { new Parameter(key, value) }); }
        public static void LogEvent(string name, string key, long value) { LogEvent(name, new[] { new Parameter(key, value) }); }
    }
}
