/*
 * Start-up events; VipInvalid is 0 and so the default value.
 */
using UnityEngine;

namespace fenvovia
{
    public enum BeginEvent
    {
        VipInvalid,
        ShowVip,
        VipDailyAward,
        SignIn,
        LastPlay
    }
}
