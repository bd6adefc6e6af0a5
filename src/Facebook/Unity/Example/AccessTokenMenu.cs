/*
 * Example menu with one button that asks the mobile SDK to refresh the current access token and
 * passes the outcome to HandleResult.
 */
namespace Facebook.Unity.Example
{
    class AccessTokenMenu : MenuBase
    {
        protected override void GetGui()
        {
            if (this.Button("Refresh Access Token"))
            {
                FB.Mobile.RefreshCurrentAccessToken(this.HandleResult);
            }
        }
    }
}
