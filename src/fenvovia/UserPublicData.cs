/*
 * Plain data holder with four public integer fields named for today.
 */
using UnityEngine;

namespace fenvovia
{
    public class UserPublicData {
        public int todayFisrtLogin;
        public int todayVipDailyReward;
        public int todayCanSign;
        public int todayShareGetCoins;
    }
}
