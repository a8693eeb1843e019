/*
 * Shows the grid of level buttons for the level group that LevelStyleManager reports as current.
 * Each level is marked finished, next to play, or locked, and the grid scrolls toward the next
 * level. OnShow calls InitWindow, which reuses children under buttonRoot, clones more from a
 * lazily loaded prefab and hides any extras, then starts SetScrollProcess. The manager field set
 * in InitWindow is read later by that coroutine. A Guidance_4 message points a guidance overlay at
 * the first button, with the grid layout off until the guidance succeeds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace fenvovia
{

    public class LevelIndexWindow : BaseUIWindow
    {
        [SerializeField] private GameObject buttonRoot;
        [SerializeField] private Button returnButton;
        [SerializeField] private Text titleText;
        [SerializeField] private ScrollRect scroll;

        /// <summary>
        /// Button prefab, loaded on the first InitWindow call and kept afterwards; every new grid
        /// child is cloned from it.
        /// </summary>
        private GameObject indexButton;
        /// <summary>
        /// Level group last passed to InitWindow; SetScrollProcess reads its finished levels and
        /// totalLevel a frame later, so it must be set before that coroutine starts.
        /// </summary>
        private BaseLevelIndexManager manager;
        /// <summary>
        /// Grid content transform, found by path on the first guidance run and cached for
        /// onSuccessGuidance.
        /// </summary>
        private Transform m_ConetneTrans;

        private void OnEnable()
        {
            returnButton.onClick.AddListener(ShowLeveStyleWindow);

            Messenger.AddListener(MessageDefines.Guidance_4, StartGuidance);
        }

        private void OnDisable()
        {
            returnButton.onClick.RemoveAllListeners();

            Messenger.RemoveListener(MessageDefines.Guidance_4, StartGuidance);
        }

        /// <summary>
        /// The escape handler is registered only between OnRecover and the next OnCover, so a
        /// covered window does not answer the system back key.
        /// </summary>
        public override void OnCover()
        {
            base.OnCover();
            Messenger.RemoveListener(MessageDefines.OnClickSystemEscape, ShowLeveStyleWindow);
        }


        public override void OnRecover()
        {
            base.OnRecover();
            Messenger.AddListener(MessageDefines.OnClickSystemEscape, ShowLeveStyleWindow);
        }

        /// <summary>
        /// Shared by the return button and the escape message: plays the click sound and opens the
        /// level style page.
        /// </summary>
        private void ShowLeveStyleWindow()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.LevelStyle_Page);
        }

        public override void OnShow()
        {
            base.OnShow();
            InitWindow(MonoSingleton<LevelStyleManager>.Instance.GetCurrentLevelIndexManager());
        }

        /// <summary>
        /// Children under buttonRoot are reused by position, so child i always shows level i + 1.
        /// </summary>
        private void InitWindow(BaseLevelIndexManager manager)
        {
            this.manager = manager;

             int index =MonoSingleton<LevelStyleManager>.Instance.GetIndex(MonoSingleton<LevelStyleManager>.Instance.gameType, manager);
            // When GetIndex returns 0 the title keeps its previous text; otherwise it becomes the
            // translated "Stage" term plus the number, for example "Stage 3".
            if (index!=0)
            {
                titleText.text = MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Stage") + " " + index;
            }

            // The prefab's RectTransform is reset to the origin and unit scale once, before any
            // clones are made from it.
            if (indexButton == null)
            {
                indexButton = ResourceUtils.GetButton("LevelIndex_Button");
                RectTransform rect = indexButton.GetComponent<RectTransform>();
                rect.localPosition = new Vector3(0, 0, 0);
                rect.localScale = Vector3.one;
            }

            // Keys of the finished dictionary are 1-based level numbers, matching level = i + 1
            // below.
            Dictionary<int, int> dict = manager.GetFinishedDict();
            for (int i = 0; i < manager.totalLevel; i++)
            {
                Transform child = GetChild(i);
                if (child == null)
                {
                    child = GameObject.Instantiate(indexButton, buttonRoot.transform).transform;
                }
                child.gameObject.SetActive(true);
                var levelIndexButton = child.GetComponent<LevelIndexButton>();
                var level = i + 1;
                // A level found in the dictionary is Finished, the level right after the count of
                // finished entries is ToFinished, and every other level is Locked. With levels 1
                // to 9 finished, level 10 is ToFinished and levels 11 onward are Locked.
                if (dict.ContainsKey(level))
                {
                    levelIndexButton.InitButton(level, LeveIndexState.Finished, manager.styleName);
                }
                else if (level == dict.Count + 1)
                {
                    levelIndexButton.InitButton(level, LeveIndexState.ToFinished, manager.styleName);
                }
                else
                {
                    levelIndexButton.InitButton(level, LeveIndexState.Locked, manager.styleName);
                    child.gameObject.SetActive(true);
                }
            }

            // Children left over from a larger group stay under buttonRoot but are deactivated; 30
            // children and totalLevel 20 hides children 20 to 29.
            if (buttonRoot.transform.childCount > manager.totalLevel)
            {
                for (int i = manager.totalLevel; i < buttonRoot.transform.childCount; i++)
                {
                    Transform child = GetChild(i);
                    if (child != null)
                    {
                        child.gameObject.SetActive(false);
                    }
                }
            }

            // Scrolling runs in a coroutine because button and content sizes are only valid once
            // layout has run.
            StartCoroutine(SetScrollProcess());
        }

        /// <summary>
        /// Returns null for an index outside the child range, which InitWindow takes as the signal
        /// to instantiate a new button.
        /// </summary>
        private Transform GetChild(int i)
        {
            if (i >= 0 && i < buttonRoot.transform.childCount)
            {
                return buttonRoot.transform.GetChild(i);
            }
            return null;
        }

        private IEnumerator SetScrollProcess()
        {
            // Waits for the end of the frame so the grid layout has sized the buttons; a
            // zero-sized button ends the coroutine without scrolling.
            yield return new WaitForEndOfFrame();
            RectTransform btnRect = buttonRoot.transform.GetChild(0).GetComponent<RectTransform>();
            if (btnRect.rect.width <= 0 || btnRect.rect.height <= 0)
            {
                yield break;
            }
            // perRow holds the number of buttons per row, and visibleRows holds the number of
            // rows visible in the viewport. For example, a 600-wide content with 150-wide buttons
            // gives 4 per row.
            int perRow = (int)(scroll.content.rect.width / btnRect.rect.width);
            int visibleRows = (int)(scroll.viewport.rect.height / btnRect.rect.height);
            // Zero buttons per row or zero visible rows would make the row math meaningless, so
            // scrolling is skipped.
            if (perRow <= 0 || visibleRows <= 0)
            {
                yield break;
            }
            Dictionary<int, int> dict = manager.GetFinishedDict();
            // Gives the row holding the next level to play. With 4 per row and 9 finished, it is
            // (9+1)/4 = 2, and totalRows is the total number of rows.
            int currentRow = ((dict.Count + 1) / perRow);
            int totalRows = manager.totalLevel / perRow;
            // In ScrollRect, 1 is the top and 0 is the bottom. If the next level's row falls in
            // the top half of the first screen, the grid stays at the top. Otherwise row 2 of 10
            // gives 1 - 0.2 = 0.8, with clamping keeping the result between 0 and 1.
            if (currentRow < (visibleRows / 2))
            {
                scroll.verticalNormalizedPosition = 1;
            }
            else
            {
                float process = (float)currentRow / (float)totalRows;
                process = Mathf.Min(1, process);
                process = Mathf.Max(0, process);
                scroll.verticalNormalizedPosition = 1 - (process);
            }
        }

        /// <summary>
        /// Runs only when GameController reports guidance step 4 as due, and then waits 0.4
        /// seconds.
        /// </summary>
        private void StartGuidance()
        {
            if (MonoSingleton<GameController>.Instance.bCheckGuidance(4) == false)
            {
                return;
            }
            StartCoroutine(YieldShowGuidance(0.4f));
        }

        IEnumerator YieldShowGuidance(float fYield)
        {
            yield return new WaitForSeconds(fYield);
            BaseUIWindow window = MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Guidance_Page);
            if (m_ConetneTrans == null)
            {
                m_ConetneTrans = transform.Find("Scroll View/Viewport/Content");
            }
            // The GridLayoutGroup stays disabled while the guidance panel targets the first child;
            // only onSuccessGuidance turns it back on.
            m_ConetneTrans.GetComponent<GridLayoutGroup>().enabled = false;

            // The window returned for Guidance_Page is cast to GuidanceUIPanel, so that page must
            // be of that type.
            Transform childTrans = m_ConetneTrans.GetChild(0);
            ((GuidanceUIPanel)window).ShowGuidance(4, childTrans, null, onSuccessGuidance);
        }

        /// <summary>
        /// Success callback of the guidance panel: reactivates the first grid child and restores
        /// the grid layout.
        /// </summary>
        private void onSuccessGuidance()
        {
            m_ConetneTrans.GetChild(0).gameObject.SetActive(true);
            m_ConetneTrans.GetComponent<GridLayoutGroup>().enabled = true;
        }
    }
}
