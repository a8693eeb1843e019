/*
 * Holds shared quaternions for rotations of 0, 90, 180 and 270 degrees about the Z axis, built
 * once as static fields.
 */
using UnityEngine;

/// <summary>
/// 旋转角度
/// </summary>
public static class BlockImageRotation
{
    public static Quaternion rotation0 = Quaternion.Euler(0, 0, 0);
    public static Quaternion rotation90 = Quaternion.Euler(0, 0, 90);
    public static Quaternion rotation180 = Quaternion.Euler(0, 0, 180);
    public static Quaternion rotation270 = Quaternion.Euler(0, 0, 270);
}
