/*
 * Request error kinds; Unknown is 0, so default(ErrorState) reads as Unknown.
 */
using UnityEngine;

namespace fenvovia.Network
{
    public enum ErrorState
    {
        Unknown,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut
    }
}
