using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

/// <summary>
/// Starts the service stand-in (stubs/SignServer, built beforehand) on a free port with --auto and a fresh data folder,
/// for the tests of the "SignServer" collection; stops it afterwards.
/// </summary>
public class SignServerFixture : IDisposable
{
    private readonly Process _process;
    private readonly StringBuilder _output = new StringBuilder();

    /// <summary>serviceUrl for the clients, with trailing slash.</summary>
    public string Url { get; }
    public string DataDir { get; }

    public SignServerFixture()
    {
        var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
        while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Program.sln"))) dir = dir.Parent;
        string dll = Path.Combine(dir?.FullName ?? ".", "stubs", "SignServer", "bin", "Debug", "net10.0", "SignServer.dll");
        var tcp = new TcpListener(IPAddress.Loopback, 0);
        tcp.Start();
        int port = ((IPEndPoint)tcp.LocalEndpoint).Port;
        tcp.Stop();
        DataDir = Path.Combine(Path.GetTempPath(), "signserver-" + Guid.NewGuid().ToString("N"));
        Url = "http://127.0.0.1:" + port + "/";
        var ready = new ManualResetEvent(false);
        _process = new Process
        {
            StartInfo = new ProcessStartInfo("dotnet", $"\"{dll}\" --port {port} --auto --data \"{DataDir}\"")
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, CreateNoWindow = true
            }
        };
        DataReceivedEventHandler collect = (s, e) =>
        {
            if (e.Data == null) return;
            lock (_output) _output.AppendLine(e.Data);
            if (e.Data == "READY") ready.Set();
        };
        _process.OutputDataReceived += collect;
        _process.ErrorDataReceived += collect;
        _process.Start();
        _process.BeginOutputReadLine();
        _process.BeginErrorReadLine();
        if (!ready.WaitOne(TimeSpan.FromSeconds(60)))
        {
            Dispose();
            throw new InvalidOperationException("SignServer did not start (" + dll + "):\n" + Output);
        }
    }

    /// <summary>Everything the server printed so far (users, requests, SAVED lines).</summary>
    public string Output { get { lock (_output) return _output.ToString(); } }

    /// <summary>Calls the phone API, e.g. Phone("phone/exit?pid=...").</summary>
    public string Phone(string pathAndQuery)
    {
        using (var client = new WebClient { Encoding = Encoding.UTF8 })
            return client.DownloadString(Url + pathAndQuery.TrimStart('/'));
    }

    /// <summary>Names of the files saved from posts to /callback/... and /upload/....</summary>
    public string[] Saved()
    {
        using (var client = new WebClient { Encoding = Encoding.UTF8 })
            return Regex.Matches(client.DownloadString(Url + "saved"), "\"((?:[^\"\\\\]|\\\\.)*)\"").Cast<Match>().Select(m => Regex.Unescape(m.Groups[1].Value)).ToArray();
    }

    public void Dispose()
    {
        try { if (!_process.HasExited) _process.Kill(); } catch (InvalidOperationException) { }
        _process.Dispose();
    }
}

[CollectionDefinition("SignServer")]
public class SignServerCollection : ICollectionFixture<SignServerFixture> { }
