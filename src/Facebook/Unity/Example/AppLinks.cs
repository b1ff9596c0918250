/*
 * Shows sample buttons that fetch the app link and, on mobile only, the deferred app link, with
 * each result passed to HandleResult.
 */
using Facebook.Unity.Mobile;

namespace Facebook.Unity.Example
{
    /// <summary>
    /// Sample explaining how to handle App Links.
    /// </summary>
    internal class AppLinks : MenuBase
    {
        protected override void GetGui()
        {
            if (this.Button("Get App Link"))
            {
                FB.GetAppLink(this.HandleResult);
            }

            if (Constants.IsMobile)
            {
                if (this.Button("Fetch Deferred App Link"))
                {
                    FB.Mobile.FetchDeferredAppLinkData(this.HandleResult);
                }
            }
        }
    }
}
