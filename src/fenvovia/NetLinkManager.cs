/*
 * Starts the online session: Start seeds default data, calls
 * AchievementController.InitAchieveDataFromLocal and then calls the server check-in. A successful
 * check-in stores game config, user identity and ad settings, then fetches the full user record.
 * OnSuccessForUserData reconciles that record with the local copy before asking for sign-in
 * status, and OnSuccessForSignData hands that status to SignManager together with the server
 * clock. State is shared through the CommonDataManager and ServerGameData singletons, and ads are
 * initialized after check-in whatever its outcome.
 */
using fenvovia.Network;
using LitJson;
using System;
using UnityEngine;

namespace fenvovia
{
    public class NetLinkManager : MonoSingleton<NetLinkManager>
    {
        string ADS_CONFIG = "adsConfig";

        string VIDEO_CONFIG = "video_config";

        string INTER_CONFIG = "inter_config";

        string DATA = "data";

        private void Start()
        {
            // 初始化用户信息
            InitDefaultGameData();

            // 初始化成就系统
            MonoSingleton<AchievementController>.Instance.InitAchieveDataFromLocal();

            UpdateGameInfo();
        }

        /// <summary>
        /// Both the success handler and the network-error handler end in InitAdsManager, so ads
        /// start whether or not the server answers.
        /// </summary>
        private void UpdateGameInfo()
        {
            Client.CheckIn(
                Singleton<CommonDataManager>.Instance.UserID,
                   delegate (CheckInOutput output)
                   {
                       // A failure while reading the reply, such as a missing key or a non-numeric
                       // code, is caught and logged; this skips the rest of the update but still
                       // reaches InitAdsManager.
                       try
                       {
                           JsonData returnData = JsonMapper.ToObject(output.output);
                           // Only code 1 counts as success; any other code leaves stored data
                           // untouched.
                           if (int.Parse(returnData["code"].ToString()) == 1)
                           {
                               JsonData gameDataJson = JsonMapper.ToObject(returnData["data"]["appConfig"].ToJson());
                               Game_Data gameData = JsonMapper.ToObject<Game_Data>(gameDataJson.ToJson());

                               // The cached user is kept only when local data exists and its
                               // UserID matches the server's. Otherwise a new User_Data gets just
                               // the ID and name, and the rest comes later from Client.Quest.
                               User_Data userData;
                               // 已经保存了服务器获得的数据
                               if (Singleton<CommonDataManager>.Instance.UserData != string.Empty &&
                                   MonoSingleton<ServerGameData>.Instance.user.UserID == returnData["data"]["user_data"]["UserID"].ToString())
                               {
                                   userData = MonoSingleton<ServerGameData>.Instance.user;
                               }
                               else
                               {
                                   userData = new User_Data();
                                   userData.UserID = returnData["data"]["user_data"]["UserID"].ToString();
                                   userData.UserName = returnData["data"]["user_data"]["UserName"].ToString();
                                   // groupID  在线
                                   if (Singleton<CommonDataManager>.Instance.NetWorkGroupId == -1 &&
                                       returnData["data"]["user_data"].ContainsKey("GroupID") &&
                                       returnData["data"]["user_data"]["GroupID"].IsInt)
                                   {
                                       Singleton<CommonDataManager>.Instance.NetWorkGroupId = (int)returnData["data"]["user_data"]["GroupID"];
                                   }

                                   // 拿到 country
                                   if (string.IsNullOrEmpty(Singleton<CommonDataManager>.Instance.UserCountry) &&
                                       returnData["data"]["user_data"].ContainsKey("countryCode") &&
                                       returnData["data"]["user_data"]["countryCode"].IsInt)
                                   {
                                       Singleton<CommonDataManager>.Instance.UserCountry = returnData["data"]["user_data"]["countryCode"].ToString();
                                   }

                                   MonoSingleton<ServerGameData>.Instance.user = userData;
                               }
                               // 一定会做的赋值
                               MonoSingleton<ServerGameData>.Instance.data = gameData;
                               if (Messenger.CheckListener(MessageDefines.GetServerUnlockLevel))
                               {
                                   Messenger.Broadcast(MessageDefines.GetServerUnlockLevel);
                               }

                               // 拿到视频广告的配置
                               if (returnData[DATA].ContainsKey(ADS_CONFIG))
                               {
                                   if (returnData[DATA][ADS_CONFIG].ContainsKey(VIDEO_CONFIG))
                                   {
                                       Singleton<CommonDataManager>.Instance.VideoConfig = (returnData[DATA][ADS_CONFIG][VIDEO_CONFIG].ToJson());
                                   }
                                   // 拿到插页广告的配置
                                   if (returnData[DATA][ADS_CONFIG].ContainsKey(INTER_CONFIG))
                                   {
                                       Singleton<CommonDataManager>.Instance.InterstitlalConfig = (returnData[DATA][ADS_CONFIG][INTER_CONFIG].ToJson());
                                   }
                               }

                               Client.Quest(userData.UserID,
                                        OnSuccessForUserData, null);
                               // The stored UserID is written only when empty, so an existing one
                               // is never replaced here.
                               if (Singleton<CommonDataManager>.Instance.UserID == string.Empty)
                               {
                                   Singleton<CommonDataManager>.Instance.UserID = userData.UserID;
                               }
                               Messenger.Broadcast(MessageDefines.OnGetUserId);

                               Debug.Log(MonoSingleton<ServerGameData>.Instance.data.pushOpenScreenLockLevel);
                           }
                       }
                       catch (Exception e)
                       {
                           Debug.Log(e.Message);
                       }

                       InitAdsManager();
                   },
                   networkError =>
                   { // 无网络
                       InitAdsManager();
                   }
            );
        }

