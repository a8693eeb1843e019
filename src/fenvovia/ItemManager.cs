/*
 * Keeps the player's item count as JSON in PlayerPrefs, saving after every change. When a listener
 * exists, RefreshItem is broadcast with the new count; AddItemNoAnimation skips that broadcast.
 * Spending items also logs an analytics event labelled by game type and updates an achievement.
 */
namespace fenvovia
{
    using LitJson;
    using UnityEngine;

    public class ItemManager : MonoSingleton<ItemManager>
    {
        private ItemModel itemModel;
        public const string ITEM_MODEL = "item";

        public bool AddItem(int i = 1)
        {
            if (i <= 0)
            {
                return false;
            }
            this.itemModel.item += i;
            this.Save();
            if (Messenger<int>.CheckListener(MessageDefines.RefreshItem))
            {
                Messenger<int>.Broadcast(MessageDefines.RefreshItem, this.itemModel.item);
            }
            return true;
        }

        public bool AddItemNoAnimation(int i)
        {
            if (i <= 0)
            {
                return false;
            }
            this.itemModel.item += i;
            this.Save();
            return true;
        }

        private void Awake()
        {
            string json = PlayerPrefs.GetString(ITEM_MODEL, string.Empty);
            // If the stored JSON yields null, the count starts at zero in a new model.
            this.itemModel = JsonMapper.ToObject<ItemModel>(json);
            if (this.itemModel == null)
            {
                this.itemModel = new ItemModel();
            }
        }

        public void ClearItem()
        {
            this.itemModel.item = 0;
            this.Save();
            if (Messenger<int>.CheckListener(MessageDefines.RefreshItem))
            {
                Messenger<int>.Broadcast(MessageDefines.RefreshItem, this.itemModel.item);
            }
        }

        public int GetItemCount()
        {
            return this.itemModel.item;
        }

        /// <summary>
        /// Maps the current game type to its analytics label; types without a case send an empty
        /// label.
        /// </summary>
        public void LogEvent(string eventString)
        {
            string eventValue = string.Empty;
            switch (MonoSingleton<LevelStyleManager>.Instance.gameType)
            {
                case GameType.FillGame:
                    eventValue = "one_line";
                    break;

                case GameType.LineGame:
                    eventValue = "connect_line";
                    break;

                case GameType.OneLineGame:
                    eventValue = "oneline_paint";
                    break;
            }
            Singleton<EventLogger>.Instance.LogEventTotal(eventString, "action", eventValue, false);
        }

        public void RefreshItemShow()
        {
            if (Messenger<int>.CheckListener(MessageDefines.RefreshItem))
            {
                Messenger<int>.Broadcast(MessageDefines.RefreshItem, this.itemModel.item);
            }
        }

        /// <summary>
        /// PlayerPrefs.Save writes to disk right away.
        /// </summary>
        private void Save()
        {
            PlayerPrefs.SetString(ITEM_MODEL, JsonMapper.ToJson(this.itemModel));
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Rejects non-positive amounts and amounts above the count; for example, 2 items with i 3
        /// returns false. Otherwise it deducts, saves, broadcasts, logs the props event and passes
        /// i to UpdateAchievement.
        /// </summary>
        public bool TakeOffItem(int i)
        {
            if ((i <= 0) || (this.itemModel.item < i))
            {
                return false;
            }
            this.itemModel.item -= i;
            this.Save();
            if (Messenger<int>.CheckListener(MessageDefines.RefreshItem))
            {
                Messenger<int>.Broadcast(MessageDefines.RefreshItem, this.itemModel.item);
            }
            this.LogEvent("props");
            MonoSingleton<AchievementController>.Instance.UpdateAchievement(5, i, -1);
            return true;
        }
    }
}
