/*
 * Wraps the purchase flow of PurchaseManager with one pending success callback. RequestPurchase
 * stores the caller's action and starts the purchase, and HandleIAPSuccess hands the bought
 * product id to that action once. Instance finds or creates the single Purchaser object and keeps
 * it across scene loads.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Events;
using UnityEngine.UI;

namespace fenvovia
{
    public class Purchaser : PurchaseManager
    {
        protected static Purchaser instance = null;
        UnityAction<string> successCallBack;
        public static Purchaser Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<Purchaser>();

                    // With more than one Purchaser in the scene, the first one found is returned
                    // as is, and nothing is created.
                    if (FindObjectsOfType<Purchaser>().Length > 1)
                    {
                        return instance;
                    }
                    
                    if (instance == null)
                    {
                        string className = typeof(Purchaser).Name;
                        GameObject obj = GameObject.Find(className);
                        if (obj == null) obj = new GameObject(className);
                        instance = obj.AddComponent<Purchaser>();
                        DontDestroyOnLoad(obj);
                    }
                }

                return instance;
            }
        }

        public void RequestPurchase(string productId, UnityAction<string> action)
        {
            // Only one callback is held, so a second request made before success replaces the
            // first.
            successCallBack = action;
            OnPurchaseClicked(productId);
        }

        protected override void HandleIAPSuccess(Product product)
        {
            if (successCallBack != null)
            {
                successCallBack(product.definition.id);

                successCallBack = null;
            }
        }
    }
}
