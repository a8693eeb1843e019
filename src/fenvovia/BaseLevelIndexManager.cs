/*
 * Base class for a style's level manager. It holds the level count and the current level, and it
 * persists an unlock flag in PlayerPrefs under finishedFile plus "_open". Subclasses supply Init,
 * the finished-level dictionary and saving of results. For VIP players every style reads as open,
 * whatever flag is stored.
 */
using System.Collections.Generic;
using Object = System.Object;
using UnityEngine;

namespace fenvovia
{
    public abstract class BaseLevelIndexManager:MonoBehaviour
    {
        public LevelStyle style;
        public string styleName;
        public string levelFile;
        public string finishedFile; 
        public int totalLevel;
        protected int currentLevel = 0;

        public virtual int GetTotalLevelNum()
        {
            return totalLevel;
        }

        public abstract Dictionary<int, int> GetFinishedDict();

        public abstract void Init();

        public virtual void StartPlayLevel(int index)
        {
            currentLevel = index;
        }

        public virtual int GetCurrentLevel()
        {
            return currentLevel;
        }

        public abstract void SaveFinishedData(int finishedLeve , int best);
        
        
        /// <summary>
        /// VIP is checked before the prefs are read. A key that was never written reads as 0, which
        /// counts as locked.
        /// </summary>
        public virtual bool GetOpenInfo()
        {
            if (MonoSingleton<VipController>.Instance.IsVip) return true;
            int temp=0;
            if (PlayerPrefs.HasKey(finishedFile + "_open"))
            {
                temp = PlayerPrefs.GetInt(finishedFile + "_open");
            }
            return temp == 1;
        }

        public virtual void SetOpenInfo(bool IsOpen = true)
        {
            // Save is called at once, so the flag is written without waiting for Unity's own save.
            PlayerPrefs.SetInt(finishedFile + "_open", IsOpen?1:0);
            PlayerPrefs.Save();
        }
        

    }
}
