namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Defines the values for a gender used in targeting.
    /// </summary>
    public enum Gender {
      /// <summary>
      /// An unknown gender for targeting.
      /// </summary>
      Unknown = 0,

      /// <summary>
      /// A male gender for targeting.
      /// </summary>
      Male = 1,

      /// <summary>
      /// A female gender for targeting.
      /// </summary>
      Female = 2
    }
}
