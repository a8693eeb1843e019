/*
 * Wheel weights mapping each item key to an integer weight, read from JSON by LitJson.
 */
using System.Collections.Generic;
using UnityEngine;

namespace fenvovia
{
    /// <summary>
    /// 加载抽奖概率表的数据模型
    /// </summary>
    public class DiscspinningProbabilityModel
    {
        [SerializeField]
        public Dictionary<string, int> config = new Dictionary<string, int>();
    }
}
