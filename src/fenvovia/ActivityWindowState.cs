/*
 * Activity window states; GoOn is 0 and so the default value.
 */
using UnityEngine;

namespace fenvovia
{
    public enum ActivityWindowState
    {
        GoOn,
        Finished_Reward,
        Finished_NoReward,
    }
}
