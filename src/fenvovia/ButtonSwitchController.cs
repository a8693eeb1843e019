using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace fenvovia
{
    /// <summary>
    /// An on/off switch button. The click is handed to the listeners, which decide the new state
    /// and show it with Switch.
    /// </summary>
    public class ButtonSwitchController : MonoBehaviour
    {
        [SerializeField]
        private Button _button;

        [SerializeField]
        private GameObject _onState;

        [SerializeField]
        private GameObject _offState;

        public void AddOnClickListener(UnityAction call)
        {
            _button.onClick.AddListener(call);
        }

        public void RemoveAllOnClickListeners()
        {
            _button.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Shows the on state when isOn is true and the off state otherwise.
        /// </summary>
        public void Switch(bool isOn)
        {
            _onState.SetActive(isOn);
            _offState.SetActive(!isOn);
        }
    }
}
