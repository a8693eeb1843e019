/*
 * Schedules when the wheel button appears. After a random delay between two server settings, it
 * broadcasts show, keeps the button up for Dial_Show_Time seconds, then hides it and schedules
 * again until the daily count reaches Dial_Limit. Daily usage lives in a DiscspinningModel saved
 * as JSON in PlayerPrefs. StartTimer stops every coroutine on this component, so only one timer
 * runs at a time, and it waits with WaitForSeconds, which pauses with Time.timeScale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.Events;

namespace fenvovia
{
    public class DiscspinningManager : MonoSingleton<DiscspinningManager>
    {
        private DiscspinningModel discspinningModel;
        public const string DISCSPINNING_MODEL = "discspinning";

        private bool isShowDiscspinningButton;

        private void Awake()
        {
            this.isShowDiscspinningButton = false;
            // A missing key yields an empty string; a null parse result is replaced by a fresh
            // model.
            discspinningModel = JsonMapper.ToObject<DiscspinningModel>(PlayerPrefs.GetString(DISCSPINNING_MODEL, string.Empty));

            if (discspinningModel == null)
            {
                discspinningModel = new DiscspinningModel();
            }
        }

        private void Start()
        {
            StartGetDiscspinning();
        }

        #region 存储相关
        private void Save()
        {
            PlayerPrefs.SetString(DISCSPINNING_MODEL, JsonMapper.ToJson(discspinningModel));
            PlayerPrefs.Save();
        }

        #endregion

        public bool CheckCanGetDiscspinning()
        {
            int today = TimeHelper.GetDays();
            // day holds the first day of the next reset. Example: a reset on day 100 stores 101,
            // calls on day 100 keep the count, and the first call on day 101 or later zeroes it;
            // the initial value of 0 resets on the first call.
            if (discspinningModel.day <= today)
            {
                discspinningModel.day = today + 1;
                discspinningModel.count = 0;
                this.Save();
            }

            if (discspinningModel.count < ServerGameData.Instance.data.Dial_Limit)
            {
                return true;
            }

            return false;
        }

        public void StartGetDiscspinning()
        {
            this.StopTimer();
            // Stops the pending timer and hides the button before the limit check, so the button
            // stays hidden once the limit is reached.
            this.CloseDiscspinningButton();
            if (!this.CheckCanGetDiscspinning())
            {
                return;
            }

            // The int overload excludes Dial_Rate_Up.
            int second = UnityEngine.Random.Range(ServerGameData.Instance.data.Dial_Rate_Down, ServerGameData.Instance.data.Dial_Rate_Up);
            this.StartTimer(second, ShowDiscspinningButton);
        }
        private void ShowDiscspinningButton()
        {
            this.isShowDiscspinningButton = true;
            if (Messenger<bool>.CheckListener(MessageDefines.ShowDiscspinningButton))
            {
                Messenger<bool>.Broadcast(MessageDefines.ShowDiscspinningButton, true);
            }
            // When the show time ends, StartGetDiscspinning hides the button and schedules the
            // next appearance.
            this.StartTimer(ServerGameData.Instance.data.Dial_Show_Time, StartGetDiscspinning);
        }

        public void AddDiscspinningCount(int i)
        {
            // Increments by one regardless of the argument and saves immediately.
            discspinningModel.count++;
            Save();
        }

        private void CloseDiscspinningButton()
        {
            this.isShowDiscspinningButton = false;
            if (Messenger<bool>.CheckListener(MessageDefines.ShowDiscspinningButton))
            {
                Messenger<bool>.Broadcast(MessageDefines.ShowDiscspinningButton, false);
            }
        }

        /// <summary>
        /// 启动一个计时器
        /// </summary>
        /// <param name="seconds">要等待多少秒后触发</param>
        /// <param name="callback">等待多少秒后触发的事件</param>
        public void StartTimer(int seconds, UnityAction callback)
        {
            //先关闭之前的
            this.StopAllCoroutines();
            this.StartCoroutine(Trigger(seconds, callback));
        }

        public bool GetDiscspinningButtonIsShow()
        {
            return this.isShowDiscspinningButton;
        }

        /// <summary>
        /// 关闭计时器
        /// </summary>
        public void StopTimer()
        {
            this.StopAllCoroutines();
        }

        /// <summary>
        /// 协程调用函数
        /// </summary>
        /// <param name="sconds">计时数量秒（s）</param>
        /// <param name="callback">回调函数</param>
        IEnumerator Trigger(int sconds, UnityAction callback)
        {
            yield return new WaitForSeconds(sconds);
            callback();
        }
    }
}
