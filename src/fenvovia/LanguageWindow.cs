/*
 * Lets the player pick a language from a row of buttons. button_list and select_list are parallel
 * by index, and each button's GameObject name is the language key passed to LanguagesController.
 * Escape closes the window only while it is uncovered: OnRecover registers the handler and OnCover
 * removes it. Closing reopens the settings page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
    public class LanguageWindow: BaseUIWindow
    {
        public Button close_button;
        public List<Button> button_list = new List<Button>(); 
        public List<GameObject> select_list = new List<GameObject>();

        void OnEnable()
        {
            foreach (Button button in button_list) {
                // The foreach variable is scoped to each iteration, so each lambda captures its
                // own button.
                button.onClick.AddListener(()=> { switch_language(button); });
            }
            close_button.onClick.AddListener(Close);
        }

        void OnDisable()
        {
            foreach (Button button in button_list) {
                button.onClick.RemoveAllListeners();
            }
            close_button.onClick.RemoveListener(Close);
        }

        public override void OnCover()
        {
            base.OnCover();
            Messenger.RemoveListener(MessageDefines.OnClickSystemEscape, Close);
        }

        public override void OnRecover()
        {
            base.OnRecover();
            Messenger.AddListener(MessageDefines.OnClickSystemEscape, Close);
        }

        void Close()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);

            MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Setting_Page);
            CloseSelf();
        }

        void switch_language(Button button)
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);

            MonoSingleton<LanguagesController>.Instance.ChangeLanguage(button.name);
            foreach (var select in select_list) {
                select.SetActive(false);
            }
            // A button missing from button_list gives index -1 here and throws.
            select_list[button_list.IndexOf(button)].SetActive(true);
        }

        public override void OnShow()
        {
            base.OnShow();
            // Uses the controller's language enum value as the index, so the enum order must match
            // select_list.
            select_list[(int)MonoSingleton<LanguagesController>.Instance.type].SetActive(true);
        }
    }
}
