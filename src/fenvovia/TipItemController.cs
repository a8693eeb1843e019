/*
 * Drives the hint button: with items it shows the count and broadcasts OnUseTipItem on click, and
 * with none it shows the 60-gold price and tries to buy one. The RefreshItem listener lives from
 * Awake to OnDestroy, so counts arrive even while disabled. The click listener is added in
 * OnEnable and cleared in OnDisable so it does not stack.
 */
using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
    public class TipItemController : MonoBehaviour
    {
        [SerializeField]
        Button tipButton;

        [SerializeField]
        Text numText;

        [SerializeField]
        Text buyGloadText;

        bool canUse;

        int itemPrice = 60;

        void Awake()
        {
            Messenger<int>.AddListener(MessageDefines.RefreshItem, RefreshItem);    
        }

        private void OnDestroy()
        {
            Messenger<int>.RemoveListener(MessageDefines.RefreshItem, RefreshItem);
        }

        private void OnEnable()
        {
            tipButton.onClick.AddListener(OnClickTipButton);
            int num = MonoSingleton<ItemManager>.Instance.GetItemCount();
            RefreshItem(num);
        }

        private void OnDisable()
        {
            // RemoveAllListeners clears every runtime listener on the button, not only this one.
            tipButton.onClick.RemoveAllListeners();
        }

        void RefreshItem(int num)
        {
            // Zero or a negative count switches to buy mode, which shows the price text's parent
            // and hides the count.
            if (num < 1)
            {
                canUse = false;
                buyGloadText.text = itemPrice.ToString();
                buyGloadText.transform.parent.gameObject.SetActive(true);
                numText.gameObject.SetActive(false);
            }
            else
            {
                canUse = true;
                numText.text = num.ToString() + " x";
                numText.gameObject.SetActive(true);
                buyGloadText.transform.parent.gameObject.SetActive(false);
            }

        }

        void OnClickTipButton()
        {
            if (canUse)
            {
                UseTipItem();
            }
            else
            {
                BuyTipItem();
            }
        }

        void UseTipItem()
        {
            Messenger.Broadcast(MessageDefines.OnUseTipItem);
        }

        void BuyTipItem()
        {
            // A failed gold deduction opens the mall; a successful one adds an item and logs the
            // purchase.
            if (!MonoSingleton<GoldManager>.Instance.TakeOffGold(itemPrice))
            {
                MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
                MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Mall_Page);
            }
            else
            {
                MonoSingleton<ItemManager>.Instance.AddItem();
                MonoSingleton<AudioManager>.Instance.Play(AudioType.ClickRewardButton);
                MonoSingleton<ItemManager>.Instance.LogEvent("props_purchase");
            }
        }
    }
}
