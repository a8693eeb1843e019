/*
 * Stored wheel usage: the day when the count next resets, and the spins used.
 */
using UnityEngine;

namespace fenvovia
{
    public class DiscspinningModel
    {
        [SerializeField]
        public int day;

        [SerializeField]
        public int count;
    }
}
