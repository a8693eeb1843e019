/*
 * Debug panel whose buttons add items or gold, clear both, toggle the game's on-phone debug
 * component, and erase all PlayerPrefs. Listeners are added in OnEnable and removed in OnDisable,
 * so enabling the panel again does not stack duplicate handlers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
    public class GMHelper : MonoBehaviour
    {
        [SerializeField]
        private Button add_item_3;
        [SerializeField]
        private Button add_gold_500;
        [SerializeField]
        private Button clear_button;
        [SerializeField]
        private Button debug_button;
        [SerializeField]
        private Button clearLocalDataButton;
        [SerializeField]
        private Button add_gold_099M;
        [SerializeField]
        private Button add_gold_099B;

        void OnEnable()
        {
            add_item_3.onClick.AddListener(AddItem_3);
            add_gold_500.onClick.AddListener(AddGold_500);
            clear_button.onClick.AddListener(ClearAll);
            debug_button.onClick.AddListener(OnClickDebugButton);
            clearLocalDataButton.onClick.AddListener(OnClickClearLocalData);
            add_gold_099M.onClick.AddListener(AddGold_99M);
            add_gold_099B.onClick.AddListener(AddGold_99B);
        }
        void OnDisable()
        {
            // RemoveAllListeners removes only listeners added from code, not those set up in the
            // inspector.
            add_item_3.onClick.RemoveAllListeners();
            add_gold_500.onClick.RemoveAllListeners();
            clear_button.onClick.RemoveAllListeners();
            debug_button.onClick.RemoveAllListeners();
            clearLocalDataButton.onClick.RemoveAllListeners();
            add_gold_099M.onClick.RemoveAllListeners();
            add_gold_099B.onClick.RemoveAllListeners();
        }

        void AddItem_3()
        {
            // Adds 10 items.
            MonoSingleton<ItemManager>.Instance.AddItem(10);
        }
        void AddGold_500()
        {
            MonoSingleton<GoldManager>.Instance.AddGold(500);
        }
        void AddGold_99M(){
            // Adds 999999 gold.
            MonoSingleton<GoldManager>.Instance.AddGold(999999);
        }
        void AddGold_99B(){
            // Adds 999999999 gold.
            MonoSingleton<GoldManager>.Instance.AddGold(999999999);
        }
        void ClearAll()
        {
            MonoSingleton<ItemManager>.Instance.ClearItem();
            MonoSingleton<GoldManager>.Instance.ClearGold();
        }

        private void OnClickDebugButton()
        {
            // Flips the enabled flag of the component held by GameController.
            MonoSingleton<GameController>.Instance.debugInPhone.enabled = !MonoSingleton<GameController>.Instance.debugInPhone.enabled;
        }

        private void OnClickClearLocalData()
        {
            // Erases every key, including the audio switches and "EmailReaded". AudioManager and
            // EmailManager keep their in-memory values until they load again.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }
    }

}
