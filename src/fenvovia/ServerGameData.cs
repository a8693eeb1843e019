/*
 * Game_Data holds server-tunable settings with local defaults, User_Data holds the player record,
 * and ServerGameData is the singleton that serves both. Its data and user setters also write the
 * value to CommonDataManager as JSON. The user getter reads back from that JSON whenever it is
 * non-empty, so each read returns a fresh copy.
 */
namespace fenvovia
{
    public class Game_Data
    {
        public int Gift_Limit = 99;

        public int Gift_Rate_Down = 120;

        public int Gift_Rate_Up = 150;

        public int gift_Show_Time = 30;

        public int Dial_Limit = 999;

        public int Dial_Rate_Down = 15;

        public int Dial_Rate_Up = 30;

        public int Dial_Show_Time = 15;

        public int InterstitialAd_Limit = 30;

        public int InterstitialAd_POP = 5;

        public int rateApp_Limit = 1;

        public int rateApp_POP = 7;

        public int dayFreeGoldCount = 5;

        public int pushOpenScreenLockLevel = 8;

        public string FillGame = "3#7";

        public string LineGame = "2#4";

        public string OneLineGame = "3#5";

        public int m_nUnlockSign = 5;
        public int m_nUnlockAchievement = 15;
        public int m_nUnlockGlobalAndFriandRank = 30;
        public int m_nUnlcokActivity = 50;
    }

    public class User_Data
    {
        public string UserID = string.Empty;

        public string UserName = string.Empty;

        public int Gold;

        public int isRemoveAD;

        public long Last_uploadingTime;

        public long updateAdsStatusTime;

        public int nextDayLogin;

    }

    public class coin_update
    {
        public int coin;

        public string reason = string.Empty;
    }

    public class ServerGameData : MonoSingleton<ServerGameData>
    {
        public Game_Data data
        {
            get
            {
                return _data;
            }
            set
            {
                Singleton<CommonDataManager>.Instance.GameData = LitJson.JsonMapper.ToJson(value);
                _data = value;
            }
        }

        /// <summary>
        /// Because the getter deserializes anew, a change to a field on the returned object is lost
        /// unless the object is assigned back through the setter.
        /// </summary>
        public User_Data user
        {
            get
            {
                if (Singleton<CommonDataManager>.Instance.UserData != string.Empty)
                    return LitJson.JsonMapper.ToObject<User_Data>(Singleton<CommonDataManager>.Instance.UserData);
                return _user;
            }
            set
            {
                Singleton<CommonDataManager>.Instance.UserData = LitJson.JsonMapper.ToJson(value);
                _user = value;
            }
        }

        public long serverTime
        {
            get
            {
                return _serverTime;
            }
            set
            {
                // The stored value is 5000 ms ahead of the one given, so 1000000 becomes 1005000;
                // TimeHelper reads it as milliseconds since 1970. The setter also broadcasts
                // OnGetSeverTime when a listener exists.
                _serverTime = value + 5000;
                if (Messenger.CheckListener(MessageDefines.OnGetSeverTime))
                {
                    Messenger.Broadcast(MessageDefines.OnGetSeverTime);
                }
            }
        }

        public UserPublicData upd = new UserPublicData();

        private long _serverTime;

        private Game_Data _data = new Game_Data();

        private User_Data _user = new User_Data();

        /// <summary>
        /// When stored user data exists, this round-trips the same JSON; otherwise it writes the
        /// in-memory default user.
        /// </summary>
        public void Save()
        {
            Singleton<CommonDataManager>.Instance.UserData = LitJson.JsonMapper.ToJson(user);
        }
    }
}
