/*
 * Level index states; ToFinished is 0 and so the default value.
 */
using UnityEngine;

namespace fenvovia
{
    public enum LeveIndexState
    {
        ToFinished,
        Finished,
        Locked
    }
}
