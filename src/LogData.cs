/*
 * Holds one log message with its stack trace and a 30-point GUIStyle in the given colour. Show
 * draws both as GUILayout labels, so it must be called during OnGUI.
 */
using UnityEngine;

public class logdata
{
    public GUIStyle guiStyle;
    public static logdata Init(string output, string stack, Color color)
    {
        logdata log = new logdata();
        log.output = output;
        log.stack = stack;

        log.guiStyle = new GUIStyle();
        log.guiStyle.fontSize = 30;
        log.guiStyle.normal.textColor = color;

        return log;
    }
    public string output = string.Empty;
    public string stack = string.Empty;
    public void Show()
    {
        GUILayout.Label(output, guiStyle);
        GUILayout.Label(stack, guiStyle);
    }
}
