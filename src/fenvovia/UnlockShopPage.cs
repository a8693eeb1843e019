/*
 * Popup that sells the unlock of the current game type for a fixed gold cost. OnShow writes the
 * cost into goldText, and Expense later parses that text back as the price, so the two must stay
 * in step. When the charge succeeds, it sets the matching flag in the JSON unlock record held by
 * CommonDataManager and saves the record back. It then refreshes the home window's buttons and
 * broadcasts OnUnlockGame, if anything listens, before closing. If there is not enough gold, it
 * opens the mall and leaves the popup open.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
    public class UnlockShopPage : BaseUIWindow
    {
        public Button shopButton;
        public Button closeButton;
        public Text text;
        public Text goldText;

        private const int gold = 500;

        private LevelStyleButton clickedButton;

        /// <summary>
        /// Listeners exist only while the object is enabled, and OnDisable removes them all, so
        /// reopening the popup does not stack duplicate handlers.
        /// </summary>
        private void OnEnable()
        {
            shopButton.onClick.AddListener(Expense);
            closeButton.onClick.AddListener(Close);
        }

        private void OnDisable()
        {
            shopButton.onClick.RemoveAllListeners();
            closeButton.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// While another window covers this one, the system escape message is unhooked so that
        /// escape closes only the top window; OnRecover hooks it again.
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

        public override void OnShow()
        {
            base.OnShow();
            goldText.text = gold.ToString();
        }

        private void Expense()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            // This throws a FormatException if goldText does not hold a plain integer, so OnShow
            // must have filled it first.
            var price = int.Parse(goldText.text);
            var coinEnough = MonoSingleton<GoldManager>.Instance.TakeOffGold(price);
            if (!coinEnough)
            {
                MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Mall_Page);
                return;
            }

            var config = JsonMapper.ToObject<UnlockGameInfo>(Singleton<CommonDataManager>.Instance.UnlockGameInfo);

            // eventName stays null for game types other than RollingGame and OneLineGame. In that
            // case nothing is logged, but the unchanged config is still saved and the unlock
            // broadcast still fires.
            string eventName = null;
            switch (MonoSingleton<LevelStyleManager>.Instance.gameType)
            {
                case GameType.RollingGame:
                    config.rolling = 1;
                    eventName = "rolling_paint";
                    break;
                case GameType.OneLineGame:
                    config.oneLine = 1;
                    eventName = "oneline_paint";
                    break;
            }

            if (!string.IsNullOrEmpty(eventName))
            {
                Singleton<EventLogger>.Instance.LogEventTotal("unlock_gametype", "action", eventName);
            }

            Singleton<CommonDataManager>.Instance.UnlockGameInfo = JsonMapper.ToJson(config);

            var start = MonoSingleton<UIManager>.Instance.GetUIWindow<StartWindow>(UIWindowType.Home_Page);
            start.UpdateButtons();

            if (Messenger<GameType>.CheckListener(MessageDefines.OnUnlockGame))
            {
                Messenger<GameType>.Broadcast(MessageDefines.OnUnlockGame, MonoSingleton<LevelStyleManager>.Instance.gameType);
            }
            CloseWithAnimation();
        }

        public override void HandleShow(string handler)
        {
            text.text = handler;
        }

        private void Close()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            CloseWithAnimation();
        }
    }
}
