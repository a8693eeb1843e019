/*
 * A waiting window that closes itself when its animation ends or after an optional delay, and runs
 * a stored action once on close. OnShow resets the animation-end action to CloseSelf, so
 * SetNetOverTimeTip only takes effect when called after the window is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

namespace fenvovia
{
    public class LoadingWaitWindow : BaseUIWindow
    {
        [SerializeField] private OnAnimationEnd animationEnd;
        private UnityEngine.Events.UnityAction endAction;

        public override void OnShow()
        {
            base.OnShow();
            animationEnd.action = CloseSelf;
        }

        /// <summary>
        /// Replaces any stored action and cancels a pending delayed close; a stayTime of 0 or less
        /// leaves closing to the animation end.
        /// </summary>
        public void SetActionOnClose(UnityAction action, float stayTime = 0)
        {
            endAction = action;
            StopAllCoroutines();
            if (stayTime > 0f)
            {
                StartCoroutine(DelayCloseWindow(stayTime));
            }
        }

        /// <summary>
        /// At animation end the window closes and the lock page appears with the translated
        /// "Net_tip" message.
        /// </summary>
        public void SetNetOverTimeTip()
        {
            animationEnd.action = () =>
            {
                CloseSelf();
                LockPageWindow window = MonoSingleton<UIManager>.Instance.ShowWindow<LockPageWindow>(UIWindowType.Lock_Page);
                window.UpdateWindow(MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Net_tip"));
            };
        }

        public void ClearOnCloseAction()
        {
            endAction = null;
        }

        private IEnumerator DelayCloseWindow(float stayTime)
        {
            yield return new WaitForSeconds(stayTime);
            CloseSelf();
        }

        /// <summary>
        /// The stored action is cleared right after it runs, so it fires at most once, and an
        /// action set from inside it is discarded.
        /// </summary>
        public override void OnClose()
        {
            base.OnClose();
            StopAllCoroutines();
            if (endAction != null)
            {
                endAction();
                endAction = null;
            }
        }
    }
}
