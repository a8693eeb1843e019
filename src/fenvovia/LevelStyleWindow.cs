/*
 * Lists the level groups of the current game type as buttons under a title chosen by game type.
 * OnShow sets the title, then InitStyleButton reuses or clones one button per
 * BaseLevelIndexManager and hides any extra children. It then resets the scroll to the top and
 * triggers the button animator queue. The return button and the system escape message both go back
 * to the home page. A Guidance_3 message points a guidance overlay at the first group button, with
 * the vertical layout off until the guidance succeeds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace fenvovia
{
    public class LevelStyleWindow : BaseUIWindow
    {
        [SerializeField] private Button returnButton;
        [SerializeField] private GameObject content;
        [SerializeField] private Text title_text;
        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private ButtonAnimatorQueuer _animatorQueuer;

        /// <summary>
        /// Content transform, found by path on the first guidance run and cached for
        /// onSuccessGuidance.
        /// </summary>
        private Transform m_ConetneTrans;

        private void OnEnable()
        {
            returnButton.onClick.AddListener(ShowStartWindow);

            Messenger.AddListener(MessageDefines.Guidance_3, StartGuidance);
        }

        private void OnDisable()
        {
            returnButton.onClick.RemoveAllListeners();

            Messenger.RemoveListener(MessageDefines.Guidance_3, StartGuidance);
        }


        /// <summary>
        /// The escape handler exists only between OnRecover and the next OnCover, so a covered
        /// window ignores the back key.
        /// </summary>
        public override void OnCover()
        {
            base.OnCover();
            Messenger.RemoveListener(MessageDefines.OnClickSystemEscape, ShowStartWindow);
        }

        public override void OnRecover()
        {
            base.OnRecover();
            Messenger.AddListener(MessageDefines.OnClickSystemEscape, ShowStartWindow);
        }

        private void ShowStartWindow()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Home_Page);
        }

        /// <summary>
        /// Button i is bound to list[i] along with its position i, and reused children keep their
        /// order. The prefab is fetched on every call, even when all slots already exist.
        /// </summary>
        private void InitStyleButton()
        {
            GameObject button = ResourceUtils.GetButton("LevelStyle_Button");
            List<BaseLevelIndexManager> list = MonoSingleton<LevelStyleManager>.Instance.GetAllLevelIndexManagerByGameType(MonoSingleton<LevelStyleManager>.Instance.gameType);

            for (int i = 0; i < list.Count; i++)
            {
                BaseLevelIndexManager itemManager = list[i];
                GameObject itemButton = null;
                var child = GetContentChild(i);
                if (child != null)
                {
                    itemButton = child.gameObject;
                }
                else
                {
                    itemButton = GameObject.Instantiate(button, content.transform);
                }
                itemButton.SetActive(true);

                LevelStyleButton levelStyleButton = itemButton.GetComponent<LevelStyleButton>();
                levelStyleButton.InitButton(i, itemManager);
            }

            // Children beyond the list length stay in the hierarchy but are deactivated; 5
            // children and 3 groups hides children 3 and 4.
            if (content.transform.childCount > list.Count)
            {
                for (int i = list.Count; i < content.transform.childCount; i++)
                {
                    Transform child = GetContentChild(i);
                    if (child != null)
                    {
                        child.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for an index outside the child range, which tells InitStyleButton to
        /// instantiate a new button.
        /// </summary>
        private Transform GetContentChild(int i)
        {
            if (i >= 0 && i < content.transform.childCount)
            {
                return content.transform.GetChild(i);
            }
            return null;
        }

        /// <summary>
        /// Buttons are rebuilt before the scroll is reset to the top and before the animator queue
        /// is triggered.
        /// </summary>
        public override void OnShow()
        {
            base.OnShow();
            SetTitle();
            InitStyleButton();
            _scrollRect.verticalNormalizedPosition = 1f;
            _animatorQueuer.TriggerAnimator();
        }

        /// <summary>
        /// Maps the game type to a translation key; a type not listed here leaves the title text
        /// unchanged.
        /// </summary>
        private void SetTitle()
        {
            fenvovia.GameType type = MonoSingleton<LevelStyleManager>.Instance.gameType;
            switch (type)
            {
                case fenvovia.GameType.FillGame:
                    title_text.text = MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Fill_Play");
                    break;
                case fenvovia.GameType.LineGame:
                    title_text.text = MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Draw_Line");
                    break;
                case fenvovia.GameType.RollingGame:
                    title_text.text = MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Rolling_Paint");
                    break;
                case fenvovia.GameType.OneLineGame:
                    title_text.text = MonoSingleton<LanguagesController>.Instance.GetTermTranslation("OneLine");
                    break;
            }
        }

        /// <summary>
        /// Runs only when guidance step 3 is due, after a 0.8 second delay.
        /// </summary>
        private void StartGuidance()
        {
            if (MonoSingleton<GameController>.Instance.bCheckGuidance(3) == false)
            {
                return;
            }
            StartCoroutine(YieldShowGuidance(0.8f));
        }

        IEnumerator YieldShowGuidance(float fYield)
        {
            yield return new WaitForSeconds(fYield);

            BaseUIWindow window = MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Guidance_Page);
            if (m_ConetneTrans == null)
            {
                m_ConetneTrans = transform.Find("Scroll View/Viewport/Content");
            }
            // The VerticalLayoutGroup stays disabled while the guidance panel targets the first
            // child, until onSuccessGuidance re-enables it.
            m_ConetneTrans.GetComponent<VerticalLayoutGroup>().enabled = false;

            Transform childTrans = m_ConetneTrans.GetChild(0);
            ((GuidanceUIPanel)window).ShowGuidance(3, childTrans, null, onSuccessGuidance);
        }

        /// <summary>
        /// Success callback of the guidance panel: shows the first group button again and restores
        /// the vertical layout.
        /// </summary>
        private void onSuccessGuidance()
        {
            m_ConetneTrans.GetChild(0).gameObject.SetActive(true);
            m_ConetneTrans.GetComponent<VerticalLayoutGroup>().enabled = true;
        }
    }
}
