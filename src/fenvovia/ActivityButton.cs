using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
    /// <summary>
    /// Entry of the random-level activity on the play window. Its look follows the activity state;
    /// a click while a reward is pending opens the activity rank, otherwise it asks to play.
    /// </summary>
    public class ActivityButton : MonoBehaviour
    {
        [SerializeField]
        private Button button;
        /// <summary>
        /// One view per ActivityButtonState, in its order; only the current one is shown.
        /// </summary>
        [SerializeField]
        private GameObject[] stateViews;

        private ActivityButtonState state;

        private void Awake()
        {
            button.onClick.AddListener(OnClickButton);
        }

        public void Init(ActivityButtonState state)
        {
            this.state = state;
            for (int i = 0; i < stateViews.Length; i++)
            {
                stateViews[i].SetActive(i == (int)state);
            }
        }

        private void OnClickButton()
        {
            if (state == ActivityButtonState.End)
            {
                MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
                MonoSingleton<RandomLevelActivityManager>.Instance.ShowActivityRankWindow();
            }
            else
            {
                // Outside the activity time the manager itself answers that it cannot be played.
                MonoSingleton<RandomLevelActivityManager>.Instance.ClickActivityPlayButton();
            }
        }
    }
}
