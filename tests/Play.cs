using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs a script through the player's command loop from a fresh data folder.</summary>
public static class Play
{
    static StringWriter writer;

    /// <summary>Everything the engine printed since the last Run began, calls after it included.</summary>
    public static string Output
    {
        get { lock (writer) return writer.ToString(); }
    }

    /// <summary>The test runner holds pool threads while a script plays; downloads need more.</summary>
    static Play() => System.Threading.ThreadPool.SetMinThreads(16, 16);

    public static string Run(string script, float speed = 30, string data = null, string network = "on")
    {
        data ??= NewDataFolder();
        GameStartup.veryFirstCallInApp = true;
        IconPromoAd.OnGameStart = true;
        writer = new StringWriter();
        Program.Run(new StringReader(script), writer, new[] { "--data", data, "--speed", speed.ToString(CultureInfo.InvariantCulture), "--network", network });
        return Output;
    }

    public static string[] Lines(string output, string prefix) =>
        output.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith(prefix)).ToArray();

    static readonly string root = Path.Combine(Path.GetTempPath(), "slingshot-game-tests");

    /// <summary>A fresh data folder; the folders of an earlier test run are removed first.</summary>
    public static string NewDataFolder()
    {
        lock (root)
        {
            if (!cleaned && Directory.Exists(root)) Directory.Delete(root, true);
            cleaned = true;
            return Directory.CreateDirectory(Path.Combine(root, Guid.NewGuid().ToString("N"))).FullName;
        }
    }
    static bool cleaned;

    /// <summary>What each `show` printed, in order.</summary>
    public static string[] Shows(string output) =>
        output.Split("[scene] ").Skip(1).Select(s => "[scene] " + s).ToArray();
}
