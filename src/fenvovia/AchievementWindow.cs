/*
 * Builds the achievement page once in Awake, with one copy of the row template per achievement
 * type in the controller's model, and keeps the rows by type in items. Each refresh reads the
 * type's configuration (needNum, repeatNum, rewardNum) and its saved data (m_nProgressNum,
 * m_nRepeatNum) to fill the texts and decide whether a claim is open. A claim raises m_nRepeatNum,
 * saves, logs and opens the reward page with the gold; the public After methods then redraw the
 * rows and the badges on other pages. Button listeners follow OnEnable and OnDisable, and the
 * escape listener follows OnRecover and OnCover.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
    /// <summary>
    /// Achievement page: one row per configured achievement with its progress and a claim button,
    /// plus "claim all". Rewards are gold, granted through the reward page.
    /// </summary>
    public class AchievementWindow : BaseUIWindow
    {
        /// <summary>
        /// Row template; each copy has "Text" (task), "Progress", "Reward" (Texts), "GetButton"
        /// (Button) and "Done" (shown once nothing is left to claim).
        /// </summary>
        [SerializeField] private GameObject itemTemplate;
        [SerializeField] private Transform content;
        [SerializeField] private Button getAllButton;
        [SerializeField] private Button closeButton;

        private Dictionary<int, Transform> items = new Dictionary<int, Transform>();

        public override void Awake()
        {
            base.Awake();
            // The template stays hidden so it never shows as a row of its own; each copy is
            // switched on below.
            itemTemplate.SetActive(false);
            foreach (var item in AchievementController.Instance.GetModel())
            {
                int type = item.Key;
                GameObject obj = Instantiate(itemTemplate, content);
                obj.SetActive(true);
                // The lambda captures type, so each row's button claims its own achievement.
                obj.transform.Find("GetButton").GetComponent<Button>().onClick.AddListener(() => OnClickGetButton(type));
                // Dictionary.Add throws if the model yields the same type twice.
                items.Add(type, obj.transform);
            }
        }

        private void OnEnable()
        {
            getAllButton.onClick.AddListener(OnClickGetAllButton);
            closeButton.onClick.AddListener(OnClickCloseButton);
        }

        private void OnDisable()
        {
            // RemoveAllListeners pairs with the adds in OnEnable; without it each re-enable would
            // add another listener and one click would run the handler more than once.
            getAllButton.onClick.RemoveAllListeners();
            closeButton.onClick.RemoveAllListeners();
        }

        public override void OnShow()
        {
            base.OnShow();
            InitAchieveProgress();
        }

        public override void OnCover()
        {
            base.OnCover();
            // Escape closes this page only between OnRecover and OnCover; the two must stay paired
            // or the listener is doubled or lost.
            Messenger.RemoveListener(MessageDefines.OnClickSystemEscape, OnClickCloseButton);
        }

        public override void OnRecover()
        {
            base.OnRecover();
            Messenger.AddListener(MessageDefines.OnClickSystemEscape, OnClickCloseButton);
        }

        /// <summary>
        /// Refreshes every row and the "claim all" button.
        /// </summary>
        public void InitAchieveProgress()
        {
            foreach (var item in items)
            {
                RefreshItem(item.Key);
            }
            // Claim all is enabled while the controller counts at least one claimable achievement.
            getAllButton.interactable = AchievementController.Instance.getFinishAllCount() > 0;
        }

        /// <summary>
        /// The activity row (type 8) shows while the activity runs or while it still has a reward
        /// to claim.
        /// </summary>
        public void RefreshActiviey8()
        {
            // Row 8 is refreshed only if the model produced it in Awake; without the check
            // items[8] would throw.
            if (items.ContainsKey(8))
            {
                RefreshItem(8);
            }
            getAllButton.interactable = AchievementController.Instance.getFinishAllCount() > 0;
        }

        public void AfterGetOneReward()
        {
            InitAchieveProgress();
            RefreshNewIcon();
        }

        public void AfterGetAllReward()
        {
            InitAchieveProgress();
            RefreshNewIcon();
        }

        private void RefreshItem(int type)
        {
            AchiveDataModel model = AchievementController.Instance.GetAchieveDataModelFromType(type);
            AchieveData data = AchievementController.Instance.GetAchieveDataFromType(type);
            Transform item = items[type];
            bool canGet = CanGetReward(type);
            if (type == 8)
            {
                // Only the activity row is hidden and shown here; every other row stays visible.
                item.gameObject.SetActive(canGet || MonoSingleton<RandomLevelActivityManager>.Instance.IsOpen());
            }

            // The translated text receives needNum as its first argument and the game name, empty
            // for most types, as its second.
            item.Find("Text").GetComponent<Text>().text = string.Format(MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Achievement_" + type), model.needNum, GetGameName(data.m_nGameType));
            item.Find("Reward").GetComponent<Text>().text = "x" + model.rewardNum;

            // Types 5 to 7 count within the day; the others count what is left after earlier claims.
            int progress = data.m_nProgressNum;
            bool isDone = false;
            // With repeatNum -1 the row is never marked done, and the progress shown is what is
            // left after each claim used up needNum: needNum 10, progress 27 and 2 claims show
            // 7/10.
            if (model.repeatNum == -1)
            {
                progress = data.m_nProgressNum - data.m_nRepeatNum * model.needNum;
            }
            else
            {
                // Otherwise the row is done once the claims reach repeatNum, which hides the
                // button and shows Done.
                isDone = data.m_nRepeatNum >= model.repeatNum;
            }
            // Mathf.Min caps the count, so 15 of 10 shows 10/10.
            item.Find("Progress").GetComponent<Text>().text = Mathf.Min(progress, model.needNum) + "/" + model.needNum;
            item.Find("GetButton").gameObject.SetActive(!isDone);
            item.Find("GetButton").GetComponent<Button>().interactable = canGet;
            item.Find("Done").gameObject.SetActive(isDone);
        }

        /// <summary>
        /// The same rules as AchievementController.getFinishAllCount, for one type.
        /// </summary>
        private bool CanGetReward(int type)
        {
            AchiveDataModel model = AchievementController.Instance.GetAchieveDataModelFromType(type);
            AchieveData data = AchievementController.Instance.GetAchieveDataFromType(type);
            switch (type)
            {
                case 5:
                case 6:
                case 7:
                    // Claimable while the claims are fewer than repeatNum and progress has reached
                    // needNum: repeatNum 1, needNum 3 and progress 3 give one claim, then none.
                    return data.m_nRepeatNum < model.repeatNum && data.m_nProgressNum >= model.needNum;
                case 1:
                case 2:
                case 3:
                case 4:
                case 8:
                    // Each claim uses up needNum of progress, so several claims can be open:
                    // needNum 10, progress 27 and one claim made leave 17, claimable once more,
                    // then 7, which is not.
                    return data.m_nProgressNum - data.m_nRepeatNum * model.needNum >= model.needNum;
                default:
                    // Types outside 1 to 8 are never claimable.
                    return false;
            }
        }

        /// <summary>
        /// Name of the game a type-7 achievement asks for; empty for the other types.
        /// </summary>
        private string GetGameName(int configType)
        {
            switch (AchievementController.Instance.getEnumTypeFromConfigType(configType))
            {
                case GameType.FillGame:
                    return MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Fill_Play");
                case GameType.LineGame:
                    return MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Draw_Line");
                case GameType.RollingGame:
                    return MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Rolling_Paint");
                case GameType.OneLineGame:
                    return MonoSingleton<LanguagesController>.Instance.GetTermTranslation("OneLine");
                default:
                    return string.Empty;
            }
        }

        private void OnClickGetButton(int type)
        {
            // The check runs again here so a row that changed since its last refresh cannot be
            // claimed.
            if (!CanGetReward(type))
            {
                return;
            }
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            // The claim is counted and saved before the reward page opens.
            AchievementController.Instance.GetAchieveDataFromType(type).m_nRepeatNum++;
            AchievementController.Instance.SaveAchieveDataToLocal();
            Singleton<EventLogger>.Instance.LogEventTotal(EventConst.MISSION_REWARD, "action", type.ToString());

            // The amount goes first so the reward page's ad double applies to it.
            BaseUIWindow rewardPage = MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Reward_Page);
            rewardPage.HandleShow("gold_" + AchievementController.Instance.GetAchieveDataModelFromType(type).rewardNum);
            rewardPage.HandleShow("AchievementPageOnReward");
        }

        private void OnClickGetAllButton()
        {
            int gold = 0;
            foreach (var item in items)
            {
                // Each type is claimed at most once per click, even if its progress allows more:
                // needNum 10 and progress 27 with no claims pays one rewardNum and leaves 17,
                // still claimable.
                if (CanGetReward(item.Key))
                {
                    AchievementController.Instance.GetAchieveDataFromType(item.Key).m_nRepeatNum++;
                    gold += AchievementController.Instance.GetAchieveDataModelFromType(item.Key).rewardNum;
                }
            }
            // With nothing to pay, the click ends here without sound, save or log.
            if (gold <= 0)
            {
                return;
            }
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            AchievementController.Instance.SaveAchieveDataToLocal();
            Singleton<EventLogger>.Instance.LogEventTotal(EventConst.MISSION_REWARD, "action", "all");

            BaseUIWindow rewardPage = MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Reward_Page);
            rewardPage.HandleShow("gold_" + gold);
            rewardPage.HandleShow("AchievementPageAllReward");
        }

        /// <summary>
        /// Updates the badges on the home page and the play page.
        /// </summary>
        private void RefreshNewIcon()
        {
            // The home page badge is updated directly; the other badge is updated only by message.
            UIManager.Instance.GetUIWindow<StartWindow>(UIWindowType.Home_Page).CheckAchievementNew();
            // The broadcast is sent only when some Action<bool> listener exists for this message,
            // so NeedShowNewIcon is read only then.
            if (Messenger<bool>.CheckListener(MessageDefines.ShowAchieveNewIcon))
            {
                Messenger<bool>.Broadcast(MessageDefines.ShowAchieveNewIcon, AchievementController.Instance.NeedShowNewIcon);
            }
        }

        private void OnClickCloseButton()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            CloseWithAnimation();
        }
    }
}
