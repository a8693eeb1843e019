/*
 * Three activity states; NoStart is 0, so an unset value reads as NoStart.
 */
using UnityEngine;

namespace fenvovia
{
    public enum ActivityState
    {
        NoStart,
        GoOn,
        End
    }
}
