using GoogleMobileAds.Api;
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Client interface for loading native ads.
    /// </summary>
    public interface IAdLoaderClient
    {
        /// <summary>
        /// The event handler whose OnAdFailedToLoad() method gets called when an ad has
        /// an error loading.
        /// </summary>
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// The event handler whose OnCustomNativeTemplateAdLoaded() method gets called
        /// when a CustomNativeTemplateAd has been received.
        /// </summary>
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        /// <summary>
        /// Defines an ad loader with the available ad format.
        /// </summary>
        void LoadAd(AdRequest request);
    }

    /// <summary>
    /// Client interface for a loaded custom native template ad.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
          /// <summary>
          /// Returns the template id that is associated with this custom native
          /// template ad.
          /// </summary>
          /// <returns>Retruns the template id for the custom native template ad.</returns>
          string GetTemplateId();

          /// <summary>
          /// Returns the image data of the native custom template asset with the given key.
          /// </summary>
          /// <param name="key">The key of the asset.</param>
          /// <returns>The image bytes of this asset.</returns>
          byte[] GetImageByteArray(string key);

          /// <summary>
          /// Returns the list of available assetnames for image, text, or click type asset in this
          /// native custom template ad
          /// </summary>
          /// <returns>The list of available assetnames.</returns>
          List<string> GetAvailableAssetNames();

          /// <summary>
          /// Returns the text value of this native custom template asset that has text value type.
          /// Returns null if the asset is not found or the asset is not a text type.
          /// </summary>
          /// <remarks>
          /// The returned values should remain the same until a subsequent call to LoadAd().
          /// </remarks>
          /// <param name="key">The key of the asset.</param>
          /// <returns>The text value of this asset.</returns>
          string GetText(string key);

          /// <summary>
          /// Triggers the native custom template asset that has click type
          /// value with the assetName being passed in.
          /// If the asset is not found or the asset is not of a click type,
          /// then this function will not be triggered.
          /// </summary>
          void PerformClick(string assetName);

          /// <summary>
          /// Records an impression.
          /// </summary>
          void RecordImpression();
    }
}
