using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
    /// <summary>
    /// The activity's rules (Tip_Page): the text is in the page; it closes with its button or the
    /// back key.
    /// </summary>
    public class TipWindow : BaseUIWindow
    {
        [SerializeField]
        Button _closeBtn;

        public override void Awake()
        {
            base.Awake();
            _closeBtn.onClick.AddListener(OnClickCloseButton);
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

        void OnClickCloseButton()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            CloseWithAnimation();
        }
    }
}
