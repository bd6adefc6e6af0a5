// Stand-in for the "LeChuck" game-portal API (global types LeChuckAPI, LeChuckAPIResponse, InterlevelAd): a plain game
// server. It is ready once made, records the stats sent with putStat (LeChuckAPI.Stats) and logs them; an interlevel ad
// ends at once with "endOk" ("endKo" when env ADS_FAIL contains "lechuck"). Only what src/ calls.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeChuckAPIResponse { }

public class InterlevelAd
{
    public string adEvent;
}

public class LeChuckAPI
{
    static LeChuckAPI instance;

    // Stats sent so far, oldest first.
    public static readonly List<(string stat, int value, bool flag)> Stats = new List<(string, int, bool)>();

    public readonly Api api = new Api();

    public static LeChuckAPI getInstance()
    {
        if (instance == null) instance = new LeChuckAPI();
        return instance;
    }

    public class Api
    {
        static readonly bool failAds = (Environment.GetEnvironmentVariable("ADS_FAIL") ?? "").ToLowerInvariant().Contains("lechuck");

        public bool debug, debugMethodCalls, getDemoUserInSimulationMode;

        public bool isReady() { return true; }

        void LogCall(string text)
        {
            if (debugMethodCalls) Debug.Log("LeChuckAPI: " + text);
        }

        public void putStat(Action<LeChuckAPIResponse> callback, string stat, int value, bool flag)
        {
            Stats.Add((stat, value, flag));
            Debug.Log("LeChuck stat: " + stat + " = " + value);
            callback(new LeChuckAPIResponse());
        }

        public LeChuckAPIResponse showInterlevelAd(Action<InterlevelAd> callback, string url, bool flag1, bool flag2)
        {
            LogCall("showInterlevelAd " + url);
            callback(new InterlevelAd { adEvent = failAds ? "endKo" : "endOk" });
            return new LeChuckAPIResponse();
        }
    }
}
