/*
 * Serializable holder for a single gold amount.
 */
namespace fenvovia
{
    using System;
    using UnityEngine;
    using UnityEngine.Purchasing;

    [Serializable]
    public class GoldModel
    {
        [SerializeField]
        public int gold;
    }
}
