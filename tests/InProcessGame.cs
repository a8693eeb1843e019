using System;
using System.Collections;
using System.IO;
using System.Reflection;
using fenvovia;
using StandIn;
using UnityEngine.Purchasing;

/// <summary>
/// The start (example/) run in this process, so that a test may make the store stand-in pay,
/// which a game in a child process cannot. The game talks to the given server stand-in.
/// </summary>
public sealed class InProcessGame : IDisposable
{
    readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    readonly StringWriter output = new StringWriter();

    /// <summary>Starts with the saved preferences given (a JSON object) and plays to the home page.</summary>
    public InProcessGame(string serverUrl, string prefs)
    {
        Directory.CreateDirectory(dataPath);
        File.WriteAllText(Path.Combine(dataPath, "PlayerPrefs.json"), prefs);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", serverUrl);
        Host.Reset();
        NewProcess();
        Host.Out = output;
        string commands = Path.Combine(dataPath, "start.txt");
        File.WriteAllText(commands, "wait 3\n");
        Assembly.Load("Example").EntryPoint.Invoke(null, new object[] { new[] { commands } });
    }

    /// <summary>
    /// What a new process starts without: the listeners that singletons added in Awake, the plain
    /// singletons, the game's once-a-process set-up and login flags, and the store's receipts.
    /// </summary>
    static void NewProcess()
    {
        Assembly game = typeof(Messenger).Assembly;
        ((IDictionary)game.GetType("MessengerTable").GetField("eventTable").GetValue(null)).Clear();
        foreach (Type type in game.GetTypes())
        {
            if (type.BaseType != null && type.BaseType.IsGenericType && type.BaseType.GetGenericTypeDefinition() == typeof(Singleton<>))
            {
                type.BaseType.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }
        foreach (string flag in new[] { "mInit", "isLogin", "isFirstLogin" })
        {
            typeof(GameController).GetField(flag, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        }
        TimeHelper.lunchTime = DateTime.UtcNow;
        StandInStore.pays = false;
        StandInStore.receipts.Clear();
    }

    /// <summary>Plays the commands (one a line) and returns what they printed.</summary>
    public string Play(string commands)
    {
        output.GetStringBuilder().Clear();
        foreach (string line in commands.Split('\n', StringSplitOptions.RemoveEmptyEntries))
        {
            try { Host.Execute(line.Trim()); }
            catch (ArgumentException e) { output.WriteLine("? " + e.Message); }
        }
        return output.ToString();
    }

    public void Dispose()
    {
        Host.Reset();
        NewProcess();
        Host.Out = Console.Out;
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        Directory.Delete(dataPath, true);
    }
}