        private void InitAdsManager()
        {
            Singleton<AdRewardManager>.Instance.Init();
        }

        /// <summary>
        /// Reconciles the server's user record with the local one; when local data exists and is
        /// newer, local values are pushed to the server.
        /// </summary>
        private void OnSuccessForUserData(CheckInOutput output)
        {
            JsonData returnData = JsonMapper.ToObject(output.output);
            if (int.Parse(returnData["code"].ToString()) == 1)
            {
                User_Data userData = JsonMapper.ToObject<User_Data>(returnData["data"]["user_data"].ToJson());
                if (Singleton<CommonDataManager>.Instance.UserData != string.Empty)
                {
                    // A newer local ad-removal timestamp uploads the ad status, but processing
                    // continues and may still replace the local record below.
                    if (MonoSingleton<ServerGameData>.Instance.user.updateAdsStatusTime > userData.updateAdsStatusTime)
                    {
                        Client.SendUserRomveADData(userData.UserID,
                            null,
                            null);
                    }

                    // A newer local upload time sends only the gold difference, so local 500 and
                    // server 300 send 200. It then returns, keeping the local record and skipping
                    // everything below.
                    if (MonoSingleton<ServerGameData>.Instance.user.Last_uploadingTime > userData.Last_uploadingTime)
                    {
                        Client.SendUserGoldData(userData.UserID,
                            MonoSingleton<ServerGameData>.Instance.user.Gold - userData.Gold,
                            null,
                            null);
                        return;
                    }
                }
                // On reaching this line, the server record replaces the local one, and the setter
                // writes it to CommonDataManager.UserData.
                MonoSingleton<ServerGameData>.Instance.user = userData;
                if (Messenger<int, bool>.CheckListener(MessageDefines.RefreshGold))
                {
                    Messenger<int, bool>.Broadcast(MessageDefines.RefreshGold, userData.Gold, false);
                }

                if ((userData.isRemoveAD == 1) || MonoSingleton<VipController>.Instance.IsVip)
                {
                    MonoSingleton<AdBannerManager>.Instance.ForceHideBanner();
                }
                Messenger.Broadcast(MessageDefines.GameDataGet);
                if (userData.nextDayLogin == 1)
                {
                    MonoSingleton<AchievementController>.Instance.InitAchieveDataFromStr(string.Empty, true);
                    userData.nextDayLogin = 0;
                }

                if (userData.UserID != string.Empty)
                {
                    NetToSignQuest();
                }
            }
        }

