/*
 * Three activity button states; Show is 0 and so the default value.
 */
using UnityEngine;

namespace fenvovia
{
    public enum ActivityButtonState
    {
        Show,
        Start,
        End
    }
}
