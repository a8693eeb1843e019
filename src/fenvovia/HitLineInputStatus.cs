/*
 * Four input directions and two line paint types, each enum counting from 0.
 */
using UnityEngine;

namespace fenvovia
{
    public enum HitLineInputStatus
    {
        UP, DOWN, LEFT, RIGHT
    }
    public enum HitLinePaintType
    {
        oneCornerLine,
        twoCornerLine
    }
}
