/*
 * Four spin states with explicit values 0 to 3; Stopped is the default value.
 */
using UnityEngine;

namespace fenvovia
{
    public enum DiscspinningState
    {
        Stopped = 0,
        Rotating = 1,
        ToStop = 2,
        Stopping = 3
    }
}
