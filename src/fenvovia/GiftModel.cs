/*
 * Gift reset day number and gifts taken, stored as JSON.
 */
namespace fenvovia
{
    using UnityEngine;
    using UnityEngine.Events;

    public class GiftModel
    {
        [SerializeField]
        public int day;
        [SerializeField]
        public int count;
    }
}
