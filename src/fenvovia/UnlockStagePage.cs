/*
 * Popup that unlocks one level style of the current game for gold. SetClickButton must be called
 * before the player can pay: it stores the tapped LevelStyleButton, looks up a price from that
 * button's stage index and writes the price to goldText. Expense charges that price, logs an
 * unlock event, marks the style open through its level index manager and unlocks the button. If
 * there is not enough gold, it opens the mall and stays open. The VIP button opens the VIP page
 * instead and closes this popup without its animation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
    using System.Collections.Generic;

    public class UnlockStagePage : BaseUIWindow
    {
        public Button shopButton;
        public Button vipButton;
        public Button closeButton;
        public Text text;
        public Text goldText;

        /// <summary>
        /// This fallback price is used only if Expense runs before SetUnlockPrice; every
        /// SetUnlockPrice call replaces it.
        /// </summary>
        private int price = 5000;

        private LevelStyleButton clickedButton;

        /// <summary>
        /// Price for each stage index. Indexes outside 1 to 11 fall back to 5000 in GetUnlockPrice;
        /// for example, stage 3 costs 500 and stage 12 costs 5000.
        /// </summary>
        private Dictionary<int, int> unlockPriceDict = new Dictionary<int, int>
            {
                { 1, 150 },
                { 2, 300 },
                { 3, 500 },
                { 4, 700 },
                { 5, 1000 },
                { 6, 1500 },
                { 7, 2000 },
                { 8, 2500 },
                { 9, 3000 },
                { 10, 4000 },
                { 11, 5000 },
            };

        private void OnEnable()
        {
            shopButton.onClick.AddListener(Expense);
            vipButton.onClick.AddListener(OpenVIP);
            closeButton.onClick.AddListener(Close);
        }

        private void OnDisable()
        {
            shopButton.onClick.RemoveAllListeners();
            vipButton.onClick.RemoveAllListeners();
            closeButton.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Escape closes this popup only while it is the uncovered window; OnCover unhooks the
        /// listener and OnRecover hooks it back.
        /// </summary>
        public override void OnCover()
        {
            base.OnCover();
            Messenger.RemoveListener(MessageDefines.OnClickSystemEscape, Close);
        }

        public override void OnRecover()
        {
            base.OnRecover();
            Messenger.AddListener(MessageDefines.OnClickSystemEscape, Close);
        }

        public void SetUnlockPrice(int price)
        {
            this.price = price;
            goldText.text = price.ToString();
        }

        private void Expense()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            var coinEnough = MonoSingleton<GoldManager>.Instance.TakeOffGold(price);
            if (!coinEnough)
            {
                MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Mall_Page);
                return;
            }

            if (clickedButton == null)
            {
                return;
            }
            // The event name is a per-game prefix joined to the style name. For example,
            // RollingGame with a style named X gives rollingpaint_X, while any other game type
            // leaves the prefix empty.
            var eventName = string.Empty;
            switch (MonoSingleton<LevelStyleManager>.Instance.gameType)
            {
                case GameType.FillGame:
                    eventName = "oneline_";
                    break;
                case GameType.LineGame:
                    eventName = "connectline_";
                    break;
                case GameType.RollingGame:
                    eventName = "rollingpaint_";
                    break;
                case GameType.OneLineGame:
                    eventName = "onelinepaint_";
                    break;
            }

            var manager = MonoSingleton<LevelStyleManager>.Instance.GetLevelIndexManager(clickedButton.GetButtonLevelStyle());

            var index = MonoSingleton<LevelStyleManager>.Instance.GetIndex(MonoSingleton<LevelStyleManager>.Instance.gameType, manager);

            // The event is skipped when GetIndex returns 0 for this style, but the unlock steps
            // below run either way.
            if (index != 0)
            {
                Singleton<EventLogger>.Instance.LogEventTotal("unlock_stage", "action", eventName + manager.styleName);
            }

            manager.SetOpenInfo();
            clickedButton.UnlcokButton();
            CloseWithAnimation();
        }

        private void OpenVIP()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Vip_Page);
            Singleton<EventLogger>.Instance.LogEventTotal("vip_window", "action", "unlockstage_open");
            CloseSelf();
        }

        public void SetClickButton(LevelStyleButton button)
        {
            clickedButton = button;
            var price = GetUnlockPrice(clickedButton.GetStageIndex());
            SetUnlockPrice(price);
        }

        private int GetUnlockPrice(int index)
        {
            if (unlockPriceDict.ContainsKey(index))
            {
                return unlockPriceDict[index];
            }

            return 5000;
        }

        private void Close()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            CloseWithAnimation();
        }
    }
}
