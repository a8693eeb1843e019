using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
    /// <summary>
    /// A label on a background that widens or narrows with the text.
    /// </summary>
    public class AutoTextBackground : MonoBehaviour
    {
        [SerializeField]
        private Text text;
        [SerializeField]
        private RectTransform background;
        /// <summary>
        /// Width kept free on both sides of the text together.
        /// </summary>
        [SerializeField]
        private float padding = 40f;

        public void UpdateText(string content)
        {
            text.text = content;
            background.sizeDelta = new Vector2(text.preferredWidth + padding, background.sizeDelta.y);
        }
    }
}
