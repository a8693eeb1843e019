/*
 * One button in a level grid. InitButton stores the level number, writes it into one of two text
 * labels (below 100 or 100 and above), and shows one of three state images. In the ToFinished and
 * Finished states, a click plays a sound and broadcasts On_StartPlayLevel with the stored level.
 * The Locked state hides the number and adds no click handler.
 */
using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
    public class LevelIndexButton : MonoBehaviour
    {
        [SerializeField] private Button indexButton;
        [SerializeField] private Text indexText_99;
        [SerializeField] private Text indexText_999;
        [SerializeField] private GameObject toFinish_Image;
        [SerializeField] private GameObject finished_Image;
        [SerializeField] private GameObject locked_Image;

        private int level;
        private string leveText;

        /// <summary>
        /// 按钮点击
        /// </summary>
        private void OnClickIndexButton()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            Messenger<int>.Broadcast(MessageDefines.On_StartPlayLevel, level);

            
            int curGameType = (int)MonoSingleton<LevelStyleManager>.Instance.gameType;
        }

        /// <summary>
        /// The threshold is 100: level 99 uses indexText_99, level 100 uses indexText_999.
        /// </summary>
        private void SetButtonLevelText(int level)
        {
            if (level < 100)
            {
                indexText_99.gameObject.SetActive(true);
                indexText_99.text = level.ToString();
                indexText_999.gameObject.SetActive(false);
            }
            else
            {
                indexText_99.gameObject.SetActive(false);
                indexText_999.text = level.ToString();
                indexText_999.gameObject.SetActive(true);
            }
        }

        private void HideButtonLevelText()
        {
            indexText_99.gameObject.SetActive(false);
            indexText_999.gameObject.SetActive(false);

        }

        /// <summary>
        /// Uses the same threshold as SetButtonLevelText but only changes visibility, so the text
        /// must already have been written.
        /// </summary>
        private void ShowButtonLevelText()
        {
            if (level < 100)
            {
                indexText_99.gameObject.SetActive(true);
                indexText_999.gameObject.SetActive(false);
            }
            else
            {
                indexText_99.gameObject.SetActive(false);
                indexText_999.gameObject.SetActive(true);
            }
        }


        public void InitButton(int level, LeveIndexState indexState, string leveText)
        {
            this.level = level;
            this.leveText = leveText;

            // Clears earlier handlers so a reused button never fires twice. For a Locked button
            // nothing is re-added, so clicks do nothing.
            indexButton.onClick.RemoveAllListeners();
            SetButtonLevelText(level);
            switch (indexState)
            {
                case LeveIndexState.ToFinished:
                    toFinish_Image.SetActive(true);
                    finished_Image.SetActive(false);
                    locked_Image.SetActive(false);
                    ShowButtonLevelText();
                    indexButton.onClick.AddListener(OnClickIndexButton);
                    break;
                case LeveIndexState.Finished:
                    toFinish_Image.SetActive(false);
                    finished_Image.SetActive(true);
                    locked_Image.SetActive(false);
                    ShowButtonLevelText();
                    indexButton.onClick.AddListener(OnClickIndexButton);
                    break;
                case LeveIndexState.Locked:
                    toFinish_Image.SetActive(false);
                    finished_Image.SetActive(false);
                    locked_Image.SetActive(true);
                    HideButtonLevelText();
                    break;
            }
        }
    }
}
