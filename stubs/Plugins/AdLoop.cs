// Part of the ad stand-ins (AudienceNetwork.cs, GoogleMobileAds.cs): raises their SDK callbacks on the next frame, from a
// hidden object.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class AdLoop : MonoBehaviour
{
    static AdLoop instance;
    static List<Action> queue = new List<Action>();
    static int generation;

    // The loop's object goes with a fresh app start (Engine.Reset); each new one is a new generation.
    internal static int Ensure()
    {
        if (instance == null)
        {
            queue.Clear();
            var go = new GameObject("[AdLoop]");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<AdLoop>();
            generation++;
        }
        return generation;
    }

    internal static void Next(Action a)
    {
        Ensure();
        queue.Add(a);
    }

    void Update()
    {
        var now = queue;
        queue = new List<Action>();
        foreach (var a in now)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}
