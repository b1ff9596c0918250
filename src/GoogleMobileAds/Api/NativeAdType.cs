namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Defines the Ad format supported by this loaded instance.
    /// </summary>
    public enum NativeAdType {
      /// <summary>
      /// Ad format for CustomTemplateAd.
      /// </summary>
      CustomTemplate = 0
    }
}
