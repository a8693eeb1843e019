/*
 * Unlockable features; EM_SIGN is 0 and so the default value.
 */
using UnityEngine;

namespace fenvovia
{
    public enum ENUM_FUNCTION_UNLOCK
    {
        EM_SIGN,
        EM_ACHIEVEMENT,
        EM_RANK,
        EM_RANDOM_ACTIVITY,
    }
}
