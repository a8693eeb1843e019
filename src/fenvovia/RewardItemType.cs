/*
 * Reward item kinds; None is explicitly 0, tipItem is 1, and gold is 2.
 */
using UnityEngine;

namespace fenvovia
{
    public enum RewardItemType
    {
        None = 0,
        tipItem,
        gold
    }
}
