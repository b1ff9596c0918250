namespace GoogleMobileAds.Api.Mediation.Vungle {
    /// <summary>
    /// Defines a Vungle publisher's preference for collecting personally
    /// identifiable information (PII) from their users.
    /// </summary>
    public enum VungleConsent {
        /// <summary>
        /// The user has not indicated their preferences.
        /// </summary>
        UNKNOWN = 0,

        /// <summary>
        /// The user has granted consent for their PII to be used for personalized
        /// ads.
        /// </summary>
        ACCEPTED = 1,

        /// <summary>
        /// The user has denied consent for their PII for personalized ads.
        /// </summary>
        DENIED = 2,
    }
}
