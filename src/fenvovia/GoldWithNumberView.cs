using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
    /// <summary>
    /// A gold icon with an amount: the icon is picked by the GoldIconState.
    /// </summary>
    public class GoldWithNumberView : MonoBehaviour
    {
        [SerializeField]
        private Image _goldImage;
        [SerializeField]
        private Text _number;
        /// <summary>
        /// The icons for One, Two, Three and Much, in that order.
        /// </summary>
        [SerializeField]
        private Sprite[] _goldSprites;

        public void SetGoldShow(GoldIconState state, int number)
        {
            _goldImage.sprite = _goldSprites[(int)state];
            _number.text = number.ToString();
        }
    }
}
