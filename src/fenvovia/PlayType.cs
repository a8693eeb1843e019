/*
 * Play modes; None is 0 and so the default value.
 */
using UnityEngine;

namespace fenvovia
{
    public enum PlayType
    {
        None,
        Normal,
        Activity
    }
}
