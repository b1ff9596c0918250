// Stand-in for the game engine's web requests, analytics and Android bridge (UnityEngine,
// UnityEngine.Networking, UnityEngine.Analytics). Requests run on a background task with
// HttpClient, so the machine's http_proxy setting applies; plain paths and file:// read the disk.
// Java calls answer the package manager from the device's installed apps and print the rest.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>One fetch: from the web on a background task, from the disk at once.</summary>
    internal class Fetch
    {
        static HttpClient client;
        static string clientProxy;

        /// <summary>A client for the http_proxy setting as it is now.</summary>
        static HttpClient Client()
        {
            lock (typeof(Fetch))
            {
                var proxy = Environment.GetEnvironmentVariable("http_proxy");
                if (client == null || proxy != clientProxy)
                {
                    var handler = new HttpClientHandler { UseProxy = !string.IsNullOrEmpty(proxy) };
                    if (handler.UseProxy) handler.Proxy = new System.Net.WebProxy(proxy);
                    // Requests give up after 20 seconds, unlike UnityWebRequest, whose timeout
                    // defaults to none.
                    client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(20) };
                    clientProxy = proxy;
                }
                return client;
            }
        }
        volatile bool done_;
        /// <summary>Polled in busy loops by the game, so a poll that finds it running gives up the
        /// processor for a moment.</summary>
        public bool done
        {
            get
            {
                if (!done_) System.Threading.Thread.Sleep(1);
                return done_;
            }
            set => done_ = value;
        }
        public byte[] bytes = new byte[0];
        public string error;
        public long status;

        public Fetch(string url)
        {
            if (!url.StartsWith("http://") && !url.StartsWith("https://"))
            {
                try { bytes = File.ReadAllBytes(url.StartsWith("file://") ? new Uri(url).LocalPath : url); }
                catch (Exception e) { error = e.Message; }
                done = true;
                return;
            }
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                error = "Cannot resolve destination host";
                done = true;
                return;
            }
            Task.Run(async () =>
            {
                try
                {
                    using var response = await Client().GetAsync(url);
                    status = (long)response.StatusCode;
                    bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) error = status + " " + response.ReasonPhrase;
                }
                catch (Exception e) { error = e.Message; }
                done = true;
            });
        }
    }

    public class WWW : IDisposable
    {
        readonly Fetch fetch;
        public WWW(string url)
        {
            Engine.MainThreadOnly("WWW");
            fetch = new Fetch(url);
        }
        public bool isDone => fetch.done;
        public string error => fetch.done ? fetch.error : null;
        public byte[] bytes => fetch.done ? fetch.bytes : new byte[0];
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(8, 8);
                t.LoadImage(bytes);
                return t;
            }
        }
        /// <summary>
        /// Does nothing, unlike Unity, where Dispose releases the request's resources.
        /// </summary>
        public void Dispose() { }
        /// <summary>Form encoding: spaces become '+'.</summary>
        public static string EscapeURL(string s) => System.Web.HttpUtility.UrlEncode(s);
    }

    /// <summary>Calls on Java classes. The activity's package manager answers from the device's
    /// installed apps; any other call is printed and returns the default.</summary>
    public class AndroidJavaObject
    {
        internal static readonly List<string> Installed = new List<string>();
        readonly string className;
        object value;

        /// <summary>
        /// The arguments are ignored and no Java object is made, unlike Unity, which calls the Java
        /// constructor with them.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        static AndroidJavaObject Of(string className, object value) => new AndroidJavaObject(className) { value = value };

        /// <summary>
        /// Only prints the call, where Unity invokes the static Java method.
        /// </summary>
        public void CallStatic(string method, params object[] args) => Print(method, args);
        void Print(string method, object[] args) => Engine.Print("java", className + "." + method + "(" + string.Join(", ", args) + ")");

        public T GetStatic<T>(string field)
        {
            if (className == "com.unity3d.player.UnityPlayer" && field == "currentActivity")
                return (T)(object)Of("android.app.Activity", null);
            Engine.Print("java", className + "." + field);
            // Fields other than the current activity give the type's default, where Unity reads
            // the Java field.
            return default;
        }

        public T Call<T>(string method, params object[] args)
        {
            object result = null;
            switch (className + "." + method)
            {
                case "android.app.Activity.getPackageManager":
                    result = Of("android.content.pm.PackageManager", null); break;
                case "android.content.pm.PackageManager.getInstalledPackages":
                    lock (Installed) result = Of("java.util.List", Installed.ToList()); break;
                case "android.content.pm.PackageManager.getLaunchIntentForPackage":
                    lock (Installed) if (Installed.Contains(args[0] as string)) result = Of("android.content.Intent", args[0]); break;
                case "java.util.List.size":
                    result = ((List<string>)value).Count; break;
                case "java.util.List.get":
                    result = Of("android.content.pm.PackageInfo", ((List<string>)value)[(int)args[0]]); break;
                default:
                    Print(method, args); break;
            }
            return result == null ? default : (T)result;
        }

        public T Get<T>(string field) => field == "packageName" ? (T)value : default;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        readonly string url;
        Fetch fetch;
        public class DownloadHandler
        {
            internal Fetch fetch;
            public string text => fetch == null || !fetch.done ? "" : System.Text.Encoding.UTF8.GetString(fetch.bytes);
        }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        UnityWebRequest(string url) { this.url = url; }
        public static UnityWebRequest Get(string url) => new UnityWebRequest(url);

        public AsyncOperation Send()
        {
            fetch = downloadHandler.fetch = new Fetch(url);
            return new AsyncOperation { check = () => fetch.done };
        }
        public bool isDone => fetch != null && fetch.done;
        public bool isNetworkError => isDone && fetch.error != null && fetch.status == 0;
        public bool isHttpError => isDone && fetch.status >= 400;
        /// <summary>
        /// Empty, unlike Unity, where Dispose frees the request.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        /// <summary>
        /// Only prints the event; nothing is sent, and it returns void where Unity returns an
        /// AnalyticsResult.
        /// </summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData = null) =>
            Engine.Print("analytics", customEventName + (eventData == null ? "" : " " + string.Join(" ", eventData.Select(p => p.Key + "=" + p.Value))));
    }
}
