// Stand-in for the Facebook SDK for Unity (Facebook.Unity) and the bases of its example menus (Facebook.Unity.Example):
// a plain sign-in/billing service. Init succeeds, nobody is logged in (AccessToken.CurrentAccessToken is null), app events
// are recorded (FB.LoggedAppEvents), there is no app link, and FB.Canvas.Pay answers unpaid. Only what src/ calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    // The one kind of answer the stand-in gives to every callback: an error (none on success) and the answer's text.
    public class Reply
    {
        public string Error, Text;
        public override string ToString()
        {
            return "error: " + (Error ?? "none") + "; text: " + Text;
        }
    }

    public class AccessToken
    {
        // Null while not logged in, which is always here: the stand-in has no sign-in.
        public static AccessToken CurrentAccessToken { get; }
    }

    public static class FB
    {
        public static string AppId { get; } = "stand-in-app";
        // Init makes an object for the service; a fresh app start (Engine.Reset) drops it, so Init is needed again.
        static GameObject sdkObject;
        public static bool IsInitialized { get { return sdkObject != null; } }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        // App events logged so far: name, value, parameters.
        public static readonly List<(string name, float? value, Dictionary<string, object> parameters)> LoggedAppEvents =
            new List<(string, float?, Dictionary<string, object>)>();

        public static void Init(Action done, Action<bool> shownChanged)
        {
            if (sdkObject == null)
            {
                sdkObject = new GameObject("FB stand-in");
                UnityEngine.Object.DontDestroyOnLoad(sdkObject);
            }
            Debug.Log("FB: initialized (app id " + AppId + ")");
            done();
        }

        public static void ActivateApp()
        {
            Debug.Log("FB: app activated");
        }

        public static void LogAppEvent(string name, float? value, Dictionary<string, object> parameters)
        {
            LoggedAppEvents.Add((name, value, parameters));
            Debug.Log("FB app event: " + name + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}");
        }

        public static void GetAppLink(Action<Reply> callback)
        {
            // The app was not opened from a link.
            callback(new Reply { Text = "no app link" });
        }

        public static class Mobile
        {
            public static void RefreshCurrentAccessToken(Action<Reply> callback)
            {
                callback(new Reply { Error = "Refresh failed: no user is logged in", Text = "nothing refreshed" });
            }

            public static void FetchDeferredAppLinkData(Action<Reply> callback)
            {
                callback(new Reply { Text = "no app link" });
            }
        }

        public static class Canvas
        {
            // The billing stand-in takes no payments: every purchase comes back unpaid.
            public static void Pay(string product, string action, int count, int? unset1, int? unset2, string unset3,
                string unset4, string unset5, Action<Reply> callback)
            {
                Debug.Log("FB: pay " + action + " x" + count + " of '" + product + "': not paid");
                callback(new Reply
                {
                    Error = "Payment not made: no billing service is available",
                    Text = "{\"status\":\"not_paid\",\"product\":\"" + product + "\"}"
                });
            }
        }
    }
}

namespace Facebook.Unity.Example
{
    public static class Constants
    {
        public static bool IsMobile
        {
            get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; }
        }
    }

    public static class LogView
    {
        public static readonly List<string> Texts = new List<string>();

        public static void AddLog(string text)
        {
            Texts.Insert(0, text);
            Debug.Log("FB example log: " + text);
        }
    }

    // Base of the example menus: draws the status line and the menu's own controls through GUILayout.
    public abstract class MenuBase : MonoBehaviour
    {
        public string Status { get; protected set; } = "Ready";

        protected abstract void GetGui();

        protected void OnGUI()
        {
            GUILayout.Label(GetType().Name);
            GUILayout.Label("Status: " + Status);
            GetGui();
        }

        protected bool Button(string label)
        {
            return GUILayout.Button(label);
        }

        protected void LabelAndTextField(string label, ref string text)
        {
            GUILayout.Label(label);
            text = GUILayout.TextField(text);
        }

        protected void HandleResult(Reply reply)
        {
            if (reply.Error != null) Status = "Error - " + reply.Error;
            else Status = "Success";
            LogView.AddLog(reply.ToString());
        }
    }
}
