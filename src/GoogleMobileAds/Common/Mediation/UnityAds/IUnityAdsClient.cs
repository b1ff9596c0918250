namespace GoogleMobileAds.Common.Mediation.UnityAds
{
    /// <summary>
    /// Client interface to pass the GDPR consent to Unity Ads.
    /// </summary>
    public interface IUnityAdsClient
    {
        /// <summary>
        /// Sets whether the user consented to the use of their data.
        /// </summary>
        /// <param name="consent"><c>true</c> if the user consented; otherwise, <c>false</c>.</param>
        void SetGDPRConsentMetaData(bool consent);
    }
}
