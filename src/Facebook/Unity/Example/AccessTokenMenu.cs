/*
 * Shows a sample menu button that asks the Facebook SDK to refresh the current access token and
 * passes the reply to HandleResult.
 */
namespace Facebook.Unity.Example
{
    /// <summary>
    /// An example of how to refresh the access token
    /// </summary>
    internal class AccessTokenMenu : MenuBase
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
