using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// The Google Mobile Ads client interface.
    /// </summary>
    public interface IMobileAdsClient
    {

        /// <summary>
        /// Initalizes the Google Mobile Ads SDK with the specified AdMob app ID.
        /// </summary>
        /// <param name="appId">AdMob app ID for this app.</param>
        void Initialize(string appId);

        /// <summary>
        /// Sets the volume of all audio played through Mobile Ads SDK.
        /// </summary>
        /// <param name="volume">The volume. Should in [0:1] range.</param>
        void SetApplicationVolume(float volume);

        /// <summary>
        /// Sets whether all audio should be played through Mobile Ads SDK.
        /// </summary>
        /// <param name="muted"><c>true</c> if muted; otherwise, <c>false</c>.</param>
        void SetApplicationMuted(bool muted);

        /// <summary>
        /// Sets whether Unity should be paused when the iOS app goes into the background.
        /// </summary>
        /// <param name="pause"><c>true</c> Unity should be paused when the app goes into the
        /// background; otherwise, <c>false</c>.</param>
        void SetiOSAppPauseOnBackground(bool pause);

    }
}
