using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs a script through the player's command loop from a fresh data folder.</summary>
public static class Play
{
    /// <summary>Everything the engine printed since the last Run began, calls after it included.</summary>
    public static StringWriter Output { get; private set; }

    public static string Run(string script, float speed = 30, string data = null)
    {
        data ??= Directory.CreateTempSubdirectory("knockdown").FullName;
        GameStartup.veryFirstCallInApp = true;
        IconPromoAd.OnGameStart = true;
        var output = Output = new StringWriter();
        Program.Run(new StringReader(script), output, new[] { "--data", data, "--speed", speed.ToString(CultureInfo.InvariantCulture) });
        lock (output) return output.ToString();
    }

    public static string[] Lines(string output, string prefix) =>
        output.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith(prefix)).ToArray();

    /// <summary>What each `show` printed, in order.</summary>
    public static string[] Shows(string output) =>
        output.Split("[scene] ").Skip(1).Select(s => "[scene] " + s).ToArray();
}
