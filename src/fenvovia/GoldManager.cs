/*
 * Changes the player's gold in ServerGameData's user record and writes the record back. Each
 * change is sent to the server through Client as a signed amount. RefreshGold is then broadcast
 * with the new total and a flag that is true for additions and false otherwise; AddGoldNoAnimation
 * skips that broadcast.
 */
namespace fenvovia
{
    using fenvovia.Network;
    using UnityEngine;

    public class GoldManager : MonoSingleton<GoldManager>
    {
        private User_Data user;

        /// <summary>
        /// Zeroes gold locally only; no server call is made.
        /// </summary>
        public void ClearGold()
        {
            this.user = MonoSingleton<ServerGameData>.Instance.user;
            this.user.Gold = 0;
            MonoSingleton<ServerGameData>.Instance.user = this.user;
            Messenger<int, bool>.Broadcast(MessageDefines.RefreshGold, 0, false);
        }

        /// <summary>
        /// Non-positive amounts are rejected with no change.
        /// </summary>
        public bool AddGold(int i)
        {
            if (i <= 0)
            {
                return false;
            }
            this.user = MonoSingleton<ServerGameData>.Instance.user;
            this.user.Gold += i;
            MonoSingleton<ServerGameData>.Instance.user = this.user;
            Client.SendUserGoldData(this.user.UserID, i, null, null);
            Messenger<int, bool>.Broadcast(MessageDefines.RefreshGold, this.user.Gold, true);
            return true;
        }

        public bool AddGoldNoAnimation(int i)
        {
            if (i <= 0)
            {
                return false;
            }
            this.user = MonoSingleton<ServerGameData>.Instance.user;
            this.user.Gold += i;
            MonoSingleton<ServerGameData>.Instance.user = this.user;
            Client.SendUserGoldData(this.user.UserID, i, null, null);
            return true;
        }

        public int GetGold()
        {
            return MonoSingleton<ServerGameData>.Instance.user.Gold;
        }

        public void RefreshGoldAnimation()
        {
            Messenger<int, bool>.Broadcast(MessageDefines.RefreshGold, this.user.Gold, true);
        }

        /// <summary>
        /// Fails without change when the balance is short or i is not positive. For example, gold
        /// 30 with i 50 returns false, while gold 80 with i 50 leaves 30 and sends -50.
        /// </summary>
        public bool TakeOffGold(int i)
        {
            this.user = MonoSingleton<ServerGameData>.Instance.user;
            if (this.user.Gold < i)
            {
                return false;
            }
            if (i <= 0)
            {
                return false;
            }
            this.user.Gold -= i;
            MonoSingleton<ServerGameData>.Instance.user = this.user;
            Client.SendUserGoldData(this.user.UserID, -i, null, null);
            Messenger<int, bool>.Broadcast(MessageDefines.RefreshGold, this.user.Gold, false);
            return true;
        }
    }
}
