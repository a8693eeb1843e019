/*
 * Stage button on the style selection screen. InitButton binds it to a BaseLevelIndexManager,
 * caches the level total and the style, and picks a sprite and a stage label. The manager's open
 * flag decides both the look and the click. An open stage shows finished/total and opens the level
 * index page. A locked stage shows "Locked" and opens the unlock page, passing the button itself
 * so the page can later call UnlcokButton to refresh it and show jiesuo.
 */
using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
    public class LevelStyleButton : MonoBehaviour
    {
        [SerializeField] private Text styleText;
        [SerializeField] private Text infoText;
        [SerializeField] private Button levelStyleButton;
        [SerializeField] private Image buttonImage;
        [SerializeField] private Transform mask;
        [SerializeField] private Sprite[] sprites;
        [SerializeField]
        private Transform tong;

        [SerializeField] private GameObject jiesuo;

        private int index;
        private int totalLevel;

        private LevelStyle levelStyle;

        private BaseLevelIndexManager manager;

        private bool isOpen;
        /// <summary>
        /// 按钮点击
        /// </summary>
        private void ShowLevelIndexWindow()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            // The style is broadcast before the page is shown, so listeners know the selection
            // when it opens.
            Messenger<LevelStyle>.Broadcast(MessageDefines.On_SelectLevelStyle, levelStyle);
            MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.LevelIndex_Page);

        }



        public void InitButton(int index, BaseLevelIndexManager manager)
        {
            this.manager = manager;
            this.index = index;
            totalLevel = manager.GetTotalLevelNum();
            levelStyle = manager.style;
            
            if (sprites.Length > 0)
            {
                // Sprites cycle by index: index 5 with 3 sprites uses sprite 2. With an empty
                // array, the current sprite is kept.
                buttonImage.sprite = sprites[index%sprites.Length];
            }

            int stageNumber = MonoSingleton<LevelStyleManager>.Instance.GetIndex(MonoSingleton<LevelStyleManager>.Instance.gameType, manager );
            // A stage number of 0 leaves the existing label text untouched.
            if (stageNumber != 0)
            {
                styleText.text = MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Stage") + " " + stageNumber;
            }


            // The finished count is the number of entries in the manager's finished dictionary.
            ChangeButtonState(manager.GetOpenInfo(), manager.GetFinishedDict().Count);
            // Resets listeners so that re-initialising the button doesn't stack click handlers.
            levelStyleButton.onClick.RemoveAllListeners();
            levelStyleButton.onClick.AddListener(OnClickButton);

            // jiesuo stays hidden until UnlcokButton runs.
            jiesuo.SetActive(false);
        }

        /// <summary>
        /// Converts the zero-based index into a 1-based stage number.
        /// </summary>
        public int GetStageIndex()
        {
            return index + 1;
        }

 


        private void OnClickButton()
        {
            if (isOpen)
            {
                ShowLevelIndexWindow();
            }
            else
            {
                ShowUnLockShopPage();
            }

        }

        public void UnlcokButton()
        {
            ChangeButtonState(manager.GetOpenInfo(), manager.GetFinishedDict().Count);

            jiesuo.SetActive(true);
        }

        private void ShowUnLockShopPage()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton); 
            var window = MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.UnlockStage_Page);

            // The cast relies on ShowWindow returning an UnlockStagePage for this window type.
            UnlockStagePage unlockStagePage = window as UnlockStagePage;
            unlockStagePage.SetClickButton(this);
            
        }

        /// <summary>
        /// isOpen is cached here because OnClickButton uses it to choose between the level page and
        /// the unlock page.
        /// </summary>
        private void ChangeButtonState(bool isOpen, int finished)
        {
            this.isOpen = isOpen;
            tong.gameObject.SetActive(isOpen);
            mask.gameObject.SetActive(!isOpen);

            
            if (isOpen)
            {
                infoText.fontSize = 58;
                infoText.text = $"{finished}/{totalLevel}";
            }
            else
            {
                // A locked Russian label uses font size 46, every other case uses 58.
                if (MonoSingleton<LanguagesController>.Instance.GetLanguageType() == LanguageType.Russian)
                {
                    infoText.fontSize = 46;
                }
                else
                {
                    infoText.fontSize = 58;
                }
                

                infoText.text = MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Locked");
            }



        }


        public LevelStyle GetButtonLevelStyle()
        {
            return levelStyle;
        }

        /// <summary>
        /// Uses the finished count supplied by the caller instead of the dictionary, but reads the
        /// open flag again.
        /// </summary>
        public void UpdateInfoText(int finished)
        {
            ChangeButtonState(manager.GetOpenInfo(), finished);
        }
    }
}
