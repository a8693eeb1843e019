/*
 * Runs a repeating gift-button cycle. StartGetGift hides the button and, while today's gift count
 * is under the server limit, waits a random number of seconds before ShowGiftButton shows it; the
 * button then stays up for gift_Show_Time seconds before the cycle restarts. Only one timer
 * coroutine runs at a time, because starting or stopping a timer stops all of this component's
 * coroutines. The daily count and its reset day persist as JSON in PlayerPrefs.
 */
namespace fenvovia
{
    using LitJson;
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.Events;

    public class GiftManager : MonoSingleton<GiftManager>
    {
        private GiftModel giftModel;
        public const string GIFT_MODEL = "gift";
        private bool isShowGift;

        /// <summary>
        /// Saved at once, so the daily count survives a restart.
        /// </summary>
        public void AddGiftCount(int i)
        {
            this.giftModel.count += i;
            this.Save();
        }

        private void Awake()
        {
            this.isShowGift = false;
            // If the stored JSON yields null, a fresh model with zero day and count is used.
            this.giftModel = JsonMapper.ToObject<GiftModel>(PlayerPrefs.GetString(GIFT_MODEL, string.Empty));
            if (this.giftModel == null)
            {
                this.giftModel = new GiftModel();
            }
        }

        public bool CheckCanGetGift()
        {
            // day holds the day number from which the count resets. Example: with today 100 and
            // day 0, the count resets and day becomes 101, so later calls on day 100 keep
            // counting.
            int days = TimeHelper.GetDays();
            if (this.giftModel.day <= days)
            {
                this.giftModel.day = days + 1;
                this.giftModel.count = 0;
                this.Save();
            }
            if (this.giftModel.count < MonoSingleton<ServerGameData>.Instance.data.Gift_Limit)
            {
                return true;
            }
            return false;
        }

        private void CloseGiftButton()
        {
            this.isShowGift = false;
            if (Messenger<bool>.CheckListener(MessageDefines.ShowGiftButton))
            {
                Messenger<bool>.Broadcast(MessageDefines.ShowGiftButton, false);
            }
        }

        public bool GetGiftButtonIsShow()
        {
            return this.isShowGift;
        }

        private void ShowGiftButton()
        {
            this.isShowGift = true;
            if (Messenger<bool>.CheckListener(MessageDefines.ShowGiftButton))
            {
                Messenger<bool>.Broadcast(MessageDefines.ShowGiftButton, true);
            }
            this.StartTimer(MonoSingleton<ServerGameData>.Instance.data.gift_Show_Time, this.StartGetGift);
        }

        private void Start()
        {
            this.StartGetGift();
        }

        public void StartGetGift()
        {
            this.StopTimer();
            this.CloseGiftButton();
            if (this.CheckCanGetGift())
            {
                // Random.Range with ints excludes the upper bound, so the delay runs from
                // Gift_Rate_Down to Gift_Rate_Up minus one seconds.
                int seconds = UnityEngine.Random.Range(MonoSingleton<ServerGameData>.Instance.data.Gift_Rate_Down, MonoSingleton<ServerGameData>.Instance.data.Gift_Rate_Up);
                this.StartTimer(seconds, this.ShowGiftButton);
            }
        }

        public void StartTimer(int seconds, UnityAction callback)
        {
            base.StopAllCoroutines();
            base.StartCoroutine(this.Trigger(seconds, callback));
        }

        public void StopTimer()
        {
            base.StopAllCoroutines();
        }

        private IEnumerator Trigger(int sconds, UnityAction callback)
        {
            yield return new WaitForSeconds(sconds);
            callback.Invoke();
        }

        private void Save()
        {
            PlayerPrefs.SetString(GIFT_MODEL, JsonMapper.ToJson(this.giftModel));
        }
    }
}
