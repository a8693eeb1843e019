/*
 * Draws the activity leaderboard from RandomLevelActivityManager. RefreshPage runs on show and on
 * the rank-change and activity-end messages the page listens to while enabled; it sizes the scroll
 * list, fills the pinned self row and picks the view from GetWindowState. The scroll calls
 * OnScrollMove with each visible slice of rows to fill, and reports when the player's own row is
 * in view so the pinned copy can hide. Claiming pays the gold for the player's rank and redraws.
 */
using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
    /// <summary>
    /// The random-level activity's leaderboard (ActivityRank_Page): the ranks with the gold each
    /// wins, the player's own row, and the play view while the activity runs, or the claim button
    /// once it has ended with gold for the player.
    /// </summary>
    public class ActivityRankWindow : BaseUIWindow
    {
        [SerializeField]
        Button _closeBtn;
        [SerializeField]
        Button _claimBtn;
        [SerializeField]
        ActivityPlayView _playView;
        [SerializeField]
        DynamicScroll _dynamicScroll;
        [SerializeField]
        ActivityRankItem _selfRank;

        public override void Awake()
        {
            base.Awake();
            // Button listeners are added once here, for the life of the object.
            _closeBtn.onClick.AddListener(OnClickCloseButton);
            _claimBtn.onClick.AddListener(OnClickClaimButton);
        }

        void OnEnable()
        {
            // Added in OnEnable and removed in OnDisable, so a disabled page is not redrawn and a
            // re-enable does not double the listener.
            Messenger.AddListener(MessageDefines.OnActiveityRankChange, RefreshPage);
            Messenger.AddListener(MessageDefines.OnActivityEnd, RefreshPage);
        }

        void OnDisable()
        {
            Messenger.RemoveListener(MessageDefines.OnActiveityRankChange, RefreshPage);
            Messenger.RemoveListener(MessageDefines.OnActivityEnd, RefreshPage);
        }

        public override void OnCover()
        {
            base.OnCover();
            Messenger.RemoveListener(MessageDefines.OnClickSystemEscape, OnClickCloseButton);
        }

        public override void OnRecover()
        {
            base.OnRecover();
            Messenger.AddListener(MessageDefines.OnClickSystemEscape, OnClickCloseButton);
        }

        public override void OnShow()
        {
            base.OnShow();
            RefreshPage();
        }

        void RefreshPage()
        {
            RandomLevelActivityManager manager = MonoSingleton<RandomLevelActivityManager>.Instance;
            // The list shows at most 100 ranks, however many the manager holds.
            _dynamicScroll.Init(Mathf.Min(manager.GetRankNum(), 100), OnScrollMove);
            RankModel selfModel = manager.GetSelfRankModel();
            if (selfModel == null)
            {
                // A player without a rank model gets a placeholder row with no gold.
                _selfRank.SetItemInfo("--", 0, 0, null, false, true);
                _selfRank.HideGoldIcon();
            }
            else
            {
                SetRankItem(_selfRank, selfModel, manager.GetSelfRank(), true);
            }

            ActivityWindowState state = GetWindowState();
            _playView.gameObject.SetActive(state == ActivityWindowState.GoOn);
            // In Finished_NoReward both the play view and the claim button are hidden.
            _claimBtn.gameObject.SetActive(state == ActivityWindowState.Finished_Reward);
            // An ended activity with no gold for the player is closed as seen.
            if (state == ActivityWindowState.Finished_NoReward && manager.NeedShowReward())
            {
                manager.GiveActivityReward(0);
            }
        }

        ActivityWindowState GetWindowState()
        {
            RandomLevelActivityManager manager = MonoSingleton<RandomLevelActivityManager>.Instance;
            // The activity counts as running up to and including its end second.
            if (TimeHelper.GetLocalUTCSeconds() <= manager.GetActivityEndTime())
            {
                return ActivityWindowState.GoOn;
            }
            // Once it has ended, the claim state needs a reward still to be shown and gold above 0
            // for the player's rank.
            if (manager.NeedShowReward() && manager.GetRewardGoldNum(manager.GetSelfRank()) > 0)
            {
                return ActivityWindowState.Finished_Reward;
            }
            return ActivityWindowState.Finished_NoReward;
        }

        /// <summary>
        /// Fills the rows from rank startIndex + 1 on.
        /// </summary>
        void OnScrollMove(int startIndex, GameObject[] contents)
        {
            RandomLevelActivityManager manager = MonoSingleton<RandomLevelActivityManager>.Instance;
            // The pinned self row is shown on each fill; OnSelfRankVisable hides it again when the
            // player's own row is among the rows shown.
            _selfRank.gameObject.SetActive(true);
            for (int i = 0; i < contents.Length; i++)
            {
                ActivityRankItem item = contents[i].GetComponent<ActivityRankItem>();
                // startIndex is zero-based and ranks start at 1: startIndex 0 and i 2 give rank 3.
                int rank = startIndex + i + 1;
                RankModel model = manager.GetRankModel(rank);
                if (model == null)
                {
                    item.SetItemInfo("--", 0, 0);
                    item.HideGoldIcon();
                }
                else if (rank == manager.GetSelfRank())
                {
                    SetRankItem(item, model, rank, true);
                    // The scroll watches this row and reports its visibility to OnSelfRankVisable.
                    _dynamicScroll.SetListenObj(contents[i], OnSelfRankVisable);
                }
                else
                {
                    SetRankItem(item, model, rank, false);
                }
            }
        }

        /// <summary>
        /// Ranks 1 to 3 show their own gold icon, the ranks after them share one.
        /// </summary>
        void SetRankItem(ActivityRankItem item, RankModel model, int rank, bool isSelf)
        {
            item.SetItemInfo(model, rank, isSelf);
            int gold = MonoSingleton<RandomLevelActivityManager>.Instance.GetRewardGoldNum(rank);
            if (gold > 0)
            {
                // The cast takes ranks 1, 2 and 3 to the first three GoldIconState values; rank 4
                // and below use Much.
                item.SetGoldIcon(rank <= 3 ? (GoldIconState)(rank - 1) : GoldIconState.Much, gold);
            }
            else
            {
                item.HideGoldIcon();
            }
        }

        void OnSelfRankVisable(bool isVisable)
        {
            _selfRank.gameObject.SetActive(!isVisable);
        }

        void OnClickClaimButton()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            RandomLevelActivityManager manager = MonoSingleton<RandomLevelActivityManager>.Instance;
            manager.GiveActivityReward(manager.GetRewardGoldNum(manager.GetSelfRank()));
            // The page redraws from the manager's state after the reward.
            RefreshPage();
        }

        void OnClickCloseButton()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            CloseWithAnimation();
        }
    }
}
