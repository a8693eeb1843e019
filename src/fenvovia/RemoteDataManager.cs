using System.Collections.Generic;
using LitJson;

namespace fenvovia
{
    /// <summary>
    /// The store products: the coin packs and the remove-ads product of the shop, and the VIP plans
    /// by plan key.
    /// </summary>
    public class IapConfig
    {
        /// <summary>
        /// The coin packs (0 to 4), then the remove-ads product (5).
        /// </summary>
        public List<DiamondPurchaseItem> DiamondPurchaseItems = new List<DiamondPurchaseItem>();

        public Dictionary<string, DiamondPurchaseItem> purchaseItems = new Dictionary<string, DiamondPurchaseItem>();
    }

    public class RemoteDataManager : Singleton<RemoteDataManager>
    {
        public IapConfig mIapConfig = new IapConfig();

        /// <summary>
        /// Reads the remove-ads product and the product list; the remove-ads product follows the
        /// coin packs.
        /// </summary>
        public void FromJson(string removeJson, string purchaseItemsJson)
        {
            mIapConfig = JsonMapper.ToObject<IapConfig>(purchaseItemsJson);
            mIapConfig.DiamondPurchaseItems.Add(JsonMapper.ToObject<DiamondPurchaseItem>(removeJson));
        }
    }
}
