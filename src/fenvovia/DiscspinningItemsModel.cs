/*
 * Data shapes for wheel items: a dictionary from item name to a model holding a name, display text
 * and sprite string.
 */
using System.Collections.Generic;
using UnityEngine;

namespace fenvovia
{
    /// <summary>
    /// 转盘加载的数据模型
    /// </summary>
    [SerializeField]
    public class DiscspinningItemsModel
    {
        [SerializeField]
        public Dictionary<string, DiscspinningItemMdel> itemDict = new Dictionary<string, DiscspinningItemMdel>();

        /// <summary>
        /// Checks ContainsKey before indexing, so an unknown name returns null instead of throwing.
        /// </summary>
        public DiscspinningItemMdel GetItemModel(string itemName)
        {
            if (itemDict.ContainsKey(itemName))
            {
                return itemDict[itemName];
            }
            return null;
        }
    }

    /// <summary>
    /// 加载转盘的加载的模型
    /// </summary>
    [SerializeField]
    public class DiscspinningItemMdel
    {
        [SerializeField]
        public string name;
        [SerializeField]
        public string text;
        [SerializeField]
        public string sprite;
    }

}
