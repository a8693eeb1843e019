/*
 * Shows or hides the button and sets the controller's header to the translated "Next Time" term.
 */
namespace fenvovia {
    using UnityEngine;

    public class TimeButton : MonoBehaviour {

        public NextLeftTimeController controller;

        /// <summary>
        /// 改变按钮状态，
        /// </summary>
        /// <param name="isOpen"></param>
        public void ChangeButtonState(bool isOpen) {

            // Calls SetActive only when the state changes. The header text is updated even when
            // the button is being hidden.
            if (this.gameObject.activeSelf!=isOpen)
            {
                this.gameObject.SetActive(isOpen);
            }

            //设置时间按钮的显示文字
            controller.UpdateHeadText(MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Next Time"));
        }

      
  
    }
}
