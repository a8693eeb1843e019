/*
 * Keeps the global and friends rankings fetched from the server and serves one of them, chosen
 * with ChangeRankTarget, to the rank list UI. A request is sent when GameDataGet is broadcast and
 * again from a delayed coroutine. ShowRankWindow fetches again when data is missing or stale,
 * holding a waiting window open until the reply arrives or the window closes. Each reply is parsed
 * into a Rank and ordered with RankOrder; the global one is also timestamped and announced through
 * OnRankDataChange. Every request pushes its named payload before calling Notify with the
 * handlers.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using LitJson;
using fenvovia;
using fenvovia.Network;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Events;

namespace fenvovia
{
    public class RankManager : MonoSingleton<RankManager>
    {
        #region 变量声明

        /// <summary>
        /// Global ranking from the last "Rank" reply, null until one arrives; GetGoldSelfRank and
        /// IsLoadRankInfo read it whatever the current target is.
        /// </summary>
        Rank m_GlobalRank = null;

        public Rank m_FriendRank = null; 

        /// <summary>
        /// The ranking the list getters read; it is set only by ChangeRankTarget.
        /// </summary>
        Rank _rankInfo;

        public void Awake()
        {
            Messenger.AddListener(MessageDefines.GameDataGet, QuestRank);
        }

        const int QUESTTIME = 300;
        /// <summary>
        /// Time.time of the last global fetch or fetch attempt, compared against QUESTTIME (300
        /// seconds) in ShowRankWindow.
        /// </summary>
        float questTime;
        #endregion

        #region 网络协议

        /// <summary>
        /// 1 selects the global ranking and 2 the friends ranking; any other value keeps the
        /// current target.
        /// </summary>
        public void ChangeRankTarget(int nType)
        {
            if (nType == 1)
            {
                _rankInfo = m_GlobalRank;
            }
            else if (nType == 2)
            {
                _rankInfo = m_FriendRank;
            }
        }

        public RankModel GetRankInfo(int process)
        {
            if (_rankInfo == null)
            {
                return null;
            }

            if (_rankInfo.rankList == null)
            {
                return null;
            }

            // process is 1-based: process 1 returns rankList[0], and values above Count return
            // null.
            if (process > _rankInfo.rankList.Count || process < 0)
            {
                return null;
            }

            return _rankInfo.rankList[process - 1];
        }

        public int GetRankNum()
        {
            if (_rankInfo == null)
            {
                return 0;
            }

            if (_rankInfo.rankList == null)
            {
                return 0;
            }

            return _rankInfo.rankList.Count;
        }

        public RankModel GetUserRankInfo()
        {
            if (_rankInfo == null)
            {
                return null;
            }

            if (_rankInfo.userRank == null)
            {
                return null;
            }

            return _rankInfo.userRank;
        }

        public int GetSelfRank()
        {
            if (_rankInfo == null)
            {
                return 0;
            }

            // Rank of the player within the current target, 1-based after RankOrder, or 0 with no
            // target.
            return _rankInfo.GetSelfRank();
        }

    	public int GetGoldSelfRank()
        {
            if (m_GlobalRank == null)
            {
                return 0;
            }

            return m_GlobalRank.GetSelfRank();
        }

        public bool IsLoadRankInfo()
        {
            return m_GlobalRank != null && m_GlobalRank.rankList != null;
        }

        void QuestRank()
        {
            RankNotify notify = new RankNotify(
                SettlementController.Instance.GetCount(),
                MonoSingleton<VipController>.Instance.IsVip ? 1 : 0,
                HeadIconManager.Instance.GetSelfCurrentHeadIconUrl(),
                HeadIconManager.Instance.GetNameString());
            // Sends SettlementController's count as level, the VIP flag as 1 or 0, the head icon
            // url and the name as the "Rank" payload.
            Networker.Instance.PushNotify("Rank", JsonMapper.ToJson(notify));
            Networker.Instance.Notify(QuestRankSuccess, null);			

            NetToAskForFriendRank(OnFriendRankShowQuestSeccess, null);

            // Each run schedules the next one after 900 unscaled seconds, so the requests keep
            // repeating.
            StartCoroutine(DelayQestRankNextTime(900));
        }

        private IEnumerator DelayQestRankNextTime(float seconds)
        {
            yield return new WaitForSecondsRealtime(seconds);
            QuestRank();
        }

        void QuestRankSuccess(JsonData jsonData)
        {
            if (!jsonData.ContainsKey("Rank"))
            {
                return;
            }
            m_GlobalRank = JsonMapper.ToObject<Rank>(jsonData["Rank"].ToJson());
            m_GlobalRank.RankOrder();
            questTime = Time.time;
            if (Messenger.CheckListener(MessageDefines.OnRankDataChange))
            {
                Messenger.Broadcast(MessageDefines.OnRankDataChange);
            }
        }

        public void ShowRankWindow()
        {
            Singleton<EventLogger>.Instance.LogEventTotal("rank_try", "action", "show", false);
            // Example: data fetched at Time.time 100 is reused at 350 (250 s old) but fetched
            // again at 420 (320 s old, at least QUESTTIME).
            if (!IsLoadRankInfo() || Time.time - questTime >= QUESTTIME)
            {
                // The timestamp is set before the reply, so even a failed fetch holds off the next
                // time-based refetch for QUESTTIME; missing data still forces one.
                questTime = Time.time;
                RankNotify notify = new RankNotify(
                    SettlementController.Instance.GetCount(),
                    MonoSingleton<VipController>.Instance.IsVip ? 1 : 0,
                    HeadIconManager.Instance.GetSelfCurrentHeadIconUrl(),
                    HeadIconManager.Instance.GetNameString());

                NetToAskForFriendRank(OnFriendRankShowQuestSeccess, null);

                Networker.Instance.PushNotify("Rank", JsonMapper.ToJson(notify));
                Networker.Instance.Notify(OnRankShowQuestSuccess, OnRankShowQuestFail);

                //打开圆圈
                LoadingWaitWindow wait = MonoSingleton<UIManager>.Instance.ShowWindow<LoadingWaitWindow>(UIWindowType.Loadingwait_Page);
                // Registers OnWaitingClose to run when the waiting window closes; it opens the
                // rank page or an offline notice depending on whether data arrived.
                wait.SetActionOnClose(OnWaitingClose, 5);
            }
            else
            {
                Singleton<EventLogger>.Instance.LogEventTotal("rank_success", "action", "show", false);
                MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Rank_Page);
            }
        }

        public void NetToAskForFriendRank(RequestSuccess<JsonData> success, RequestFail fail)
        {
            // Without a Facebook login no request is sent and neither callback runs, so
            // m_FriendRank stays as it was.
            if (!MyFaceBookManager.bIsFacebookLogin())
            {
                return;
            }

            Networker.Instance.PushNotify("FriendsRank", MyFaceBookManager.GetFacebookFriend());
            Networker.Instance.Notify(success, fail);
        }

        void OnRankShowQuestSuccess(JsonData jsonData)
        {
            Debug.Log(jsonData.ToJson());

            if (!jsonData.ContainsKey("Rank"))
            {
                return;
            }
            m_GlobalRank = JsonMapper.ToObject<Rank>(jsonData["Rank"].ToJson());
            m_GlobalRank.RankOrder();
            questTime = Time.time;
            if (Messenger.CheckListener(MessageDefines.OnRankDataChange))
            {
                Messenger.Broadcast(MessageDefines.OnRankDataChange);
            }

            // Closing the waiting window here ends the wait once global data has arrived.
            if (MonoSingleton<UIManager>.Instance.GetWindowIsOpen(UIWindowType.Loadingwait_Page))
            {
                MonoSingleton<UIManager>.Instance.CloseWindow(UIWindowType.Loadingwait_Page);
            }
        }

        class FrindRankNotify
        {
            public string frindList;
            public RankNotify rankNotify;
        }

        void OnFriendRankShowQuestSeccess(JsonData jsonData)
        {
            Debug.Log("WWW:" + jsonData.ToJson());
            if (!jsonData.ContainsKey("FriendsRank"))
            {
                return;
            }
            // The friends ranking is parsed and ordered like the global one but is not timestamped
            // or broadcast.
            m_FriendRank = JsonMapper.ToObject<Rank>(jsonData["FriendsRank"].ToJson());
            m_FriendRank.RankOrder();
        }

            void OnRankShowQuestFail(NetworkError networkError)
            {
                if (MonoSingleton<UIManager>.Instance.GetWindowIsOpen(UIWindowType.Loadingwait_Page))
                {
                    MonoSingleton<UIManager>.Instance.CloseWindow(UIWindowType.Loadingwait_Page);
                }
            }

            void OnWaitingClose()
            {
                // Checks the loaded global data rather than the reply outcome, so data from an
                // earlier fetch still opens the rank page.
                if (RankManager.Instance.IsLoadRankInfo())
                {
                    Singleton<EventLogger>.Instance.LogEventTotal("rank_success", "action", "show", false);
                    MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Rank_Page);
                }
                else //弹提示无网络
                {
                    LockPageWindow lockWindow = MonoSingleton<UIManager>.Instance.ShowWindow<LockPageWindow>(UIWindowType.Lock_Page);
                    lockWindow.UpdateWindow(MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Net_tip"));
                }
        }
        #endregion
    }
}
