/*
 * Runs the seven-day sign-in screen, drawn from SignManager's server-fed fields allSignCount,
 * currCanSign, currCanAd and receiveNetInfo. OnShow calls UpdateWindow, which, while
 * receiveNetInfo is not 1, only requests data and closes the window; otherwise it styles each day
 * tile and the ad button. A free claim from a day tile and an ad claim after a successful video
 * both go through SendSignFinish. Its reply in OnSuccessForUserData shows rewards from the VIP or
 * normal tables, updates SignManager and closes the window. The isAD field carries which button
 * started the claim through to that reply.
 */
using System;
using System.Collections.Generic;
using fenvovia;
using fenvovia.Network;
using UnityEngine;
using UnityEngine.UI;


namespace fenvovia
{
    public class SignWindow : BaseUIWindow
    {
        public SignButtonEx adButton;
        public TimeButton TimeButton;
        [SerializeField]
        private Sprite pink;
        [SerializeField]
        private Sprite blue;
        [SerializeField]
        private Sprite purple;
        [SerializeField]
        private Color normalTextColor;
        [SerializeField]
        private Color signedTextColor;
        [SerializeField]
        private Button closeButton;
        [SerializeField]
        private GameObject vipEffect;
        /// <summary>
        /// Set to false by SignButton or true by ADButton, then rewritten by SendSignFinish to
        /// match the request actually sent; OnSuccessForUserData reads it to choose which reward to
        /// show.
        /// </summary>
        private bool isAD;
        /// <summary>
        /// Day tiles in order; index i is compared with allSignCount, and tiles below it are drawn
        /// as signed.
        /// </summary>
        public List<SignButton> buttonList = new List<SignButton>();
        /// <summary>
        /// Rewards per day index 0 to 6, each a comma list of kind_amount entries read by
        /// GetRewardFromConfig and the reward page; the VIP table doubles every amount.
        /// </summary>
        private string[] signReward_No_Vip = { // game 
            "gold_30", "gold_30", "hit_1", "gold_30", "gold_30", "hit_2", "gold_100,hit_2"
        };
        private string[] signReward_Vip = { // game 
            "gold_60", "gold_60", "hit_2", "gold_60", "gold_60", "hit_4", "gold_200,hit_4"
        };
        /// <summary>
        /// Re-evaluated on every read, so a VIP change while the window is open switches tables at
        /// once.
        /// </summary>
        private string[] signReward => MonoSingleton<VipController>.Instance.IsVip ? signReward_Vip : signReward_No_Vip;

        /// <summary>
        /// Extra rewards for watching the ad, by the same day index; all are gold only, so the ad
        /// button's "+N" label is their gold amount.
        /// </summary>
        private string[] adReward_No_Vip = { //ad 
            "gold_30", "gold_30", "gold_100", "gold_30", "gold_30", "gold_120", "gold_150"
        };
        private string[] adReward_Vip = { //ad 
            "gold_60", "gold_60", "gold_200", "gold_60", "gold_60", "gold_240", "gold_300"
        };
        private string[] adReward => MonoSingleton<VipController>.Instance.IsVip ? adReward_Vip : adReward_No_Vip;

        private void OnEnable()
        {
            //绑定签到奖励
            for (int i = 0; i < buttonList.Count; i++)
            {
                // Only the tile at allSignCount takes clicks, and its lambda reads allSignCount
                // when clicked, not when bound. If allSignCount falls outside the list, every tile
                // is disabled.
                if (i == MonoSingleton<SignManager>.Instance.allSignCount)
                {
                    buttonList[i].gameObject.GetComponent<Button>().enabled = true;
                    buttonList[MonoSingleton<SignManager>.Instance.allSignCount].gameObject.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        SignButton(MonoSingleton<SignManager>.Instance.allSignCount);
                    });
                }
                else //不能签到的button
                {
                    buttonList[i].gameObject.GetComponent<Button>().enabled = false;
                }

            }
            adButton.gameObject.GetComponent<Button>().onClick.AddListener(ADButton);//绑定广告按钮
            closeButton.onClick.AddListener(Close);//绑定关闭按钮

