/*
 * Item count, serialized to JSON by ItemManager.
 */
namespace fenvovia
{
    using UnityEngine;

    public class ItemModel
    {
        [SerializeField]
        public int item;
    }
}
