using System;
using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
    /// <summary>
    /// Shows a head text followed by the time left until the next day, counting down every frame.
    /// </summary>
    public class NextLeftTimeController : MonoBehaviour
    {
        [SerializeField]
        private Text timeText;

        private string headText = string.Empty;

        /// <summary>
        /// Sets the text shown before the countdown and refreshes it at once.
        /// </summary>
        public void UpdateHeadText(string head)
        {
            headText = head;
            UpdateTime();
        }

        private void Update()
        {
            UpdateTime();
        }

        private void UpdateTime()
        {
            TimeSpan left = TimeHelper.GetTodayLeftTime();
            if (left < TimeSpan.Zero)
            {
                left = TimeSpan.Zero;
            }
            timeText.text = string.Format("{0} {1:00}:{2:00}:{3:00}", headText, (int)left.TotalHours, left.Minutes, left.Seconds);
        }
    }
}
