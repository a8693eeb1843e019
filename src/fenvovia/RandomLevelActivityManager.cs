/*
 * Runs a timed random-level activity. A server-sent config holds start, end and reward-end times,
 * a reward table, a version and a seed, and it is kept in PlayerPrefs. Once the game's level data
 * has loaded, the seed is expanded into the activity level list, and the player's score doubles as
 * the index of the next level. Config arrives when the user id is known, and by polling after the
 * reward phase ends; a new version clears the stored score and reward flag. Timers broadcast
 * start, end and reward-end messages, rank replies are reordered with the local score, and the
 * server must confirm each play.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using fenvovia;
using UnityEngine;
using UnityEngine.Events;

namespace fenvovia
{
    /// <summary>
    /// Times are seconds on the same scale as TimeHelper.GetLocalUTCSeconds. Play runs from
    /// startTime to endTime, and rewardEndTime closes the reward phase.
    /// </summary>
    public class RandomLevelConfigModel
    {
        public double startTime;
        public double endTime;
        public double rewardEndTime;

        // 1,1份奖励 3，3份奖励 4,10，4到10名平分奖励
        //key rank（1，2）Or（4,10）
        //value:第rank名的奖励的金币数量
        public Dictionary<string, int> rewardConfig;
        // 活动版本 存储活动开始的时间戳～～
        public string activityVersion;
        //随机关卡种子～～
        public int seed;
    }

    /// <summary>
    /// Random level activity manager.
    /// </summary>
    public class RandomLevelActivityManager : MonoSingleton<RandomLevelActivityManager>
    {
        const string ACTIVITY_CONFIG = "Activity_config";
        const string ACTIVITY_SCORE = "Activity_score";
        //如果该tab value不等于0 奖励发完了～～
        const string ACTIVITY_CLOSE = "Activity_close";

        private const int REPEAT_MAX = 20;

        /// <summary>
        /// Number of activity levels cleared. It is persisted under ACTIVITY_SCORE, and StartPlay
        /// uses it as the index into levelData.
        /// </summary>
        int _score = 0;

        /// <summary>
        /// Last rank reply from the server. It stays null until a reply arrives and is set back to
        /// null when the reward phase ends.
        /// </summary>
        Rank _rank = null;

        /// <summary>
        /// Stays false until OnLoadAllLevelData arrives, so InitLevelData does nothing before the
        /// game's level data exists.
        /// </summary>
        bool needInitedLevelData = false;

        /// <summary>
        /// One handle per phase, so ActivityTimeCaller can cancel a pending broadcast when it
        /// re-arms that phase.
        /// </summary>
        private Coroutine startCoroutine;
        private Coroutine endCoroutine;
        private Coroutine endRewardCoroutine;

        /// <summary>
        /// Starts as an empty config rather than null, so the accessors return default values
        /// before any config is loaded.
        /// </summary>
        private RandomLevelConfigModel _configModel = new RandomLevelConfigModel();
        List<RandomLevelModel> levelData = new List<RandomLevelModel>();

        /// <summary>
        /// Seed that levelData was last built from. InitLevelData compares against it so each seed
        /// is expanded only once.
        /// </summary>
        private int InitedLevelSeed = -999999;

        /// <summary>
        /// LoadLocalData runs while needInitedLevelData is false. It restores the config, timers
        /// and score, but leaves level building to OnLevelDataLoaded, which then uses the restored
        /// seed.
        /// </summary>
        void Awake()
        {
            needInitedLevelData = false;

            LoadLocalData();

            Messenger.AddListener(MessageDefines.OnGetUserId, LoadNetData);

            Messenger.AddListener(MessageDefines.OnLoadAllLevelData, OnLevelDataLoaded);

            Messenger.AddListener(MessageDefines.OnActivityEndReward, OnActivityEndReward);

            Messenger.AddListener(MessageDefines.OnActivityEnd, ForceQuitActivity);
        }

        /// <summary>
        /// Writes a config whose start, end and reward end fall 40, 60 and 80 seconds from now,
        /// saves it and arms the timers, so a whole cycle plays out locally. Levels are built only
        /// if level loading has already finished.
        /// </summary>
        void SetTestData()
        {
            Debug.Log("SetTestData");
            _configModel.startTime = TimeHelper.GetLocalUTCSeconds() + 40;
            _configModel.endTime = TimeHelper.GetLocalUTCSeconds() + 60;
            _configModel.rewardEndTime = TimeHelper.GetLocalUTCSeconds() + 80;
            _configModel.activityVersion = TimeHelper.GetLocalUTCSeconds().ToString();
            _configModel.rewardConfig = new Dictionary<string, int> { { "1", 500 }, { "2", 300 }, { "3", 100 }, { "4,10", 50 } };

            Debug.Log(JsonMapper.ToJson(_configModel));

            PlayerPrefs.SetString(ACTIVITY_CONFIG, JsonMapper.ToJson(_configModel));
            PlayerPrefs.Save();

            ActivityTimeCaller();
            InitLevelData();

        }

        void LoadLocalData()
        {
            // The stored score is read only when a stored config exists; without one the score
            // starts at 0.
            var configStr = PlayerPrefs.GetString(ACTIVITY_CONFIG, string.Empty);

            if (!string.IsNullOrEmpty(configStr))
            {
                _configModel = JsonMapper.ToObject<RandomLevelConfigModel>(configStr);

                ActivityTimeCaller();

                InitLevelData();

                _score = PlayerPrefs.GetInt(ACTIVITY_SCORE, 0);
            }
            else
            {
                _score = 0;
            }
        }

        private int repeatCount = 0;

        /// <summary>
        /// The reward phase is over: dropping the rank lets listeners redraw with no rank, and
        /// polling then asks the server for the next activity's config.
        /// </summary>
        void OnActivityEndReward()
        {
            repeatCount = 0;
            _rank = null;
            if (Messenger.CheckListener(MessageDefines.OnActiveityRankChange))
            {
                Messenger.Broadcast(MessageDefines.OnActiveityRankChange);
            }
            RepeatLoadNetData();
        }

        //当活动结束～～后面轮询数据～～～
        private Coroutine repeatCoroutine;

        void RepeatLoadNetData()
        {
            if (repeatCoroutine != null)
                StopCoroutine(repeatCoroutine);

            // ToLoadNetData raises the counter, so polling sends at most 21 requests about 10
            // seconds apart. After the 21st request the count is 21, which exceeds REPEAT_MAX.
            if (repeatCount > REPEAT_MAX)
                return;

            repeatCoroutine = StartCoroutine(ToLoadNetData());
        }

        IEnumerator ToLoadNetData()
        {
            repeatCount++;
            Debug.Log("RepeatLoadNetData:" + repeatCount);
            Networker.Instance.PushQuest("ActivityConfig", OnGetConfigData);
            Networker.Instance.Quest();

            // A realtime wait keeps polling going while Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(10);

            RepeatLoadNetData();

        }

        //网络轮询数据更新成功～～
        void OnGetConfigData(string json)
        {
            // Polling stops only when the server sends a version different from the local one. A
            // reply with the same version leaves the loop running.
            var localVersion = GetActivityVersion();
            var netConfig = JsonMapper.ToObject<RandomLevelConfigModel>(json);
            if (netConfig != null && !string.Equals(localVersion, netConfig.activityVersion))
            {
                if (repeatCoroutine != null)
                {
                    StopCoroutine(repeatCoroutine);
                    Debug.Log("RepeatLoadNetData Over!!!!!!!" + repeatCount);
                }

                ConfighDataCallBack(json);
            }
        }

        void LoadNetData()
        {
            // Once the user id is known, this fetches the config. If the activity function is
            // open, it also reports the local score, VIP flag, head icon and name and gets the
            // rank list back.
            Networker.Instance.PushQuest("ActivityConfig", ConfighDataCallBack);
            Networker.Instance.Quest();

            if (_configModel == null)
                return;

            if (!MonoSingleton<GameController>.Instance.bIsFunctionOpen(ENUM_FUNCTION_UNLOCK.EM_RANDOM_ACTIVITY, false))
            {
                return;
            }

            RankNotify selfInfo = new RankNotify(GetActivityScore(), MonoSingleton<VipController>.Instance.IsVip ? 1 : 0, MonoSingleton<HeadIconManager>.Instance.GetSelfCurrentHeadIconUrl(), MonoSingleton<HeadIconManager>.Instance.GetNameString());
            Networker.Instance.PushNotify("ActivityRank", JsonMapper.ToJson(selfInfo));
            Networker.Instance.Notify(RankDataCallBack);
        }

        void ClearLocalData()
        {
            _score = 0;
            PlayerPrefs.DeleteKey(ACTIVITY_SCORE);
            PlayerPrefs.DeleteKey(ACTIVITY_CLOSE);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// The seconds are counted from TimeHelper.EARLIEST.
        /// </summary>
        string GetTimeString(double seconds)
        {
            return (TimeHelper.EARLIEST + TimeSpan.FromSeconds(seconds)).ToString();
        }

        void ConfighDataCallBack(string json)
        {
            var oldVersion = GetActivityVersion();

            // If the server sends the same version again, the stored score and level data stay as
            // they are; only the config is replaced and saved. An empty reply keeps the config held.
            var configModel = JsonMapper.ToObject<RandomLevelConfigModel>(json);
            if (configModel == null) return;
            _configModel = configModel;
            PlayerPrefs.SetString(ACTIVITY_CONFIG, JsonMapper.ToJson(_configModel));
            PlayerPrefs.Save();

            // The score is reloaded before the version check, so a same-version reply keeps the
            // stored score; a new version then zeroes it in ClearLocalData.
            _score = PlayerPrefs.GetInt(ACTIVITY_SCORE, 0);

            // Rebuilding here lets a new seed take effect; InitLevelData skips a seed it has
            // already expanded.
            InitLevelData();

            if (!string.Equals(_configModel.activityVersion, oldVersion))
            {
                // Clearing the score and the ACTIVITY_CLOSE flag resets progress and makes the new
                // activity's reward claimable again. The timers are then re-armed from the new
                // times.
                ClearLocalData();
                ActivityTimeCaller();
                //如果是新活动耿走上报流程
                if (MonoSingleton<GameController>.Instance.bIsFunctionOpen(ENUM_FUNCTION_UNLOCK.EM_RANDOM_ACTIVITY, false))
                {
                    // The score was just cleared, so this reports 0 for the new activity.
                    RankNotify selfInfo = new RankNotify(GetActivityScore(), MonoSingleton<VipController>.Instance.IsVip ? 1 : 0, MonoSingleton<HeadIconManager>.Instance.GetSelfCurrentHeadIconUrl(), MonoSingleton<HeadIconManager>.Instance.GetNameString());
                    Networker.Instance.PushNotify("ActivityRank", JsonMapper.ToJson(selfInfo));
                    Networker.Instance.Notify(RankDataCallBack);
                }

                //如果活动更新了 通知相关页面修改数据～～～
                if (Messenger.CheckListener(MessageDefines.OnActivityConfigChange))
                {
                    Messenger.Broadcast(MessageDefines.OnActivityConfigChange);
                }
            }
        }

        void RankDataCallBack(JsonData json)
        {
            if (!json.ContainsKey("ActivityRank"))
                return;

            _rank = JsonMapper.ToObject<Rank>(json["ActivityRank"].ToJson());

            // Without the player's own entry the rank is not ordered; ShowRankWindow then gives the
            // network tip.
            if (_rank.userRank != null)
            {
                // The server's own entry is overwritten with the local score before ordering, so
                // the player's position follows the local score.
                _rank.userRank.level = GetActivityScore();
                _rank.RankOrder();
            }

            if (Messenger.CheckListener(MessageDefines.OnActiveityRankChange))
            {
                Messenger.Broadcast(MessageDefines.OnActiveityRankChange);
            }
        }

        void OnLevelDataLoaded()
        {
            // Marks that the game's level data exists, then builds the activity levels from the
            // current seed.
            needInitedLevelData = true;
            InitLevelData();
        }
        //the same Activity can only be inited to Level Data once～～～
        void InitLevelData()
        {
            if (_configModel == null || !needInitedLevelData)
            {
                return;
            }
            // A new config with the same seed keeps the existing list; only a changed seed
            // regenerates it.
            if (InitedLevelSeed == _configModel.seed)
            {
                return;
            }
            levelData = LevelRandomer.GetRandomLevels(_configModel.seed);
            InitedLevelSeed = _configModel.seed;
        }
        //当前时间是否在活动进行期，不包括获得奖励阶段～～
        public bool IsOpen()
        {
            if (_configModel == null)
            {
                return false;
            }
            // With no levels the seed has not been expanded yet, so the activity counts as closed
            // even inside its time window.
            if (levelData.Count < 1)
            {
                return false;
            }
            var localTime = TimeHelper.GetLocalUTCSeconds();
            // Both bounds are inclusive, so at exactly endTime the activity is still open.
            if (localTime < _configModel.startTime || localTime > _configModel.endTime)
            {
                return false;
            }
            return true;
        }

        public int GetActivityScore()
        {
            return _score;
        }
        //Add Score，store it
        public void AddActivityScore(int score)
        {
            // Every addition is saved and reported, and the event log records the running total
            // under the activity version.
            _score += score;
            PlayerPrefs.SetInt(ACTIVITY_SCORE, _score);
            SendActivityScore();

            Singleton<EventLogger>.Instance.LogEventTotal("play_activity", GetActivityVersion(), _score.ToString());
        }
        //if fail ,reconnect
        void OnActivityScoreFail(fenvovia.Network.NetworkError networkError)
        {
            // After a send failure the score is sent again 5 seconds later, and each failed retry
            // schedules another.
            StopCoroutine(RetrySendActivityScore());
            StartCoroutine(RetrySendActivityScore());
        }
        //activity score，send to server
        void SendActivityScore()
        {
            // Nothing is sent while the function is closed. Because the score is a running total,
            // a later report still carries those points.
            if (MonoSingleton<GameController>.Instance.bIsFunctionOpen(ENUM_FUNCTION_UNLOCK.EM_RANDOM_ACTIVITY, false))
            {
                Networker.Instance.PushSend("ActivityScore", GetActivityScore().ToString());
                Networker.Instance.Send(null, OnActivityScoreFail);
            }
        }

        IEnumerator RetrySendActivityScore()
        {
            yield return new WaitForSeconds(5);
            SendActivityScore();
        }
        //start activity～～
        public void StartPlay()
        {
            // The score is the next level's index. With 30 levels, a score of 12 plays
            // levelData[12], the 13th level. A score of 30 means every level is cleared, so the
            // home page opens with the "ActivityBravo" message.
            if (_score < 0 || _score >= levelData.Count)
            {
                MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Home_Page);
                MonoSingleton<LevelStyleManager>.Instance.playType = PlayType.None;

                var msgWindow = MonoSingleton<UIManager>.Instance.ShowWindow<LockPageWindow>(UIWindowType.Lock_Page);
                msgWindow.UpdateWindow(MonoSingleton<LanguagesController>.Instance.GetTermTranslation("ActivityBravo"));
            }
            else
            {
                MonoSingleton<LevelStyleManager>.Instance.playType = PlayType.Activity;
                var levelModel = levelData[_score];
                MonoSingleton<LevelStyleManager>.Instance.SartPlayByActiveity(levelModel.levelStyle, levelModel.level);
            }
        }

        void ForceQuitActivity()
        {
            // Triggered by OnActivityEnd; only a player currently inside an activity level is sent
            // home.
            if (MonoSingleton<LevelStyleManager>.Instance.playType == PlayType.Activity)
            {
                MonoSingleton<LevelStyleManager>.Instance.playType = PlayType.None;
                MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Home_Page);
            }
        }
        /// <summary>
        /// 获取我的排名
        /// </summary>
        /// <returns></returns>
        public int GetSelfRank()
        {
            // 0 means no rank data, which the views show as "--".
            if (_rank == null)
                return 0;
            return _rank.GetSelfRank();
        }

        public int GetRankNum()
        {
            if (_rank == null || _rank.rankList == null)
                return 0;
            return _rank.rankList.Count;
        }

        public double GetActivityEndTime()
        {
            if (_configModel == null)
            {
                return 0;
            }
            return _configModel.endTime;
        }

        public double GetActivityEndRewardTime()
        {
            if (_configModel == null)
            {
                return 0;
            }
            return _configModel.rewardEndTime;
        }

        public double GetActivityStartTime()
        {
            if (_configModel == null)
            {
                return 0;
            }
            return _configModel.startTime;
        }

        //Here are the Activity version
        public string GetActivityVersion()
        {
            if (_configModel == null)
            {
                return string.Empty;
            }
            if (string.IsNullOrEmpty(_configModel.activityVersion))
            {
                return string.Empty;
            }
            return _configModel.activityVersion;
        }

        public RankModel GetRankModel(int rank)
        {
            if (_rank == null || _rank.rankList == null)
            {
                return null;
            }
            // Ranks are 1-based, so rank 1 maps to rankList[0]; a rank out of range gives null.
            if (rank < 1 || rank > _rank.rankList.Count)
            {
                return null;
            }
            return _rank.rankList[rank - 1];
        }

        public bool RankIsInited()
        {
            // ShowRankWindow uses this to choose between the rank window and the network tip.
            return _rank != null && _rank.userRank != null && _rank.rankList != null;
        }

        public RankModel GetSelfRankModel()
        {
            if (_rank == null || _rank.rankList == null)
            {
                return null;
            }
            return _rank.userRank;
        }

        //Rank button click
        public void ShowActivityRankWindow()
        {
            if (!MonoSingleton<GameController>.Instance.bIsFunctionOpen(ENUM_FUNCTION_UNLOCK.EM_RANDOM_ACTIVITY, true))
            {
                return;
            }

            // The local score and profile are reported in the same request that fetches the rank
            // list, so the window shows the current entry.
            RankNotify selfInfo = new RankNotify(GetActivityScore(), MonoSingleton<VipController>.Instance.IsVip ? 1 : 0, MonoSingleton<HeadIconManager>.Instance.GetSelfCurrentHeadIconUrl(), MonoSingleton<HeadIconManager>.Instance.GetNameString());
            Networker.Instance.PushNotify("ActivityRank", JsonMapper.ToJson(selfInfo));
            Networker.Instance.Notify(OnQuestRankSuccess, OnQuestRankFail);

            LoadingWaitWindow loadingWaitWindow = MonoSingleton<UIManager>.Instance.ShowWindow<LoadingWaitWindow>(UIWindowType.Loadingwait_Page);
            // GiveNetErrorTip is set as the loading window's close action, with a 5-second
            // argument. OnQuestRankSuccess clears it before closing the window, so the tip does
            // not follow a successful reply.
            loadingWaitWindow.SetActionOnClose(GiveNetErrorTip, 5f);
        }

        void OnQuestRankSuccess(JsonData jsonData)
        {
            // Rank data is stored first, so ShowRankWindow can see it.
            RankDataCallBack(jsonData);
            var loadingWindow = MonoSingleton<UIManager>.Instance.GetUIWindow<LoadingWaitWindow>(UIWindowType.Loadingwait_Page);
            if (loadingWindow.IsOpen())
            {
                loadingWindow.ClearOnCloseAction();
                MonoSingleton<UIManager>.Instance.CloseWindow(UIWindowType.Loadingwait_Page);
            }

            if (jsonData.ContainsKey("ActivityRank"))
            {
                ShowRankWindow();
                return;
            }
            else
            {
                // If the reply holds no rank and the activity has ended, the reward flag is set
                // with zero gold, and the reward counts as claimed.
                if (TimeHelper.GetLocalUTCSeconds() >= GetActivityEndTime())
                {
                    GiveActivityReward(0);
                }
                return;
            }
        }

        void OnQuestRankFail(fenvovia.Network.NetworkError networkError)
        {
            if (MonoSingleton<UIManager>.Instance.GetWindowIsOpen(UIWindowType.Loadingwait_Page))
            {
                MonoSingleton<UIManager>.Instance.CloseWindow(UIWindowType.Loadingwait_Page);
            }
        }

        void ShowRankWindow()
        {
            if (RankIsInited())
            {
                MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.ActivityRank_Page);
                return;
            }
            GiveNetErrorTip();
        }

        void GiveNetErrorTip()
        {
            var msgWindow = MonoSingleton<UIManager>.Instance.ShowWindow<LockPageWindow>(UIWindowType.Lock_Page);
            msgWindow.UpdateWindow(MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Net_tip"));
        }



        /// <summary>
        /// A reward key is either a single rank or a range. With {"1":500,"4,10":50}, rank 1 gives
        /// 500, rank 7 gives 50 and rank 2 gives 0. A range also matches when written high to low,
        /// so "10,4" covers rank 7 as well. A key with three or more parts is logged and skipped.
        /// </summary>
        public int GetRewardGoldNum(int rank)
        {
            if (_configModel == null)
            {
                return 0;
            }
            foreach (var reward in _configModel.rewardConfig)
            {
                var ranks = reward.Key.Split(',');
                if (ranks.Length < 1 || ranks.Length > 2)
                {
                    Debug.LogError("活动配置数据错误！！请检查服务器配置数据～～～～～！！！！");
                    continue;
                }
                if (ranks.Length == 1)
                {
                    int rankNum = 0;
                    if (int.TryParse(ranks[0], out rankNum))
                    {
                        if (rankNum == rank)
                        {
                            return reward.Value;
                        }
                    }
                }
                else if (ranks.Length == 2)
                {
                    int topRank = 0;
                    int endRank = 0;
                    if (int.TryParse(ranks[0], out topRank)
                        && int.TryParse(ranks[1], out endRank))
                    {
                        if (rank >= topRank && rank <= endRank)
                        {
                            return reward.Value;
                        }
                        else if (rank >= endRank && rank <= topRank)
                        {
                            return reward.Value;
                        }
                    }
                }
            }
            return 0;
        }

        public int GetTotalLevelCount()
        {
            if (levelData == null)
                return 0;
            return levelData.Count;
        }

        public void GiveActivityReward(int reward)
        {
            // Whenever a version exists, the tab is the fixed ACTIVITY_CLOSE key. One flag
            // therefore serves every activity, and ClearLocalData resets it when a new version
            // arrives.
            var tabStr = GetActivityRewardTab();
            if (string.IsNullOrEmpty(tabStr))
            {
                return;
            }
            var rewardTab = PlayerPrefs.GetInt(tabStr, 0);
            if (rewardTab > 0)
            {
                return;
            }
            // The flag is set before the window opens, so a second call for the same activity does
            // nothing. It is set even when the reward is 0.
            PlayerPrefs.SetInt(tabStr, 1);
            if (reward > 0)
            {
                var rewardWindow = MonoSingleton<UIManager>.Instance.ShowWindow<RewardWindow>(UIWindowType.Reward_Page);
                rewardWindow.HandleShow("gold_" + reward);

                Singleton<EventLogger>.Instance.LogEventTotal("activity_reward", GetActivityVersion(), reward.ToString());
            }
            if (Messenger.CheckListener(MessageDefines.OnClaimActivityReward))
            {
                Messenger.Broadcast(MessageDefines.OnClaimActivityReward);
            }
        }

        string GetActivityRewardTab()
        {
            if (_configModel == null)
            {
                return string.Empty;
            }
            if (string.IsNullOrEmpty(_configModel.activityVersion))
            {
                return string.Empty;
            }
            return ACTIVITY_CLOSE;
        }

        //when open game, detects whether to pop up the event end reward window.
        public bool NeedShowReward()
        {
            var tabStr = GetActivityRewardTab();
            if (string.IsNullOrEmpty(tabStr))
            {
                return false;
            }
            // Returns true until GiveActivityReward sets the flag, and false when no version is
            // known.
            var rewardTab = PlayerPrefs.GetInt(tabStr, 0);
            if (rewardTab > 0)
            {
                return false;
            }
            return true;
        }

        public void ClickActivityPlayButton()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            if (!MonoSingleton<GameController>.Instance.bIsFunctionOpen(ENUM_FUNCTION_UNLOCK.EM_RANDOM_ACTIVITY, true))
            {
                return;
            }
            PlayActivity();
        }

        /// <summary>
        /// The local check comes first: levels must be built and the time must fall in the window.
        /// The server must then reply "1" before a level starts.
        /// </summary>
        public void PlayActivity()
        {
            if (!IsOpen())
            {
                GiveCanntPlayTip();
                return;
            }
            QuestCanPlayActivity();

        }

        void QuestCanPlayActivity()
        {
            LoadingWaitWindow loadingWaitWindow = MonoSingleton<UIManager>.Instance.ShowWindow<LoadingWaitWindow>(UIWindowType.Loadingwait_Page);
            loadingWaitWindow.SetNetOverTimeTip();
            Networker.Instance.PushNotify("PlayActivity", GetActivityScore().ToString());
            Networker.Instance.Notify(OnQestPlaySuccess, OnQuestPlayFail);
        }

        void OnQestPlaySuccess(JsonData jsonData)
        {
            // A reply that arrives after the loading window has closed is ignored, so a late
            // answer neither starts a level nor shows a tip.
            if (jsonData.ContainsKey("PlayActivity") && jsonData["PlayActivity"].ToJson() == "1")
            {
                if (MonoSingleton<UIManager>.Instance.GetWindowIsOpen(UIWindowType.Loadingwait_Page))
                {
                    MonoSingleton<UIManager>.Instance.CloseWindow(UIWindowType.Loadingwait_Page);
                }
                else
                {
                    return;
                }
                StartPlay();
                MonoSingleton<UIManager>.Instance.CloseAllPopUpWindow();
            }
            else
            {
                if (MonoSingleton<UIManager>.Instance.GetWindowIsOpen(UIWindowType.Loadingwait_Page))
                {
                    MonoSingleton<UIManager>.Instance.CloseWindow(UIWindowType.Loadingwait_Page);
                }
                else
                {
                    return;
                }
                GiveCanntPlayTip();
            }
        }

        void OnQuestPlayFail(fenvovia.Network.NetworkError networkError)
        {
            if (MonoSingleton<UIManager>.Instance.GetWindowIsOpen(UIWindowType.Loadingwait_Page))
            {
                MonoSingleton<UIManager>.Instance.CloseWindow(UIWindowType.Loadingwait_Page);
            }
            else
            {
                return;
            }
            GiveCanntPlayTip();
        }

        /// <summary>
        /// Shows the same "Net_tip" text as GiveNetErrorTip.
        /// </summary>
        void GiveCanntPlayTip()
        {
            var msgWindow = MonoSingleton<UIManager>.Instance.ShowWindow<LockPageWindow>(UIWindowType.Lock_Page);
            msgWindow.UpdateWindow(MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Net_tip"));
        }

        /// <summary>
        /// Starts the timers that broadcast the activity start, end
        /// and reward end.
        /// </summary>
        void ActivityTimeCaller()
        {
            Debug.Log("=====ActivityTimeCaller=====");
            // A timer is set only for a moment still ahead; a phase already past broadcasts
            // nothing. Before a phase's timer is replaced, the old one is stopped, so a refreshed
            // config does not fire that phase twice.
            var time = TimeHelper.GetLocalUTCSeconds();

            var startTime = GetActivityStartTime();
            var endTime = GetActivityEndTime();
            var endRewardTime = GetActivityEndRewardTime();

            if (time < startTime)
            {

                float seconds = (float)(startTime - time);

                if (startCoroutine != null)
                {
                    StopCoroutine(startCoroutine);
                }
                Debug.Log("===Set==OnActivityStart=====:" + seconds);
                startCoroutine = StartCoroutine(TimeCall(seconds, () =>
                {
                    Debug.Log("=====OnActivityStart=====");
                    if (Messenger.CheckListener(MessageDefines.OnActivityStart))
                    {
                        Messenger.Broadcast(MessageDefines.OnActivityStart);
                    }
                    UpdateAchievementWindow();
                }));
            }

            if (time < endTime)
            {
                float seconds = (float)(endTime - time);

                if (endCoroutine != null)
                {
                    StopCoroutine(endCoroutine);
                }
                Debug.Log("===Set==OnActivityEnd=====:" + seconds);
                endCoroutine = StartCoroutine(TimeCall(seconds, () =>
                {
                    Debug.Log("=====OnActivityEnd=====");
                    if (Messenger.CheckListener(MessageDefines.OnActivityEnd))
                    {
                        Messenger.Broadcast(MessageDefines.OnActivityEnd);
                    }
                    UpdateAchievementWindow();
                }));
            }

            if (time < endRewardTime)
            {
                float seconds = (float)(endRewardTime - time);

                if (endRewardCoroutine != null)
                {
                    StopCoroutine(endRewardCoroutine);
                }
                Debug.Log("===Set==OnActivityEndReward=====:" + seconds);
                endRewardCoroutine = StartCoroutine(TimeCall(seconds, () =>
                {
                    Debug.Log("=====OnActivityEndReward=====");
                    if (Messenger.CheckListener(MessageDefines.OnActivityEndReward))
                    {
                        Messenger.Broadcast(MessageDefines.OnActivityEndReward);
                    }
                }));
            }
        }

        IEnumerator TimeCall(float seconds, Action action)
        {
            if (seconds <= 0f)
                yield break;

            // One extra second places the broadcast after the boundary. A start 40 seconds away
            // fires after 41 real seconds, when IsOpen already sees the start time as passed.
            yield return new WaitForSecondsRealtime(seconds + 1);

            if (action != null)
            {
                action();
            }
        }

        void UpdateAchievementWindow()
        {
            // The refresh waits 1 second of scaled time and touches the achievement window only if
            // it is open.
            StartCoroutine(fYieldRefreshAchieveWin(1f));
        }

        IEnumerator fYieldRefreshAchieveWin(float fYield)
        {
            yield return new WaitForSeconds(fYield);
            //成就窗口在打开状态刷新成就窗口
            if (MonoSingleton<UIManager>.Instance.GetWindowIsOpen(UIWindowType.Achievement_Page))
            {
                var window = MonoSingleton<UIManager>.Instance.GetUIWindow(UIWindowType.Achievement_Page);
                if (window != null)
                {
                    ((AchievementWindow)window).RefreshActiviey8();
                }
            }
        }
    }
}