            // A day change re-requests sign data while the window is open; a successful reply
            // refreshes the tiles through OnSuccessForSignData.
            Messenger.AddListener(MessageDefines.OnNextDay, UpdateSignInfo);
        }

        private void OnDisable()
        {
            // Unbinds every tile, since allSignCount may have changed while the window was open.
            foreach (SignButton button in buttonList)
            {
                button.gameObject.GetComponent<Button>().onClick.RemoveAllListeners(); //解绑签到button
            }
            adButton.gameObject.GetComponent<Button>().onClick.RemoveAllListeners(); //解绑广告button
            closeButton.onClick.RemoveAllListeners(); //解绑关闭button

            Messenger.RemoveListener(MessageDefines.OnNextDay, UpdateSignInfo);
        }

        public override void OnCover()
        {
            base.OnCover();
            // Escape closes this window only while it is on top: the listener is dropped while
            // another window covers it and restored on recover.
            Messenger.RemoveListener(MessageDefines.OnClickSystemEscape, Close);
        }

        public override void OnRecover()
        {
            base.OnRecover();
            Messenger.AddListener(MessageDefines.OnClickSystemEscape, Close);
        }


        void SignButton(int index)
        {
            // When receiveNetInfo is -1 the click claims nothing: it shows the loading page and
            // requests fresh sign data, whose successful reply closes that page.
            if (MonoSingleton<SignManager>.Instance.receiveNetInfo == -1)
            {
                MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Loadingwait_Page);
                UpdateSignInfo();
                return;
            }

            isAD = false;
            Singleton<EventLogger>.Instance.LogEventTotal("sign_reward_try", "action", "show");
            // Only currCanSign 1 sends a claim and -1 shows the network tip; 0, or the 2 set
            // locally after a claim, makes the tap do nothing.
            if (MonoSingleton<SignManager>.Instance.currCanSign == 1)
            {
                MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
                SendSignFinish();
            }
            else if (MonoSingleton<SignManager>.Instance.currCanSign == -1)
            {
                MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
                LockPageWindow lockPage = MonoSingleton<UIManager>.Instance.ShowWindow<LockPageWindow>(UIWindowType.Lock_Page);
                lockPage.UpdateWindow(MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Net_tip"));
            }

        }

        void ADButton()
        {
            // Same guard as SignButton: with no sign data the ad is not offered and the data is
            // requested instead.
            if (MonoSingleton<SignManager>.Instance.receiveNetInfo == -1)
            {
                MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Loadingwait_Page);
                UpdateSignInfo();
                return;
            }

            isAD = true;
            Singleton<EventLogger>.Instance.LogEventTotal("ad_place", "action", "sign");
            // The video's outcome arrives later in OnAdResult; isAD is already true so that
            // SendSignFinish can treat the claim as an ad claim.
            if (global::MonoSingleton<AdMediationManager>.Instance.IsCanShow())
            {
                Singleton<EventLogger>.Instance.LogEventTotal("watch_video_try", "action", "show");
                global::MonoSingleton<AdMediationManager>.Instance.ShowVideo(OnAdResult, "sign");
            }
            else
            {
                LockPageWindow lockPageWindow = MonoSingleton<UIManager>.Instance.ShowWindow<LockPageWindow>(UIWindowType.Lock_Page);
                lockPageWindow.UpdateWindow(MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Temporarily_no_ads"));
                Singleton<EventLogger>.Instance.LogEventTotal("watch_video_try", "action", "no_ad_" + EventLogger.GetNetworkstates());
            }
        }

        void Close()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            CloseWithAnimation();
        }

        void OnAdResult(AdResult result, string name, string placementid, string places)
        {
            // Only a finished video or interstitial sends the claim; any other result sends
            // nothing and changes no sign state.
            if (result == AdResult.AD_SUCCESS || result == AdResult.AD_Interstitial_SUCCESS)
            {
                adButton.ChangeButtonState(false);
                SendSignFinish();
            }
        }

        //打开窗口
        public override void OnShow()
        {
            base.OnShow();
            UpdateWindow();
            Singleton<EventLogger>.Instance.LogEventTotal("sign_window", "action", "show");
        }

        public void UpdateWindow() //刷新窗口的方法
        {
            // Until sign data has arrived (receiveNetInfo 1) the window does not draw: it shows
            // the loading page with its timeout tip, asks NetLinkManager for the data and closes
            // itself.
            if (MonoSingleton<SignManager>.Instance.receiveNetInfo != 1)
            {
                LoadingWaitWindow waitPage = MonoSingleton<UIManager>.Instance.ShowWindow<LoadingWaitWindow>(UIWindowType.Loadingwait_Page);
                waitPage.SetNetOverTimeTip();
                MonoSingleton<NetLinkManager>.Instance.NetToSignQuest();
                CloseSelf();
                return;
            }

            // Reaching here means the data is ready, so a loading page left open by an earlier
            // request is closed.
            LoadingWaitWindow window = MonoSingleton<UIManager>.Instance.GetUIWindow<LoadingWaitWindow>(UIWindowType.Loadingwait_Page);
            if (window.IsOpen())
            {
                window.CloseSelf();
            }
            //刷新绑定的按钮，当签到成功，当前签到按钮会被替换，变紫色并像已签到按钮的方位随着关闭动画而移动
            for (int i = 0; i < buttonList.Count; i++)
            {
                // Tiles are styled relative to allSignCount: signed below it, future above it, and
                // at it depending on currCanSign. For example, allSignCount 3 with currCanSign 1
                // gives tiles 0 to 2 signed, tile 3 pink and claimable, and tiles 4 to 6 blue.
                if (i == MonoSingleton<SignManager>.Instance.allSignCount)
                {
                    if (MonoSingleton<SignManager>.Instance.currCanSign == 1)
                    {
                        buttonList[i].Inint(i, false, MonoSingleton<SignManager>.Instance.currCanSign, pink, normalTextColor, 1, false); //可以签到展题亮粉色(对应图片6，7)
                    }
                    else
                    {
                        buttonList[i].Inint(i, true, MonoSingleton<SignManager>.Instance.currCanSign, purple, signedTextColor, 0.5f, true); //不可以签到展题亮蓝色(对应图片3，4，化为紫色图片1，2)
                    }
                }
                else if (i > MonoSingleton<SignManager>.Instance.allSignCount)
                {
                    buttonList[i].Inint(i, false, 0, blue, normalTextColor, 1, true); //没到可以签到的时间
                }
                else
                {
                    buttonList[i].Inint(i, true, 0, purple, signedTextColor, 0.5f, true); //已经签到了
                }
            }

            // The ad button label shows today's ad bonus, and with allSignCount outside 0..6 it
            // keeps its old text. Non-VIP day index 2 parses "gold_100" to gold 100 and hit 0,
            // giving "+100".
            if (MonoSingleton<SignManager>.Instance.allSignCount < adReward.Length && MonoSingleton<SignManager>.Instance.allSignCount >= 0)
            {
                GetRewardFromConfig(null, adReward[MonoSingleton<SignManager>.Instance.allSignCount], out int gold, out int hit);
                adButton.text.text = "+" + Mathf.Max(gold, hit);
            }

            int currCanSign = MonoSingleton<SignManager>.Instance.currCanSign; //0表示已签到，1代表今天可以免费签到，-1代表今天还不能签到
            int currCanAd = MonoSingleton<SignManager>.Instance.currCanAd; //签到为1的情况下，0代表可以进行广告+签到，1为不可以进行广告+签到
            // The countdown replaces the ad button only when both the free claim and the ad claim
            // are unavailable; currCanSign 0 with currCanAd 0 still shows the ad button so the ad
            // bonus can be taken after the free claim.
            if (MonoSingleton<SignManager>.Instance.currCanSign != 1 && MonoSingleton<SignManager>.Instance.currCanAd != 0)//已经签到了
            {
                TimeButton.ChangeButtonState(true);
                adButton.gameObject.SetActive(false);
            }
            else
            {
                adButton.gameObject.SetActive(true);
                // The ad button stays visible but its state follows currCanAd: currCanSign 1 with
                // currCanAd 1 shows it with ChangeButtonState(false).
                adButton.ChangeButtonState(currCanAd == 0);
                TimeButton.ChangeButtonState(false);
            }
            vipEffect.SetActive(MonoSingleton<VipController>.Instance.IsVip);
        }

        /// <summary>
        /// Sums gold and hit amounts from two comma lists; null or empty lists add nothing and
        /// entries of other kinds are skipped. Without VIP, signReward[6] plus adReward[6],
        /// "gold_100,hit_2" and "gold_150", gives gold 250 and hit 2.
        /// </summary>
        void GetRewardFromConfig(string reward, string adReward, out int gold, out int hit)
        {
            gold = 0;
            hit = 0;
            if (!string.IsNullOrEmpty(reward))
            {
                string[] rewards = reward.Split(',');
                foreach (var r in rewards)
                {
                    if (r.StartsWith("gold"))
                    {
                        gold += GetRewardNum(r);
                    }
                    else if (r.StartsWith("hit"))
                    {
                        hit += GetRewardNum(r);
                    }
                }
            }

            if (!string.IsNullOrEmpty(adReward))
            {
                string[] adRewards = adReward.Split(',');
                foreach (var r in adRewards)
                {
                    if (r.StartsWith("gold"))
                    {
                        gold += GetRewardNum(r);
                    }
                    else if (r.StartsWith("hit"))
                    {
                        hit += GetRewardNum(r);
                    }
                }
            }
        }

        int GetRewardNum(string reward)
        {
            string[] numStr = reward.Split('_');
            // Takes the number after the first underscore; an entry with no underscore throws from
            // the array index, and a non-numeric amount throws from int.Parse.
            return int.Parse(numStr[1]);
        }

        /// <summary>
        /// 更新签到数据
        /// </summary>
        void UpdateSignInfo()
        {
            // Only a success callback is passed; OnSuccessForSignData updates SignManager and
            // redraws.
            Client.SignQuest(MonoSingleton<ServerGameData>.Instance.user.UserID, OnSuccessForSignData, null);
        }

        /// <summary>
        /// 签到数据回调
        /// </summary>
        /// <param name="output"></param>
        void OnSuccessForSignData(CheckInOutput output)
        {
            LitJson.JsonData root = LitJson.JsonMapper.ToObject(output.output);
            // A code of 0 or below leaves SignManager unchanged and the loading page open.
            if (int.Parse(root["code"].ToString()) > 0)
            {
                MonoSingleton<SignManager>.Instance.currCanSign = int.Parse(root["data"]["user_data"]["status"].ToString());
                MonoSingleton<SignManager>.Instance.allSignCount = int.Parse(root["data"]["user_data"]["signDays"].ToString());
                MonoSingleton<SignManager>.Instance.currCanAd = int.Parse(root["data"]["user_data"]["signAdStatus"].ToString());
                // serverTime is optional in the reply; when present, the local launch time is
                // reset alongside it.
                if (root["data"]["user_data"].ContainsKey("serverTime"))
                {
                    MonoSingleton<ServerGameData>.Instance.serverTime = long.Parse(root["data"]["user_data"]["serverTime"].ToString()); //更新服务器时间
                    TimeHelper.lunchTime = DateTime.UtcNow; //更新本地启动记录时间
                }
                // Marking the data received before UpdateWindow lets it draw, instead of closing
                // the window and requesting again.
                MonoSingleton<SignManager>.Instance.receiveNetInfo = 1;

                UpdateWindow();
                MonoSingleton<UIManager>.Instance.CloseWindow(UIWindowType.Loadingwait_Page);
            }
        }

        public void SendSignFinish() //发送签到信息（新账号）
        {
            int isAD = 0;
            // The request code sent is 2 when an ad was watched while the free claim is still
            // open, 1 when only the ad bonus remains, and 0 for a plain free claim; an ad tap when
            // currCanAd is not 0 also falls to 0.
            if (MonoSingleton<SignManager>.Instance.currCanSign == 1 && MonoSingleton<SignManager>.Instance.currCanAd == 0 && this.isAD)
            {
                isAD = 2; //可以签到的情况播放广告双倍领取奖励
            }
            else if (MonoSingleton<SignManager>.Instance.currCanSign != 1 && MonoSingleton<SignManager>.Instance.currCanAd == 0 && this.isAD)
            {
                isAD = 1; //不可签到播放广告领取奖励
            }
            // The reply is shown for what is sent: an ad bonus already used makes this a free claim.
            this.isAD = isAD != 0;

            // Nothing is sent, and no loading page shown, when neither the free claim (currCanSign
            // 1) nor the ad claim (currCanAd 0) is open, e.g. currCanSign 0 with currCanAd 1.
            if (MonoSingleton<SignManager>.Instance.currCanSign == 1 || MonoSingleton<SignManager>.Instance.currCanAd == 0)
            {
                LoadingWaitWindow window = MonoSingleton<UIManager>.Instance.ShowWindow<LoadingWaitWindow>(UIWindowType.Loadingwait_Page);
                window.SetNetOverTimeTip();
                Client.SendSignFinish(MonoSingleton<ServerGameData>.Instance.user.UserID, isAD, OnSuccessForUserData, OnFailedForGameData);
            }
        }

        /// <summary>
        /// 用户签到数据回调
        /// </summary>
        /// <param name="output"></param>
        void OnSuccessForUserData(CheckInOutput output)
        {
            // The loading page opened by SendSignFinish is closed first, whatever the reply.
            if ((MonoSingleton<UIManager>.Instance.GetWindowIsOpen(UIWindowType.Loadingwait_Page)))
            {
                MonoSingleton<UIManager>.Instance.CloseWindow(UIWindowType.Loadingwait_Page);
            }
            LitJson.JsonData root = LitJson.JsonMapper.ToObject(output.output);
            // Rewards show only when the reply code is positive and its status is 1; in every case
            // the window closes with its animation at the end.
            if (int.Parse(root["code"].ToString()) > 0 && int.Parse(root["data"]["user_data"]["status"].ToString()) == 1)
            {
                BaseUIWindow window = MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Reward_Page);
                if (!isAD)
                {
                    // Day index 6 holds gold and hits together, so gold is shown first and the hit
                    // reward opens on a second reward page once the first is confirmed. Other days
                    // pass their single entry straight to the reward page.
                    if (MonoSingleton<SignManager>.Instance.allSignCount == 6)
                    {
                        GetRewardFromConfig(signReward[6], null, out int gold, out int hit);
                        window.HandleShow("gold_" + gold);
                        window.HandleShow("SetActionOnConfirm", new UnityEngine.Events.UnityAction(() =>
                        {
                            BaseUIWindow window1 = MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Reward_Page);
                            window1.HandleShow("hit_" + hit);
                        }));
                    }
                    else if (MonoSingleton<SignManager>.Instance.allSignCount < (signReward.Length - 1)
                        && MonoSingleton<SignManager>.Instance.allSignCount >= 0)
                    {
                        window.HandleShow(signReward[MonoSingleton<SignManager>.Instance.allSignCount]);
                    }

                    // currCanSign 2 is a local marker after claiming; it is neither 1 nor -1, so
                    // further tile taps do nothing, and UpdateWindow then draws the current tile
                    // as signed. allSignCount is not taken from the reply on this path.
                    MonoSingleton<SignManager>.Instance.currCanSign = 2;
                    buttonList[MonoSingleton<SignManager>.Instance.allSignCount].SetFinish(purple, signedTextColor);

                    Singleton<EventLogger>.Instance.LogEventTotal("sign_reward", "action", "show");
                    MonoSingleton<SignManager>.Instance.SaveSignData(true);
                    UpdateWindow();
                }
                else
                {
                    // An ad-only claim, made after the free claim, shows just that day's ad
                    // reward.
                    if (MonoSingleton<SignManager>.Instance.currCanSign != 1)//不可签到播放广告领取奖励
                    {
                        if (MonoSingleton<SignManager>.Instance.allSignCount < signReward.Length
                            && MonoSingleton<SignManager>.Instance.allSignCount >= 0)
                        {
                            window.HandleShow(adReward[MonoSingleton<SignManager>.Instance.allSignCount]);
                        }
                    }
                    else if (MonoSingleton<SignManager>.Instance.allSignCount == 6)//7天特别处理
                    {
                        // When the free claim and the ad are taken together the two tables are
                        // summed: non-VIP day index 6 gives 250 gold, then 2 hits on a second
                        // page.
                        GetRewardFromConfig(signReward[6], adReward[6], out int gold, out int hit);
                        window.HandleShow("gold_" + gold);
                        window.HandleShow("SetActionOnConfirm", new UnityEngine.Events.UnityAction(() =>
                        {
                            BaseUIWindow window1 = MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Reward_Page);
                            window1.HandleShow("hit_" + hit);
                        }));
                    }
                    else if (MonoSingleton<SignManager>.Instance.allSignCount == 2 || MonoSingleton<SignManager>.Instance.allSignCount == 5)
                    {
                        // Non-VIP day index 2 sums "hit_1" and "gold_100" into 100 gold, then 1
                        // hit on a second page; when hit is 0 no second page is queued.
                        GetRewardFromConfig(signReward[MonoSingleton<SignManager>.Instance.allSignCount], adReward[MonoSingleton<SignManager>.Instance.allSignCount], out int gold, out int hit);
                        window.HandleShow("gold_" + gold);
                        if (hit > 0)
                            window.HandleShow("SetActionOnConfirm", new UnityEngine.Events.UnityAction(() =>
                            {
                                BaseUIWindow window1 = MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Reward_Page);
                                window1.HandleShow("hit_" + hit);
                            }));
                    }
                    else
                    {
                        // Other days sum the same way; non-VIP day index 0 gives 30 + 30 = 60 gold
                        // and, with no hits, no second page.
                        GetRewardFromConfig(signReward[MonoSingleton<SignManager>.Instance.allSignCount], adReward[MonoSingleton<SignManager>.Instance.allSignCount], out int gold, out int hit);
                        window.HandleShow("gold_" + gold);
                        if (hit > 0)
                            window.HandleShow("SetActionOnConfirm", new UnityEngine.Events.UnityAction(() =>
                            {
                                BaseUIWindow window1 = MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Reward_Page);
                                window1.HandleShow("hit_" + hit);
                            }));
                    }

                    // After an ad claim both claims are spent locally. The tile is finished at the
                    // old count before allSignCount is replaced by the reply's signDays, and
                    // UpdateWindow redraws from that new count.
                    MonoSingleton<SignManager>.Instance.currCanSign = 2;
                    MonoSingleton<SignManager>.Instance.currCanAd = 1;
                    buttonList[MonoSingleton<SignManager>.Instance.allSignCount].SetFinish(purple, signedTextColor);
                    MonoSingleton<SignManager>.Instance.allSignCount = int.Parse(root["data"]["user_data"]["signDays"].ToString());
                    UpdateWindow();
                }
            }
            // The window closes after every reply, including one with a non-positive code or a
            // status other than 1, which shows no reward.
            CloseWithAnimation();
        }

        void OnFailedForGameData(NetworkError error)
        {
            // A failed claim request closes the loading page if open, shows the network tip and
            // closes the window, leaving SignManager's values as they were.
            LoadingWaitWindow tempWindow = MonoSingleton<UIManager>.Instance.GetUIWindow<LoadingWaitWindow>(UIWindowType.Loadingwait_Page);
            if (tempWindow.IsOpen())
            {
                tempWindow.CloseSelf();
            }
            LockPageWindow window = MonoSingleton<UIManager>.Instance.ShowWindow<LockPageWindow>(UIWindowType.Lock_Page);
            window.UpdateWindow(MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Net_tip"));
            CloseWithAnimation();
        }
    }
}
