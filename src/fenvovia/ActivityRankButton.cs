/*
 * A button that shows the player's activity rank and follows rank-change messages while enabled.
 * When clicked and the random-activity function is open, it records the click and asks
 * RandomLevelActivityManager to fetch ranks and show the rank window.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace fenvovia
{
    /// <summary>
    /// Activity rank button.
    /// </summary>
    public class ActivityRankButton : Button
    {
        [SerializeField]
        private Text rankText;

        protected override void Awake()
        {
            base.Awake();
            // The handler is added in Awake rather than OnEnable, so it is attached once for the
            // button's lifetime.
            onClick.AddListener(OpenActivityWindow);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateRank();
            Messenger.AddListener(MessageDefines.OnActiveityRankChange, UpdateRank);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Messenger.RemoveListener(MessageDefines.OnActiveityRankChange, UpdateRank);
        }

        /// <summary>
        /// Opens the activity window.
        /// </summary>
        private void OpenActivityWindow()
        {
            if (!MonoSingleton<GameController>.Instance.bIsFunctionOpen(ENUM_FUNCTION_UNLOCK.EM_RANDOM_ACTIVITY, true))
            {
                return;
            }
            MonoSingleton<GameController>.Instance.SetRecordFuncClicked(transform, ENUM_FUNCTION_UNLOCK.EM_RANDOM_ACTIVITY);
            MonoSingleton<RandomLevelActivityManager>.Instance.ShowActivityRankWindow();
        }

        /// <summary>
        /// Updates the rank.
        /// </summary>
        private void UpdateRank()
        {
            var rank = MonoSingleton<RandomLevelActivityManager>.Instance.GetSelfRank();
            // "--" covers both cases: no rank yet, where GetSelfRank gives 0, and the activity
            // function being closed. A held rank is not shown while the function is closed.
            if (rank < 1 || !MonoSingleton<GameController>.Instance.bIsFunctionOpen(ENUM_FUNCTION_UNLOCK.EM_RANDOM_ACTIVITY, false))
            {
                rankText.text = "--";
            }
            else
            {
                rankText.text = rank.ToString();
            }
        }
    }
}
