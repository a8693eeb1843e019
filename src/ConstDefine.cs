/*
 * Defines shared static colors, a white normal fill and a fill at 40% alpha, plus an integer
 * MAX_UIDEPTH set to 29999.
 */
using UnityEngine;

/// <summary>
/// 填充颜色
/// </summary>
public static class FillColor
{
    public static Color Normal = Color.white;
    public static Color Tip = new Color(1, 1, 1, 0.4f);
}

public static class ConstDefine
{
    public static int MAX_UIDEPTH = 29999;
}
