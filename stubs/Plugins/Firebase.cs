// Stand-in for the Firebase Analytics SDK (Firebase.Analytics): an analytics service that records the events it is given
// (FirebaseAnalytics.LoggedEvents) and logs each one. Only what src/ calls.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        public readonly string Name;
        public readonly object Value;
        public Parameter(string parameterName, string parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, long parameterValue) { Name = parameterName; Value = parameterValue; }
        public override string ToString() { return Name + "=" + Value; }
    }

    public class LoggedEvent
    {
        public string Name;
        public Parameter[] Parameters;
        public override string ToString() { return Name + " {" + string.Join(", ", Parameters.Select(p => p.ToString())) + "}"; }
    }

    public static class FirebaseAnalytics
    {
        public const string EventLevelStart = "level_start";
        public const string EventLevelEnd = "level_end";
        public const string EventUnlockAchievement = "unlock_achievement";
        public const string ParameterLevelName = "level_name";
        public const string ParameterAchievementId = "achievement_id";

        // Every event logged since the start (or since a test cleared it), oldest first.
        public static readonly List<LoggedEvent> LoggedEvents = new List<LoggedEvent>();

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            var e = new LoggedEvent { Name = name, Parameters = parameters ?? new Parameter[0] };
            LoggedEvents.Add(e);
            Debug.Log("Firebase event: " + e);
        }

        public static void LogEvent(string name, string parameterName, string parameterValue) { LogEvent(name, new Parameter(parameterName, parameterValue)); }
        public static void LogEvent(string name, string parameterName, long parameterValue) { LogEvent(name, new Parameter(parameterName, parameterValue)); }
    }
}
