using UnityEngine;

namespace fenvovia
{
    /// <summary>
    /// Settings and server data kept across starts, in PlayerPrefs. Strings default to empty,
    /// meaning "not set yet".
    /// </summary>
    public class CommonDataManager : Singleton<CommonDataManager>
    {
        private const string PREFIX = "CommonData_";

        private static string Get(string key)
        {
            return PlayerPrefs.GetString(PREFIX + key, string.Empty);
        }

        private static void Set(string key, string value)
        {
            PlayerPrefs.SetString(PREFIX + key, value);
            PlayerPrefs.Save();
        }

        /// <summary>The id the server gave this player.</summary>
        public string UserID { get { return Get("UserID"); } set { Set("UserID", value); } }
        /// <summary>The device's advertising id.</summary>
        public string AdvertiseId { get { return Get("AdvertiseId"); } set { Set("AdvertiseId", value); } }
        /// <summary>The AppsFlyer conversion data.</summary>
        public string AppflyerInfo { get { return Get("AppflyerInfo"); } set { Set("AppflyerInfo", value); } }
        /// <summary>JSON of the day's ad counters (GameDayModel).</summary>
        public string AdsModels { get { return Get("AdsModels"); } set { Set("AdsModels", value); } }
        /// <summary>JSON of the server's user record (User_Data); empty before the first login.</summary>
        public string UserData { get { return Get("UserData"); } set { Set("UserData", value); } }
        /// <summary>JSON of the server's game config (Game_Data).</summary>
        public string GameData { get { return Get("GameData"); } set { Set("GameData", value); } }
        /// <summary>The server's A/B group; -1 until the server gives one.</summary>
        public int NetWorkGroupId
        {
            get { return PlayerPrefs.GetInt(PREFIX + "NetWorkGroupId", -1); }
            set { PlayerPrefs.SetInt(PREFIX + "NetWorkGroupId", value); PlayerPrefs.Save(); }
        }
        public string UserCountry { get { return Get("UserCountry"); } set { Set("UserCountry", value); } }
        /// <summary>JSON of the server's rewarded-video config.</summary>
        public string VideoConfig { get { return Get("VideoConfig"); } set { Set("VideoConfig", value); } }
        /// <summary>JSON of the server's interstitial config.</summary>
        public string InterstitlalConfig { get { return Get("InterstitlalConfig"); } set { Set("InterstitlalConfig", value); } }
        /// <summary>JSON of the last level played (LastPlayInfo); empty when there is none.</summary>
        public string LastPlayInfo { get { return Get("LastPlayInfo"); } set { Set("LastPlayInfo", value); } }
        /// <summary>JSON of the game types unlocked in the shop (UnlockGameInfo).</summary>
        public string UnlockGameInfo { get { return Get("UnlockGameInfo"); } set { Set("UnlockGameInfo", value); } }
    }
}
