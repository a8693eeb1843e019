/*
 * Loads the reward item config from a Resources JSON asset once in Awake and serves item models by
 * key. RewardItems holds the dictionary that LitJson fills from the asset's "itemDict" field, and
 * both lookups return null for an unknown key instead of throwing.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

namespace fenvovia
{
    [SerializeField]
    public class RewardItems
    {
        [SerializeField]
        public Dictionary<string, RewardItemMdel> itemDict = new Dictionary<string, RewardItemMdel>();

        public RewardItemMdel GetItemModel(string itemName)
        {
            if (itemDict.ContainsKey(itemName))
            {
                return itemDict[itemName];
            }
            return null;
        }
    }

    [SerializeField]
    public class RewardItemMdel
    {
        [SerializeField]
        public string name;
        [SerializeField]
        public string text;

        [SerializeField]
        public string sprite;

        [SerializeField]
        public RewardItemType type;
    }

    public class RewardItemsInfo : MonoSingleton<RewardItemsInfo>
    {
        public const string ITEMS_CONFIGMODEL = "Json/RewardItemsConfig";
        RewardItems itemsModel;

        private void Awake()
        {
            TextAsset json = Resources.Load<TextAsset>(ITEMS_CONFIGMODEL);
            itemsModel = JsonMapper.ToObject<RewardItems>(json.text);
            // A null mapping result is replaced by an empty config so later lookups find nothing
            // rather than fail.
            if (itemsModel == null)
            {
                itemsModel = new RewardItems();
            }
        }

        /// <summary>
        /// Keys are matched exactly as written in the JSON, case-sensitively.
        /// </summary>
        public RewardItemMdel GetItemModel(string id)
        {
            if (itemsModel.itemDict.ContainsKey(id))
            {
                return itemsModel.itemDict[id];
            }
            return null;
        }
    }
}
