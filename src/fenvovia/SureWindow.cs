using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace fenvovia
{
    /// <summary>
    /// Confirm window of Sure_Page. It shows the text it is given and runs the given action only
    /// when OK is clicked; closing it any other way runs nothing.
    /// </summary>
    public class SureWindow : BaseUIWindow
    {
        [SerializeField]
        private Text tipText;
        [SerializeField]
        private Button sureButton;
        [SerializeField]
        private Button closeButton;

        private UnityAction onSure;

        private void OnEnable()
        {
            sureButton.onClick.AddListener(OnClickSureButton);
            closeButton.onClick.AddListener(OnClickCloseButton);
        }

        private void OnDisable()
        {
            sureButton.onClick.RemoveAllListeners();
            closeButton.onClick.RemoveAllListeners();
        }

        public override void HandleShow(string text, UnityAction callback)
        {
            tipText.text = text;
            onSure = callback;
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

        /// <summary>
        /// The window closes first, then the action runs.
        /// </summary>
        private void OnClickSureButton()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            CloseSelf();
            if (onSure != null)
            {
                onSure();
            }
        }

        private void OnClickCloseButton()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            CloseSelf();
        }
    }
}
