// Stand-in for the social SDK (Facebook.Unity): no user is signed in on this device, and every
// result says so; app events are printed.
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity.Mobile;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
    }

    public interface IAccessTokenRefreshResult : IResult { }

    public interface IAppLinkResult : IResult
    {
        string Url { get; }
    }

    internal class Result : IAccessTokenRefreshResult, IAppLinkResult
    {
        public string Error { get; set; }
        public string RawResult { get; set; }
        public string Url { get; set; } = "";
        public override string ToString() => Error != null ? "error: " + Error : "result: " + RawResult;
    }

    public static class Constants
    {
        /// <summary>The device is an Android phone.</summary>
        public static bool IsMobile => true;
    }

    public static class FB
    {
        /// <summary>
        /// Here the id is fixed, whereas the SDK's AppId returns the id set in its settings.
        /// </summary>
        public static string AppId => "000000000000000";
        public static IMobileFacebook Mobile { get; } = new MobileFacebook();

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) =>
            Engine.Print("fb", "app event " + logEvent + (valueToSum == null ? "" : " " + valueToSum)
                + (parameters == null ? "" : " " + string.Join(" ", parameters.Select(p => p.Key + "=" + p.Value))));

        /// <summary>The app was not opened from a link, so the link is empty.</summary>
        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback) =>
            callback(new Result { RawResult = "{\"url\":\"\"}" });

        class MobileFacebook : IMobileFacebook
        {
            /// <summary>
            /// The callback runs at once with an error here, whereas the SDK answers after a
            /// request to its server.
            /// </summary>
            public void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback) =>
                callback(new Result { Error = "no user is signed in", RawResult = "{}" });

            public void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback) =>
                callback(new Result { RawResult = "{\"did_complete\":true}" });
        }
    }
}

namespace Facebook.Unity.Mobile
{
    public interface IMobileFacebook
    {
        void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback);
        void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback);
    }
}
