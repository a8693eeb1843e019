using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

/// <summary>
/// Starts the game the way the README does (the start, example/) in a child process, with its own
/// saved-data folder, plays the given commands and returns what it printed.
/// </summary>
public sealed class GamePlayer : IDisposable
{
    public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    public string ServerUrl = "http://127.0.0.1:" + FreePort();
    public string Errors { get; private set; } = "";

    /// <summary>From the home page into the first level of a mode's first stage: string.Format(Open, "Line").</summary>
    public const string Open = "wait 5\nclick {0}_Button\nwait 1\nclick Content/LevelStyle_Button\nwait 1\nclick Content/LevelIndex_Button\nwait 1\n";
    /// <summary>The tutorial from a new player's start: home, the Line mode, its first stage, its first level.</summary>
    public const string Tutorial = "wait 3\nclick mask_Image\nwait 1\nclick mask_Image/Line_Button\nwait 1\n"
        + "click mask_Image/LevelStyle_Button(Clone)\nwait 1\nclick mask_Image/LevelIndex_Button(Clone)\nwait 1\n";

    /// <summary>The screens the commands printed, in order.</summary>
    public static string[] Screens(string output) => output.Split("--- screen").Skip(1).ToArray();

    /// <summary>Saved preferences the game finds at its next start (a JSON object of key: value).</summary>
    public void SavePrefs(string json)
    {
        Directory.CreateDirectory(DataPath);
        File.WriteAllText(Path.Combine(DataPath, "PlayerPrefs.json"), json);
    }

    /// <summary>Plays the commands; switches go before the command file (e.g. "--entry").</summary>
    public string Play(string commands, string switches = "")
    {
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
        File.WriteAllText(file, commands);
        try
        {
            var psi = Start("Example.dll", switches + " " + file);
            psi.Environment["UNITY_PERSISTENT_DATA_PATH"] = DataPath;
            psi.Environment["GAME_SERVER_URL"] = ServerUrl;
            psi.Environment.Remove("UNITY_RESOURCES_PATH");
            using Process p = Process.Start(psi);
            var err = new StringBuilder();
            p.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (err) err.AppendLine(e.Data); };
            p.BeginErrorReadLine();
            string output = p.StandardOutput.ReadToEnd();
            if (!p.WaitForExit(120000)) p.Kill();
            p.WaitForExit();
            lock (err) Errors += err.ToString();
            return output;
        }
        finally
        {
            File.Delete(file);
        }
    }

    internal static ProcessStartInfo Start(string dll, string args) => new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, dll) + "\" " + args)
    {
        RedirectStandardOutput = true,
        RedirectStandardError = true,
        UseShellExecute = false,
    };

    internal static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public void Dispose()
    {
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
    }
}

/// <summary>The game server stand-in, started on a free port for one test.</summary>
public sealed class ServerProcess : IDisposable
{
    readonly Process process;
    public readonly string Url;

    public ServerProcess()
    {
        int port = GamePlayer.FreePort();
        Url = "http://127.0.0.1:" + port;
        process = Process.Start(GamePlayer.Start("GameServer.dll", "--port " + port));
        string line;
        while ((line = process.StandardOutput.ReadLine()) != null && !line.Contains("listening")) { }
        // The log of each request that follows is read and dropped, so that a full pipe never blocks the server.
        process.StandardOutput.BaseStream.CopyToAsync(Stream.Null);
        process.StandardError.BaseStream.CopyToAsync(Stream.Null);
    }

    /// <summary>An admin request, as the README shows them.</summary>
    public string Admin(string path, string json = null)
    {
        using var client = new System.Net.Http.HttpClient();
        var response = json == null ? client.GetAsync(Url + path).Result
            : client.PostAsync(Url + path, new System.Net.Http.StringContent(json, Encoding.UTF8, "application/json")).Result;
        return response.Content.ReadAsStringAsync().Result;
    }

    public void Dispose()
    {
        if (!process.HasExited) process.Kill();
        process.Dispose();
    }
}