        /// <summary>
        /// Runs before any reply: a first login means no stored user data, game config resets to
        /// Game_Data defaults, and a new empty user is stored only when none exists.
        /// </summary>
        private void InitDefaultGameData()
        {
            GameController.isFirstLogin = Singleton<CommonDataManager>.Instance.UserData == string.Empty;

            Game_Data gameData = new Game_Data();
            MonoSingleton<ServerGameData>.Instance.data = gameData;

            User_Data userData;
            if (Singleton<CommonDataManager>.Instance.UserData != string.Empty)
            {
                userData = MonoSingleton<ServerGameData>.Instance.user;
            }
            else
            {
                userData = new User_Data();
                MonoSingleton<ServerGameData>.Instance.user = userData;
            }

            // Passing false reloads sign state from PlayerPrefs and sets receiveNetInfo to -1,
            // which lets NetToSignQuest send its request.
            MonoSingleton<SignManager>.Instance.SaveSignData(false);
        }

        /// <summary>
        /// Sends only while sign data has not arrived (receiveNetInfo is -1) and the user has an
        /// ID, so calls after a successful reply do nothing.
        /// </summary>
        public void NetToSignQuest()
        {
            if (MonoSingleton<SignManager>.Instance.receiveNetInfo == -1 &&
                MonoSingleton<ServerGameData>.Instance.user.UserID != string.Empty)
            {
                Client.SignQuest(
                    MonoSingleton<ServerGameData>.Instance.user.UserID,
                   OnSuccessForSignData, null);
            }
        }

        /// <summary>
        /// Unlike the other handlers, any positive code counts as success here; status, sign-day
        /// count and ad status are parsed as integers into SignManager.
        /// </summary>
        private void OnSuccessForSignData(CheckInOutput output)
        {
            JsonData returnData = JsonMapper.ToObject(output.output);
            if (int.Parse(returnData["code"].ToString()) > 0)
            {
                MonoSingleton<SignManager>.Instance.currCanSign = int.Parse(returnData["data"]["user_data"]["status"].ToString());
                MonoSingleton<SignManager>.Instance.allSignCount = int.Parse(returnData["data"]["user_data"]["signDays"].ToString());
                MonoSingleton<SignManager>.Instance.currCanAd = int.Parse(returnData["data"]["user_data"]["signAdStatus"].ToString());
                // Server time is optional. When present, lunchTime is reset to now so
                // GetDateTimeNow counts elapsed time from this moment, and the next-day timer is
                // rescheduled on the new clock.
                if (returnData["data"]["user_data"].ContainsKey("serverTime"))
                {
                    MonoSingleton<ServerGameData>.Instance.serverTime = long.Parse(returnData["data"]["user_data"]["serverTime"].ToString());

                    TimeHelper.lunchTime = DateTime.UtcNow;
                    MonoSingleton<TimeHelper>.Instance.StartCallNextDay();
                }
                MonoSingleton<SignManager>.Instance.receiveNetInfo = 1;
                // The sign window is refreshed only if the UI is loaded and that window is open.
                if (MonoSingleton<UIManager>.Instance.IsLoaded &&
                    MonoSingleton<UIManager>.Instance.GetWindowIsOpen(UIWindowType.Sign_Page))
                {
                    MonoSingleton<UIManager>.Instance.GetUIWindow<SignWindow>(UIWindowType.Sign_Page).UpdateWindow();
                }
            }
        }
    }
}
