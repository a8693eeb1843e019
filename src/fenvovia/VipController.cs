/*
 * Tracks the player's VIP state, requested through Networker into a VipModel and combined with the
 * store's live subscription status. The startup request gets ten attempts, five seconds apart, and
 * sets the sync flag on success; each day change sends a separate request with up to ten immediate
 * retries. A due daily reward is shown through the reward window, or paid at once as gold when not
 * logged in. Messages are handled only while the component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace fenvovia
{
    public class VipController : MonoSingleton<VipController>
    {
        private const string VIP_DATA = "VIP_DATA";

        /// <summary>
        /// Set once a RequestVipData call succeeds and never cleared; DailyReward reads it through
        /// NetIsGood.
        /// </summary>
        private bool isSyncServer = false;

        private VipModel vipModel = new VipModel();

        /// <summary>
        /// Attempt budget for RequestVipData, shared by explicit calls and delayed retries, and
        /// never refilled.
        /// </summary>
        private int requestCount = 10;
        /// <summary>
        /// Retry budget for the day-change request, refilled to 10 on each OnNextDay.
        /// </summary>
        private int nextdayQuestCount = 10;

        /// <summary>
        /// Subscribing in OnEnable and unsubscribing in OnDisable keeps a disabled controller from
        /// reacting to day changes or purchase setup.
        /// </summary>
        private void OnEnable()
        {
            Messenger.AddListener(MessageDefines.OnNextDay, OnNextDay);
            Messenger.AddListener(MessageDefines.OnPurchaseInitSuccess, OnPurchaseCallBack);
        }

        private void OnDisable()
        {
            Messenger.RemoveListener(MessageDefines.OnNextDay, OnNextDay);
            Messenger.RemoveListener(MessageDefines.OnPurchaseInitSuccess, OnPurchaseCallBack);
        }

        /// <summary>
        /// Clears the flag only locally, so DailyReward turns false until a new model is parsed.
        /// </summary>
        public void DisableDailyReward()
        {
            vipModel.dailyReward = 0;
        }

        private void OnNextDay()
        {
            nextdayQuestCount = 10;
            RequestNewDayVipData();
        }

        /// <summary>
        /// Runs when purchasing finishes initializing: it shows the daily reward if one is due,
        /// then reports the current subscription state as 1 or 0 under isVip.
        /// </summary>
        private void OnPurchaseCallBack()
        {
            if (DailyReward)
            {
                RewardWindow rewardWindow = UIManager.Instance.ShowWindow<RewardWindow>(UIWindowType.Reward_Page);
                rewardWindow.SetVipDailyReward();
            }
            Networker.Instance.PushSend("isVip", Purchaser.Instance.IsSubscriptionActive() ? "1" : "0");
            Networker.Instance.Send();
        }

        private void RequestNewDayVipData()
        {
            // The current model is handed to PushQuest; OnNewDayQuestVip then replaces it with a
            // new object parsed from the reply.
            Networker.Instance.PushQuest<VipModel>(vipModel, OnNewDayQuestVip);
            Networker.Instance.Quest(null, OnNewDayQuestFail);
        }

        private void OnNewDayQuestVip(string json)
        {

            // Replaces the whole model, so a reply missing a field leaves that flag at 0.
            vipModel = JsonMapper.ToObject<VipModel>(json);
            if (vipModel.DailyReward() && IsVip)
            {
                // When logged in, the reward window handles the grant; otherwise 300 gold is added
                // at once and the flag is cleared so the grant is not repeated.
                if (GameController.isLogin)
                {
                    RewardWindow rewardWindow = UIManager.Instance.ShowWindow<RewardWindow>(UIWindowType.Reward_Page);
                    rewardWindow.SetVipDailyReward();
                }
                else
                {
                    GoldManager.Instance.AddGoldNoAnimation(300);
                    DisableDailyReward();
                }
            }

        }
        

        /// <summary>
        /// 更新日期请求，如果请求失败，再次请求10次
        /// </summary>
        private void OnNewDayQuestFail(fenvovia.Network.NetworkError error)
        {
            // For example, the first failure drops the count from 10 to 9 and retries; the
            // eleventh failure finds 0 and stops.
            if(nextdayQuestCount < 1)
                return;
            nextdayQuestCount--;
            RequestNewDayVipData();
        }

        public bool IsVip
        {
            get
            {
                // Reads the store's subscription status live; the server model does not affect it.
                return  Purchaser.Instance.IsSubscriptionActive();
            }
        }

        public bool NetIsGood { get { return isSyncServer; } }

        /// <summary>
        /// 是否为vip试用
        /// </summary>
        public bool IsVipTrailed
        {
            // Once the server reports a trial, the flag is saved to PlayerPrefs and stays true
            // from then on, even without a connection.
            get
            {
                //如果请求成功回收
                if(vipModel.IsTrailed())
                {
                    PlayerPrefs.SetInt("IsVipTrailed", true?1:0);
                }
                //先检查缓存
                if(PlayerPrefs.GetInt("IsVipTrailed") > 0)
                {
                    return true;
                }

                return NetIsGood && vipModel.IsTrailed();
            }
        }

        /// <summary>
        /// 是否订阅失效
        /// </summary>
        public bool IsVipInvalid
        {
            get
            {
                // True only when there is no active subscription now, PlayerPrefs holds IsVip as
                // 1, and the store can take purchases.
                if(IsVip)
                {
                    return false;
                }
                
                if(PlayerPrefs.GetInt("IsVip") == 1 && !IsVip && Purchaser.Instance.CanPurchase)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Each call spends one of ten attempts; at zero it returns without sending a request.
        /// </summary>
        public void RequestVipData()
        {
            if(requestCount < 1)
            {
                return;
            }
            requestCount--;
            Debug.Log("RequestVipData!!!!!!!!!!!!!!!!");
            // SeriaLize receives the reply JSON and replaces the model, while OnQuestSuccess marks
            // the server as synced.
            Networker.Instance.PushQuest<VipModel>(vipModel, SeriaLize);
            Networker.Instance.Quest(OnQuestSuccess, OnQuestFail);
        }

        public void SeriaLize(string Json)
        {
            vipModel = JsonMapper.ToObject<VipModel>(Json);
        }

        private void OnQuestSuccess(fenvovia.Network.CheckInOutput output)
        {
            Debug.Log("RequestVipData success!!!!!!!!!");
            isSyncServer = true;
        }

        /// <summary>
        /// Sends the day count as a notify; the reply is handled only on success.
        /// </summary>
        public void AddVipDays(int days)
        {
            Networker.Instance.PushNotify("AddVipDays", days.ToString());
            Networker.Instance.Notify(OnNotifySuccess);
        }

        private void OnNotifySuccess(LitJson.JsonData jsonData)
        {
            // A reply without VipModel leaves the model and home window untouched; with it, the
            // model is replaced and the home window refreshed, instantiating it hidden if it is
            // not loaded yet.
            if (jsonData.ContainsKey("VipModel"))
            {
                //只有当vipModel改变的时候才调用
                vipModel = JsonMapper.ToObject<VipModel>(jsonData["VipModel"].ToJson());

                UIManager.Instance.GetUIWindow<StartWindow>(UIWindowType.Home_Page).UpdateWindow();
            }
        }

        private void OnQuestFail(fenvovia.Network.NetworkError error)
        {
            Debug.Log("RequestVipData fail!!!!!!!!!!!");
            // Waits five seconds and tries again, which spends another attempt from requestCount.
            StartCoroutine(DelayQuestVipData());
        }

        private IEnumerator DelayQuestVipData()
        {
            yield return new WaitForSeconds(5f);
            RequestVipData();
        }

        public bool DailyReward
        {
            get
            {
                // All three must hold: a successful sync, the server's daily flag at 1, and an
                // active subscription.
                return NetIsGood && vipModel.DailyReward() && IsVip;
            }
        }
    }
}
