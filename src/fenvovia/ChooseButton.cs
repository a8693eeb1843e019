/*
 * Switches a button's background between a chosen and an unchosen sprite, and lets callers attach
 * or detach click listeners on the wrapped button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace fenvovia
{
    public class ChooseButton : MonoBehaviour
    {
        [SerializeField]
        private Button _button;

        [SerializeField]
        private Text _price;

        [SerializeField]
        private Image _bg;

        [SerializeField]
        private Sprite _disChooseSprite;

        [SerializeField]
        private Sprite _choosenSprite;

        public void Choose()
        {
            _bg.sprite = _choosenSprite;
        }

        /// <summary>
        /// Restores the unchosen sprite; because it is named Reset, Unity also calls it in the
        /// editor when the component is added or reset.
        /// </summary>
        public void Reset()
        {
            _bg.sprite = _disChooseSprite;
        }

        public void AddButtonListener(UnityAction action)
        {
            _button.onClick.AddListener(action);
        }

        public void RemoveButtonListener(UnityAction action)
        {
            _button.onClick.RemoveListener(action);
        }
    }
}
