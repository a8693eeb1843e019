using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
    /// <summary>
    /// Activity rank item.
    /// </summary>
    public class ActivityRankItem : RankItem
    {
        [SerializeField]
        private GoldWithNumberView _goldView;

        /// <summary>
        /// Sets the gold icon.
        /// </summary>
        /// <param name="number">Number.</param>
        public void SetGoldIcon(GoldIconState iconState, int number)
        {
            _goldView.gameObject.SetActive(true);
            _goldView.SetGoldShow(iconState, number);
        }

        /// <summary>
        /// Hides the gold icon.
        /// </summary>
        public void HideGoldIcon()
        {
            _goldView.gameObject.SetActive(false);
        }

        /// <summary>
        /// On the activity leaderboard, the score that ranks a player is the level reached.
        /// </summary>
        public override int GetSelfScore(RankModel model)
        {
            return model.level;
        }
    }
}
