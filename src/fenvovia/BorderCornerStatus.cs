/*
 * Border corner kinds; down is fixed at 0 and every later member counts up by one.
 */
using UnityEngine;

namespace fenvovia
{
    public enum BorderCornerStatus
    {
        down = 0,
        /// <summary>
        /// right_up_outbend is 1, so left_up_straight is 6 and up_right_insidebend is 16.
        /// </summary>
        right_up_outbend,
        left_up_outbend,
        right_down_outbend,
        left_down_outbend,
        right_up_straight,
        left_up_straight,
        right_down_straight,
        left_down_straight,
        up_right_straight,
        up_left_straight,
        down_right_straight,
        down_left_straight,
        left_up_insidebend,
        up_left_insidebend,
        right_up_insidebend,
        up_right_insidebend
    }
}
