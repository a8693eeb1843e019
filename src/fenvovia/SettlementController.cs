/*
 * Keeps two counters, settlements and activities, in PlayerPrefs. Awake loads them (0 when a key
 * is missing), each add writes and saves at once, and GetAllCount returns their sum.
 */
using UnityEngine;

namespace fenvovia
{
    public class SettlementController : MonoSingleton<SettlementController>
    {
        int settlementCount;

        public const string SETTLEMENT = "settlementCount";

        int acitvityCount;

        public const string ACTIVITY = "activityCount";

        private void Awake()
        {
            settlementCount = PlayerPrefs.GetInt(SETTLEMENT);
            acitvityCount = PlayerPrefs.GetInt(ACTIVITY);
        }

        /// <summary>
        /// The amount defaults to 1 and is not checked, so a negative value lowers the count.
        /// </summary>
        public void AddCount(int i = 1)
        {
            settlementCount += i;
            PlayerPrefs.SetInt(SETTLEMENT, settlementCount);
            PlayerPrefs.Save();

            // Once the rank feature is unlocked, the new total is sent as "level"; the 12th
            // settlement, for example, sends "12".
            if (MonoSingleton<GameController>.Instance.bIsFunctionOpen(ENUM_FUNCTION_UNLOCK.EM_RANK))
            {
                Singleton<Networker>.Instance.PushSend("level", settlementCount.ToString());
                Singleton<Networker>.Instance.Send();
            }
        }

        public int GetCount()
        {
            return settlementCount;
        }
        public void AddActivityCount(int i = 1)
        {
            acitvityCount += i;
            PlayerPrefs.SetInt(ACTIVITY, acitvityCount);
            PlayerPrefs.Save();
        }

        public int GetActivityCount()
        {
            return acitvityCount;
        }

        public int GetAllCount()
        {
            return acitvityCount + settlementCount;
        }
    }
}
