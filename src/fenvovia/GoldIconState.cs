/*
 * Gold icon states counted from 0: One is 0 and Much is 3.
 */
using UnityEngine;

namespace fenvovia
{
    public enum GoldIconState
    {
        One,
        Two,
        Three,
        Much
    }
}
