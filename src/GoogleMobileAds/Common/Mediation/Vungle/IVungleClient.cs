using GoogleMobileAds.Api.Mediation.Vungle;

namespace GoogleMobileAds.Common.Mediation.Vungle
{
    /// <summary>
    /// Client interface to set up the Vungle consent information
    /// </summary>
    public interface IVungleClient
    {
        /// <summary>
        /// Update privacy settings for Vungle ads
        /// </summary>
        /// <param name="consentStatus">Vungle consent status</param>
        /// <param name="consentMessageVersion">Consent message version string</param>
        void UpdateConsentStatus(VungleConsent consentStatus,
                                 string consentMessageVersion);

        /// <summary>
        /// Get the current Vungle consent status
        /// </summary>
        VungleConsent GetCurrentConsentStatus();

        /// <summary>
        /// Get the current Vungle consent message version string
        /// </summary>
        string GetCurrentConsentMessageVersion();
    }
}
