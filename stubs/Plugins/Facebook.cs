// Stand-in for the Facebook SDK for Unity (Facebook.Unity) and the bases of its example menus (Facebook.Unity.Example):
// a plain sign-in/billing service. Init succeeds, nobody is logged in (AccessToken.CurrentAccessToken is null), app events
// are recorded (FB.LoggedAppEvents), there is no app link, and FB.Canvas.Pay answers unpaid. Only what src/ calls.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface IAppLinkResult : IResult { }
    public interface IPayResult : IResult { }
    public interface IAccessTokenRefreshResult : IResult { }

    // The one result type the stand-in hands out, for every call.
    public class ResultContainer : IAppLinkResult, IPayResult, IAccessTokenRefreshResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public override string ToString()
        {
            return "Error: " + (Error ?? "") + ", Cancelled: " + Cancelled + ", RawResult: " + (RawResult ?? "");
        }
    }

    public class AccessToken
    {
        // Null while not logged in, which is always here: the stand-in has no sign-in.
        public static AccessToken CurrentAccessToken { get; }
    }

    public static class FB
    {
        public static string AppId { get; } = "YOUR_FB_APP_ID";
        // Init makes the SDK's object, as the SDK does; a fresh app start (Engine.Reset) drops it, so Init is needed again.
        static GameObject sdkObject;
        public static bool IsInitialized { get { return sdkObject != null; } }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        // App events logged so far: name, value to sum, parameters.
        public static readonly List<(string name, float? valueToSum, Dictionary<string, object> parameters)> LoggedAppEvents =
            new List<(string, float?, Dictionary<string, object>)>();

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            if (sdkObject == null)
            {
                sdkObject = new GameObject("UnityFacebookSDKPlugin");
                UnityEngine.Object.DontDestroyOnLoad(sdkObject);
            }
            Debug.Log("FB: initialized (app id " + AppId + ")");
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp()
        {
            Debug.Log("FB: app activated");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            LoggedAppEvents.Add((logEvent, valueToSum, parameters));
            Debug.Log("FB app event: " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : "") + " {" +
                (parameters == null ? "" : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value))) + "}");
        }

        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            // The app was not opened from a link.
            Answer(callback, new ResultContainer { RawResult = "{\"url\":\"\"}" });
        }

        static void Answer<T>(FacebookDelegate<T> callback, T result) where T : IResult
        {
            if (callback != null) callback(result);
        }

        public static class Mobile
        {
            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null)
            {
                Answer(callback, new ResultContainer { Error = "Refresh failed: no user is logged in", RawResult = "{}" });
            }

            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback = null)
            {
                Answer(callback, new ResultContainer { RawResult = "{\"url\":\"\"}" });
            }
        }

        public static class Canvas
        {
            // The billing stand-in takes no payments: every purchase comes back unpaid.
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null,
                int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null,
                FacebookDelegate<IPayResult> callback = null)
            {
                Debug.Log("FB: pay " + action + " x" + quantity + " of '" + product + "': not paid");
                Answer(callback, new ResultContainer
                {
                    Cancelled = true,
                    Error = "Payment not made: no billing service is available",
                    RawResult = "{\"status\":\"not_paid\",\"product\":\"" + product + "\"}"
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

        public static void AddLog(string log)
        {
            Texts.Insert(0, log);
            Debug.Log("FB example log: " + log);
        }
    }

    // Base of the example menus: draws the status line and the menu's own controls through GUILayout.
    public abstract class MenuBase : MonoBehaviour
    {
        public string Status { get; protected set; } = "Ready";
        public string LastResponse { get; protected set; } = string.Empty;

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

        protected void HandleResult(IResult result)
        {
            if (result == null)
            {
                LastResponse = "Null Response";
                Status = "Error - Null Response";
            }
            else
            {
                if (!string.IsNullOrEmpty(result.Error)) Status = "Error - " + result.Error;
                else if (result.Cancelled) Status = "Cancelled";
                else Status = "Success";
                LastResponse = result.ToString();
            }
            LogView.AddLog(LastResponse);
        }
    }
}
