/*
 * Audio identifiers numbered from 1, so 0 and default(AudioType) match no member.
 */
using UnityEngine;

namespace fenvovia
{
    public enum AudioType
    {
        Success = 1,
        /// <summary>
        /// Each member after Success adds one: FinishLine is 2, Line1 is 14, OpenBox is 24.
        /// </summary>
        FinishLine ,
        ClikcButton ,
        Tip,
        LineTip,
        Background,
        Reward,
        ClickRewardButton,
        GetGold,
        DiscspinningReward ,
        DiscspinningTurnning,
        DiscspinningStopping,
        CanelLine,
        Line1,
        Line2,
        Line3,
        Line4,
        Line5,
        Line6,
        Line7,
        Line8,
        Fill,
        CaidaiSuccess,
        OpenBox
    }
}
