using System;

namespace fenvovia
{
    /// <summary>
    /// The app's keys and the game server's address. The setting GAME_SERVER_URL points the game at
    /// another server.
    /// </summary>
    public static class AppConfig
    {
        public const string AppsFlyer = "";
        public const string AppId = "";

        public static string ServerUrl
        {
            get { return Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:5080"; }
        }
    }
}
