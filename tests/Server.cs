using System;
using System.Diagnostics;
using System.IO;

/// <summary>The promotion server stand-in on a free loopback port, with http_proxy pointing at it
/// while it runs.</summary>
public sealed class Server : IDisposable
{
    readonly Process process;

    public Server()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "stubs/crosspromo/serve.py"))) dir = dir.Parent;
        process = Process.Start(new ProcessStartInfo("python3", Path.Combine(dir.FullName, "stubs/crosspromo/serve.py") + " 0") { RedirectStandardOutput = true });
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + process.StandardOutput.ReadLine());
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("http_proxy", null);
        process.Kill();
        process.WaitForExit();
    }
}
