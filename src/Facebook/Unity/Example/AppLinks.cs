/*
 * Example menu for reading the app link; the deferred app link button is drawn only when running
 * on a mobile platform.
 */
namespace Facebook.Unity.Example
{
    class AppLinks : MenuBase {
        protected override void GetGui() {
            if (this.Button("Get App Link")) {
                FB.GetAppLink(this.HandleResult);
            }

            if (Constants.IsMobile && this.Button("Fetch Deferred App Link")) {
                FB.Mobile.FetchDeferredAppLinkData(this.HandleResult);
            }
        }
    }
}
