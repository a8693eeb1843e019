/*
 * Caches the Text and RectTransform on this object when it wakes; RequireComponent makes Unity add
 * a Text if none exists.
 */
using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
    [RequireComponent(typeof(Text))]
    public class AutoAdjustFront : MonoBehaviour
    {
        private Text text;
        private RectTransform rectTransform;

        private void Awake()
        {
            this.text = this.GetComponent<Text>();
            this.rectTransform = this.GetComponent<RectTransform>();
        }

        private void OnEnable()
        {

        }
    }
}
