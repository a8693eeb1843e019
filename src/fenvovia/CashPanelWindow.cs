using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
    /// <summary>
    /// The coin bar: shows the player's gold, counting up or down to a new amount when asked to
    /// animate.
    /// </summary>
    public class CashPanelWindow : BaseUIWindow
    {
        private const float COUNT_TIME = 0.5f;

        [SerializeField]
        private Text goldText = null;

        private int shownGold;
        private Tween counting;

        private void OnEnable()
        {
            Messenger<int, bool>.AddListener(MessageDefines.RefreshGold, RefreshGold);
        }

        private void OnDisable()
        {
            Messenger<int, bool>.RemoveListener(MessageDefines.RefreshGold, RefreshGold);
        }

        public override void OnShow()
        {
            base.OnShow();
            RefreshGold(MonoSingleton<GoldManager>.Instance.GetGold(), false);
        }

        private void RefreshGold(int gold, bool animate)
        {
            if (counting != null)
            {
                // The running count is stopped so two counts never write the text at once; a new
                // count starts from whatever it had reached.
                counting.Kill();
                counting = null;
            }
            if (!animate)
            {
                SetGold(gold);
                return;
            }
            // The count starts from the amount on screen: shown 100 with a new total of 150 counts
            // up over 0.5 s. OnComplete sets the exact total at the end.
            float value = shownGold;
            counting = DOTween.To(() => value, x => { value = x; SetGold(Mathf.RoundToInt(x)); }, gold, COUNT_TIME).OnComplete(() => SetGold(gold));
        }

        private void SetGold(int gold)
        {
            // Kept because the next count starts from the shown amount.
            shownGold = gold;
            goldText.text = gold.ToString();
        }
    }
}
