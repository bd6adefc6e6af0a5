/*
 * Example menu whose button logs one app event with a description parameter, sets Status and
 * writes a log line pointing to the app's analytics page.
 */
namespace Facebook.Unity.Example
{
    using System.Collections.Generic;

    class AppEvents : MenuBase
    {
        protected override void GetGui()
        {
            if (this.Button("Log FB App Event"))
            {
                this.Status = "Logged FB.AppEvent";
                FB.LogAppEvent("fb_mobile_achievement_unlocked", null, new Dictionary<string, object>() { {"fb_description", "Clicked 'Log AppEvent' button"}});
                LogView.AddLog("You may see results showing up at https://www.facebook.com/analytics/" + FB.AppId);
            }
        }
    }
}
