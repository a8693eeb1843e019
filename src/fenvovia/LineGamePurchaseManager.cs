using System.Collections.Generic;
using fenvovia.Network;
using UnityEngine;
using UnityEngine.Purchasing;

namespace fenvovia
{
    /// <summary>
    /// The shop's purchases: a paid coin pack adds its coins, and the paid remove-ads product
    /// removes the ads for good.
    /// </summary>
    public class LineGamePurchaseManager : PurchaseManager
    {
        static LineGamePurchaseManager instance;
        public static LineGamePurchaseManager Instance
        {
            get
            {
                if (instance == null)
                {
                    // A manager already in the scene is reused; otherwise one is created and kept
                    // across scene loads.
                    instance = FindObjectOfType<LineGamePurchaseManager>();
                    if (instance == null)
                    {
                        GameObject obj = new GameObject(typeof(LineGamePurchaseManager).Name);
                        instance = obj.AddComponent<LineGamePurchaseManager>();
                        DontDestroyOnLoad(obj);
                    }
                }
                return instance;
            }
        }

        protected override void HandleIAPSuccess(Product product)
        {
            // The coin packs are items 0 to 4 and the remove-ads product is item 5.
            List<DiamondPurchaseItem> items = Singleton<RemoteDataManager>.Instance.mIapConfig.DiamondPurchaseItems;
            int index = items.FindIndex(item => item.product_id == product.definition.id);
            // Product ids missing from the configuration are ignored.
            if (index < 0)
            {
                return;
            }
            // Every index from 5 up is treated as the remove-ads product.
            if (index < 5)
            {
                MonoSingleton<GoldManager>.Instance.AddGold(items[index].reward_diamonds);
                return;
            }
            User_Data user = MonoSingleton<ServerGameData>.Instance.user;
            user.isRemoveAD = 1;
            MonoSingleton<ServerGameData>.Instance.user = user;
            // The server is told without waiting for an answer; the local flag is already set by
            // then.
            Client.SendUserRomveADData(user.UserID, null, null);
            MonoSingleton<AdBannerManager>.Instance.ForceHideBanner();
            // Broadcast last, once the flag is set and the banner hidden, so listeners see the new
            // state.
            Messenger.Broadcast(MessageDefines.OnPurchaseRemoveAD);
        }
    }
}
