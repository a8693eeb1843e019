/*
 * Newbie flow states; DelayPlay is 0, and TIP_1 to TIP_5 are 3 to 7.
 */
using UnityEngine;

namespace fenvovia
{
    public enum NewBieState
    {
        DelayPlay,
        Play,
        Close,
        TIP_1,
        TIP_2,
        TIP_3,
        TIP_4,
        TIP_5
    }
}
