/*
 * Shows the player's activity rank and cleared-level count, a play button that hands off to
 * RandomLevelActivityManager, and a tip button. The view redraws on enable and whenever a
 * rank-change or language-change message arrives, and it swaps the play button for a pass text
 * once every activity level is cleared.
 */
using LitJson;
using fenvovia;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace fenvovia
{
    /// <summary>
    /// Activity play view.
    /// </summary>
    public class ActivityPlayView : MonoBehaviour
    {
        [SerializeField]
        private Button _playBtn;
        [SerializeField]
        private Button _tipBtn;
        [SerializeField]
        private Text _rank;
        [SerializeField]
        private Text _level;
        [SerializeField]
        private Text _passText;

        private void OnEnable()
        {
            // Listeners are attached on each enable and removed in OnDisable, so toggling the
            // object does not stack duplicate handlers.
            _playBtn.onClick.AddListener(OnClickPlayButton);
            _tipBtn.onClick.AddListener(OnClickTipButton);

            // The view redraws at once because any message sent while it was disabled went
            // unheard.
            UpdateInfoView();
            Messenger.AddListener(MessageDefines.OnActiveityRankChange, UpdateInfoView);
            Messenger.AddListener(MessageDefines.OnChangeLanguage, UpdateInfoView);
        }


        private void OnDisable()
        {
            _playBtn.onClick.RemoveAllListeners();
            _tipBtn.onClick.RemoveAllListeners();
            Messenger.RemoveListener(MessageDefines.OnActiveityRankChange, UpdateInfoView);
            Messenger.RemoveListener(MessageDefines.OnChangeLanguage, UpdateInfoView);
        }

        private void OnClickPlayButton()
        {
            MonoSingleton<RandomLevelActivityManager>.Instance.ClickActivityPlayButton();
        }

        /// <summary>
        /// Updates the info view.
        /// </summary>
        public void UpdateInfoView()
        {
            var rankNum = MonoSingleton<RandomLevelActivityManager>.Instance.GetSelfRank();
            // GetSelfRank returns 0 until a rank reply has been stored, and that shows as "--"
            // instead of a number.
            _rank.text = string.Format("{0}:{1}", MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Rank"), rankNum > 0 ? rankNum.ToString() : "--");
            _level.text = string.Format("{0}:{1}", MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Level"), MonoSingleton<RandomLevelActivityManager>.Instance.GetActivityScore());

            // The score counts cleared activity levels, so a score equal to the level count means
            // all are done: 30 of 30 hides play and shows the pass text. Before any level data
            // exists the count is 0, so even a score of 0 shows the pass text.
            if (MonoSingleton<RandomLevelActivityManager>.Instance.GetActivityScore() >= MonoSingleton<RandomLevelActivityManager>.Instance.GetTotalLevelCount())
            {
                _passText.gameObject.SetActive(true);
                _playBtn.gameObject.SetActive(false);
            }
            else
            {
                _passText.gameObject.SetActive(false);
                _playBtn.gameObject.SetActive(true);
            }
        }

        private void OnClickTipButton()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Tip_Page);
        }
    }
}
