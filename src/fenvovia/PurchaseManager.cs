using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

namespace fenvovia
{
    /// <summary>
    /// Store purchases. The first manager to start sets the store up with the products of the
    /// remote IAP config and broadcasts OnPurchaseInitSuccess when it is ready; every manager then
    /// buys through that store, and a success goes to the manager that started the purchase.
    /// </summary>
    public class PurchaseManager : MonoBehaviour, IStoreListener
    {
        static PurchaseManager storeListener;
        static IStoreController storeController;
        static PurchaseManager buyer;

        /// <summary>
        /// False until the store is ready.
        /// </summary>
        public bool CanPurchase
        {
            get { return storeListener != null && storeController != null; }
        }

        /// <summary>
        /// The store is set up once the products of the IAP config have been read.
        /// </summary>
        void Update()
        {
            IapConfig config = Singleton<RemoteDataManager>.Instance.mIapConfig;
            if (storeListener != null || config.DiamondPurchaseItems.Count == 0)
            {
                return;
            }
            storeListener = this;
            storeController = null;
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (DiamondPurchaseItem item in config.DiamondPurchaseItems.Concat(config.purchaseItems.Values))
            {
                builder.AddProduct(item.product_id, (ProductType)Enum.Parse(typeof(ProductType), item.product_type));
            }
            UnityPurchasing.Initialize(this, builder);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            storeController = controller;
            Messenger.Broadcast(MessageDefines.OnPurchaseInitSuccess);
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("Purchasing init failed: " + error);
        }

        public void OnPurchaseClicked(string productId)
        {
            buyer = this;
            storeController.InitiatePurchase(productId);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            PurchaseManager handler = buyer != null ? buyer : this;
            buyer = null;
            handler.HandleIAPSuccess(e.purchasedProduct);
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            buyer = null;
            Debug.Log("Purchase failed: " + reason);
            MonoSingleton<UIManager>.Instance.ShowWindow<LockPageWindow>(UIWindowType.Lock_Page).UpdateWindow(MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Net_tip"));
        }

        /// <summary>
        /// Called once a purchase is paid; subclasses give what was bought.
        /// </summary>
        protected virtual void HandleIAPSuccess(Product product)
        {
        }

        /// <summary>
        /// True while a subscription product of the store has a receipt.
        /// </summary>
        public bool IsSubscriptionActive()
        {
            if (!CanPurchase)
            {
                return false;
            }
            foreach (Product product in storeController.products.all)
            {
                if (product.definition.type == ProductType.Subscription && product.hasReceipt)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
