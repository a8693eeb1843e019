/*
 * Collects log messages while enabled and keeps only the newest twenty, each coloured by severity:
 * plain logs white, warnings yellow, and errors, asserts and exceptions red. Each GUI pass then
 * draws them through logdata.Show.
 */
using System.Collections.Generic;
using UnityEngine;

namespace fenvovia
{
    /// <summary>
    /// Shows the latest log messages on the screen, errors in red.
    /// </summary>
    public class ShowDebugInPhone : MonoBehaviour
    {
        private const int MAX_COUNT = 20;
        private List<logdata> logs = new List<logdata>();

        private void OnEnable()
        {
            Application.logMessageReceived += HandleLog;
        }

        private void OnDisable()
        {
            Application.logMessageReceived -= HandleLog;
        }

        private void HandleLog(string condition, string stackTrace, LogType type)
        {
            Color color = type == LogType.Log ? Color.white : type == LogType.Warning ? Color.yellow : Color.red;
            logs.Add(logdata.Init(condition, stackTrace, color));
            // One oldest entry is removed per new message, so the list never exceeds MAX_COUNT;
            // for example, the 21st message drops the first.
            if (logs.Count > MAX_COUNT)
            {
                logs.RemoveAt(0);
            }
        }

        private void OnGUI()
        {
            foreach (logdata log in logs)
            {
                log.Show();
            }
        }
    }
}
