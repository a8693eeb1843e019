/*
 * Shows a tip message whose graphics fade out over two seconds; the window closes itself 2.2
 * seconds after the last update.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace fenvovia
{
    public class LockPageWindow : BaseUIWindow
    {
        [SerializeField] private Image _image;
        [SerializeField] private Text tipText;
        /// <summary>
        /// All Graphic components under the window, gathered once and reused for every fade.
        /// </summary>
        Graphic[] graphics;
        public override void OnShow()
        {
            base.OnShow();
            if (graphics == null)
            {
                graphics = GetComponentsInChildren<Graphic>();
            }
        }

        public void UpdateWindow(string textContent)
        {
            tipText.text = textContent;
            // The background height follows the text: preferred height plus 80, so a 40-unit text
            // gives a 120-unit image, while the width is kept.
            _image.rectTransform.sizeDelta = new Vector2(_image.rectTransform.sizeDelta.x, tipText.preferredHeight + 80);

            if (graphics == null)
            {
                graphics = GetComponentsInChildren<Graphic>();
            }
            // Alpha snaps back to 1 before a new two-second fade, so a message arriving mid-fade
            // shows fully. The close coroutine is started by name so that StopCoroutine by the
            // same name can restart its 2.2 second timer.
            foreach (Graphic g in graphics)
            {
                g.CrossFadeAlpha(1, 0, true);
            }
            StopCoroutine("closeWin");
            StartCoroutine("closeWin");
            foreach (Graphic g in graphics)
            {
                g.CrossFadeAlpha(0, 2f, true);
            }
        }

        IEnumerator closeWin()
        {
            yield return new WaitForSeconds(2.2f);
            CloseSelf();
        }
    }
}
