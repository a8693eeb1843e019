/*
 * Holds daily sign-in state. SaveSignData(false) resets the flags to -1 and derives them from the
 * last sign date in PlayerPrefs, and NetLinkManager later overwrites them with server values.
 * Update checks about once a second whether the sign "new" icon should show and broadcasts
 * ShowSignNewIcon.
 */
using LitJson;
using System;
using UnityEngine;

namespace fenvovia
{
    public class SignManager : MonoSingleton<SignManager>
    {
        /// <summary>
        /// 1 means the player may sign today; -1 is the unset state.
        /// </summary>
        public int currCanSign = -1;

        //是否能看广告翻倍，-1表示没完成任务不能看
        public int currCanAd = -1;

        //签到个数
        public int allSignCount;

        /// <summary>
        /// Stays -1 until server sign data arrives; NetLinkManager sets it to 1 and sends its
        /// request only while it is -1.
        /// </summary>
        public int receiveNetInfo = -1;

        public int recvTimes;

        private StartWindow homePage;

        /// <summary>
        /// True stores the current UTC time and sign count; false reloads them. Dates are compared
        /// by calendar day, so a sign at 23:50 UTC allows another at 00:10 the next day.
        /// </summary>
        public void SaveSignData(bool bSave = true)
        {
            if (bSave)
            {
                PlayerPrefs.SetString("lastSignDate", DateTime.UtcNow.ToString());
                PlayerPrefs.SetInt("allSignCount", allSignCount);
            }
            else
            {
                receiveNetInfo = -1;
                currCanAd = -1;
                currCanSign = -1;
                allSignCount = PlayerPrefs.GetInt("allSignCount", 0);

                string lastSign = PlayerPrefs.GetString("lastSignDate", string.Empty);
                if (lastSign != string.Empty)
                {
                    DateTime currDay = DateTime.UtcNow;
                    DateTime lashDay = DateTime.Parse(lastSign);
                    if ((currDay.Date - lashDay.Date).TotalDays >= 1)
                    {
                        currCanSign = 1;
                        currCanAd = 0;
                    }
                }
                else
                {
                    currCanSign = 1;
                    currCanAd = 0;
                }
            }
        }

        /// <summary>
        /// The sign page opens only on top of an open, uncovered home page.
        /// </summary>
        public void OnOpenWin()
        {
            if (MonoSingleton<UIManager>.Instance.GetWindowIsOpen(UIWindowType.Home_Page) &&
               !MonoSingleton<UIManager>.Instance.GetWindowIsCovered(UIWindowType.Home_Page))
            {
                MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Sign_Page);
            }
        }

        public void SignOpenQuest()
        {
            recvTimes++;
            if (recvTimes > 2)
            {
                recvTimes = 2;
            }

            if (currCanSign == 1 && recvTimes == 2)
            {
            }
        }

        bool isShowNew;
        public bool NeedShowNew
        {
            get
            {
                return isShowNew;
            }
        }

        float timeNew;
        /// <summary>
        /// deltaTime is accumulated so the check runs about once a second, not every frame.
        /// </summary>
        private void Update()
        {
            timeNew += Time.deltaTime;
            if (timeNew < 1)
            {
                return;
            }
            timeNew = 0;

            if (MonoSingleton<UIManager>.Instance.IsLoaded)
            {
                if (currCanSign == 1 || currCanAd == 0)
                {
                    bool isAdCan = MonoSingleton<AdMediationManager>.Instance.IsCanShow();
                    // While isShowNew is false, the value is broadcast at every check, even when
                    // it is false; once isShowNew is true, this branch sends nothing.
                    if (!isShowNew && Messenger<bool>.CheckListener(MessageDefines.ShowSignNewIcon))
                    {
                        Messenger<bool>.Broadcast(MessageDefines.ShowSignNewIcon, isAdCan || currCanSign == 1);
                    }

                    isShowNew = (isAdCan || currCanSign == 1) ? true : false;
                }
                else
                {
                    // The hide message is sent only on the change from shown to hidden.
                    if (isShowNew && Messenger<bool>.CheckListener(MessageDefines.ShowSignNewIcon))
                    {
                        Messenger<bool>.Broadcast(MessageDefines.ShowSignNewIcon, false);
                    }
                    isShowNew = false;
                }

            }
        }
    }
}
