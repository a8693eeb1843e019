/*
 * Tracks achievement progress per integer type by combining configuration, read lazily from the
 * Json/Achievement resource, with player progress saved in PlayerPrefs as '#'-joined strings.
 * InitAchieveDataFromLocal subscribes to the next-day message and loads the saved string. On each
 * day rollover, entries whose config repeatNum is not -1 are dropped and recreated at zero.
 * UpdateAchievement changes progress by type-specific rules, saves when something changed, and
 * refreshes the home page badge, while getFinishAllCount counts entries whose progress meets the
 * configured need and backs NeedShowNewIcon. Methods that read m_mapAchieveModelDict call
 * LoadModel first, because the field stays null until it is loaded.
 */
using System.Collections.Generic;
using UnityEngine;

namespace fenvovia
{
    public class AchievementController : MonoSingleton<AchievementController>
    {
        private const string CONST_ACHIEVE_DATA = "AchieveData";
        /// <summary>
        /// Progress entries keyed by achievement type; each value serializes itself to one segment
        /// of the '#'-separated saved string.
        /// </summary>
        public Dictionary<int, AchieveData> m_mapAchievementDict = new Dictionary<int, AchieveData>();

        /// <summary>
        /// Config keyed by type; stays null until LoadModel fills it.
        /// </summary>
        public Dictionary<int, AchiveDataModel> m_mapAchieveModelDict = null;

        public void InitAchieveDataFromLocal()
        {
            Messenger.AddListener(MessageDefines.OnNextDay, NextDayRefreshData);
            string strLocalData = PlayerPrefs.GetString(CONST_ACHIEVE_DATA, string.Empty);
            // Passing false clears every entry before parsing; with no saved string the default is
            // empty, so a zeroed entry is created for each configured type and saved.
            this.InitAchieveDataFromStr(strLocalData, false);
        }


        private void NextDayRefreshData()
        {
            // Uses the default bNextDayData of true: entries whose config repeatNum is -1 survive,
            // the rest are removed and re-added at zero and saved, and type 7 also gets a new
            // random value.
            AchievementController.Instance.InitAchieveDataFromStr(string.Empty);

            if (UIManager.Instance.GetWindowIsOpen(UIWindowType.Achievement_Page))
            {
                UIManager.Instance.GetUIWindow<AchievementWindow>(UIWindowType.Achievement_Page).InitAchieveProgress();
            }
        }


        public void SaveAchieveDataToLocal()
        {
            string strLocalData = this.GetAchieveStrFromData();
            PlayerPrefs.SetString(CONST_ACHIEVE_DATA, strLocalData);
        }

        public Dictionary<int, AchiveDataModel> GetModel()
        {
            LoadModel();
            return this.m_mapAchieveModelDict;
        }

        public string GetAchieveStrFromData()
        {
            string strCache = string.Empty;
            // Example: entries serializing to "A" and "B" produce "A#B" with no trailing
            // separator; an empty dictionary yields an empty string, which InitAchieveDataFromStr
            // treats as no data.
            foreach (var item in m_mapAchievementDict)
            {
                if (strCache != string.Empty)
                {
                    strCache += "#";
                }
                strCache += item.Value.GetAchieveDataToStr();
            }

            return strCache;
        }

        public int getFinishAllCount()
        {
            LoadModel();
            int nFinishNum = 0;
            foreach (var item in m_mapAchievementDict)
            {
                // Saved entries that have no config are skipped.
                if (!m_mapAchieveModelDict.ContainsKey(item.Key))
                {
                    continue;
                }

                AchiveDataModel model = m_mapAchieveModelDict[item.Key];
                AchieveData data = item.Value;

                switch (item.Key)
                {
                    case 5:
                    case 6:
                    case 7:
                        // Types 5 to 7 count as finished while fewer than repeatNum repeats have
                        // been taken and progress has reached needNum; for example, repeatNum 3,
                        // needNum 10, one repeat and progress 12 counts.
                        if (data.m_nRepeatNum < model.repeatNum && data.m_nProgressNum >= model.needNum)
                        {
                            nFinishNum++;
                        }
                        break;
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                        // For types 1 to 4, progress keeps growing across repeats, so needNum is
                        // subtracted for each repeat already taken; for example, needNum 10, two
                        // repeats and progress 35 leave 15, which counts.
                        int nProgressCount = data.m_nProgressNum - data.m_nRepeatNum * model.needNum;
                        if (nProgressCount >= model.needNum)
                        {
                            nFinishNum++;
                        }
                        break;
                    case 8:
                        // Type 8 uses the same rule; nProgressCount is the variable declared
                        // above, since all switch sections share one scope.
                        nProgressCount = data.m_nProgressNum - data.m_nRepeatNum * model.needNum;
                        if (nProgressCount >= model.needNum)
                        {
                            nFinishNum++;
                        }
                        break;
                    default:
                        break;
                }



            }

            return nFinishNum;
        }

        /// <summary>
        /// With bNextDayData true, only entries whose config repeatNum is -1 are kept, and they
        /// take precedence over same-type segments in strData; with false, everything is replaced.
        /// </summary>
        public void InitAchieveDataFromStr(string strData,bool bNextDayData = true)
        {
            if (this.m_mapAchievementDict == null)
            {
                this.m_mapAchievementDict = new Dictionary<int, AchieveData>();
            }
            LoadModel();

            if (bNextDayData)
            {
                // Removing from the progress map while looping over the config map is allowed
                // because they are separate dictionaries.
                foreach (var item in m_mapAchieveModelDict)
                {
                    if (item.Value.repeatNum == -1)
                    {
                        continue;
                    }
                    if (m_mapAchievementDict.ContainsKey(item.Key))
                    {
                        m_mapAchievementDict.Remove(item.Key);
                    }
                }
            }
            else
            {
                m_mapAchievementDict.Clear();
            }



            // Both an empty string and "-1" mean there is no saved data to parse.
            if (strData != string.Empty && strData != "-1")
            {
                string[] splitData = strData.Split('#');
                for (int i = 0; i < splitData.Length; i++)
                {
                    AchieveData data = new AchieveData(splitData[i]);
                    // For duplicate types the first segment wins and later ones are ignored.
                    if (!m_mapAchievementDict.ContainsKey(data.m_nType))
                    {
                        m_mapAchievementDict.Add(data.m_nType,data);
                    }

                }
            }

            bool bNeedSaveData = false;
            // Every configured type still missing gets a zeroed entry, and the result is saved so
            // the stored string lists all configured types.
            foreach (var item in m_mapAchieveModelDict)
            {
                if (m_mapAchievementDict.ContainsKey(item.Key))
                {
                    continue;
                }

                switch (item.Key)
                {
                    case 7:
                        // The int overload excludes the upper bound, so this picks 1 to 4, the
                        // same range getConfigTypeFromEnumType returns.
                        int gameType = UnityEngine.Random.Range(1, 5);
                        m_mapAchievementDict.Add(7, new AchieveData(7, gameType, 0, 0));
                        bNeedSaveData = true;
                        break;
                    default:
                        m_mapAchievementDict.Add(item.Key, new AchieveData(item.Key, 0, 0, 0));
                        bNeedSaveData = true;
                        break;
                }
            }


            if (bNeedSaveData)
            {
                this.SaveAchieveDataToLocal();
            }
            // The home page badge is only refreshed once GameController reports a login.
            if (GameController.isLogin)
            {
                UIManager.Instance.GetUIWindow<StartWindow>(UIWindowType.Home_Page).CheckAchievementNew();
            }

        }

        private void LoadModel()
        {
            // Cached after the first non-empty load; an empty config is reloaded on every call.
            if (this.m_mapAchieveModelDict != null && m_mapAchieveModelDict.Count > 0)
            {
                return;
            }

            m_mapAchieveModelDict = new Dictionary<int, AchiveDataModel>();
            TextAsset asset = Resources.Load<TextAsset>("Json/Achievement");
           AchieveDataModelController achieveDataModelController = LitJson.JsonMapper.ToObject<AchieveDataModelController>(asset.text);
            foreach (var item in achieveDataModelController.m_listAchiveDataModel)
            {
                // Dictionary.Add throws if the JSON lists the same type twice.
                m_mapAchieveModelDict.Add(item.type, item);
            }

        }



        public AchiveDataModel GetAchieveDataModelFromType(int nType)
        {
            LoadModel();
            if (m_mapAchieveModelDict.ContainsKey(nType))
            {
                return m_mapAchieveModelDict[nType];
            }
            return null;
        }

        public AchieveData GetAchieveDataFromType(int nType)
        {
            AchieveData tempData = null;
            if (!m_mapAchievementDict.ContainsKey(nType))
            {
                // An unknown type yields a fresh zeroed entry built from the colon-separated
                // string form; it is not added to the map, so changes to it are not saved.
                tempData = new AchieveData(nType.ToString() + ":0:0:0");
            }
            else
            {
                tempData = m_mapAchievementDict[nType];
            }
            return tempData;
        }




        public void UpdateAchievement(int type, int num, int targetType = -1)
        {
            bool bIsFunctionOpen = GameController.Instance.bIsFunctionOpen(ENUM_FUNCTION_UNLOCK.EM_ACHIEVEMENT, false);
            // When the achievement feature is locked, only types 1 to 4 still record progress.
            if(!bIsFunctionOpen && type>4)
            {
                return;
            }

            LoadModel();
            // Types absent from the config are ignored without saving or refreshing the UI.
            if (!m_mapAchieveModelDict.ContainsKey(type))
            {
                return;
            }

            bool bNeedSaveData = false;
            AchieveData tempData = null;
            if (!m_mapAchievementDict.ContainsKey(type))
            {
                // A first update stores num as the progress whatever the type, and for type 7
                // stores targetType as the game type.
                tempData = new AchieveData(string.Empty);
                tempData.m_nType = type;
                tempData.m_nProgressNum = num;
                tempData.m_nRepeatNum = 0;
                tempData.m_nGameType = targetType;
                m_mapAchievementDict.Add(type, tempData);
                bNeedSaveData = true;
            }
            else
            {
                tempData = m_mapAchievementDict[type];
                switch (tempData.m_nType)
                {
                    case 7:
                        // Type 7 only counts progress for its assigned game type; other game types
                        // return before saving or refreshing.
                        if (tempData.m_nGameType != targetType)
                        {
                            return;
                        }
                        tempData.m_nProgressNum += num;
                        bNeedSaveData = true;
                        break;
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                        // Types 1 to 4 and 8 receive an absolute value that overwrites progress,
                        // while 5, 6 and 7 add num to it.
                        tempData.m_nProgressNum = num;
                        bNeedSaveData = true;
                        break;
                    case 5:
                    case 6:
                        tempData.m_nProgressNum += num;
                        bNeedSaveData = true;
                        break;
                    case 8:
                        tempData.m_nProgressNum = num;
                        bNeedSaveData = true;
                        break;
                    // Other types change nothing and skip the save, but the badge refresh below
                    // still runs.
                    default:
                        break;
                }
            }

            if (bNeedSaveData)
            {
                SaveAchieveDataToLocal();
            }
            UIManager.Instance.GetUIWindow<StartWindow>(UIWindowType.Home_Page).CheckAchievementNew();
            if (Messenger<bool>.CheckListener(MessageDefines.ShowAchieveNewIcon))
            {
                // NeedShowNewIcon recounts all entries through getFinishAllCount on each
                // broadcast.
                Messenger<bool>.Broadcast(MessageDefines.ShowAchieveNewIcon, this.NeedShowNewIcon);
            }
        }

        public bool NeedShowNewIcon
        {
            get
            {
                return AchievementController.Instance.getFinishAllCount() > 0 ;
            }
        }

        public int getConfigTypeFromEnumType(GameType emType)
        {
            // Defaults to 1 for GameType values not listed below.
            int nType = 1;

            switch (emType)
            {
                case GameType.FillGame:
                    nType = 1;
                    break;
                case GameType.LineGame:
                    nType = 2;
                    break;
                case GameType.RollingGame:
                    nType = 3;
                    break;
                case GameType.OneLineGame:
                    nType = 4;
                    break;
                default:
                    break;
            }
            return nType;
        }

        public GameType getEnumTypeFromConfigType(int nType)
        {
            // Inverse of getConfigTypeFromEnumType for 1 to 4; any other number maps to
            // GameType.None.
            GameType emType = GameType.None;
            if ( nType == 1)
            {
                emType = GameType.FillGame;
            }
            else if (nType == 2)
            {
                emType = GameType.LineGame;
            }
            else if (nType == 3)
            {
                emType = GameType.RollingGame;
            }
            else if (nType == 4)
            {
                emType = GameType.OneLineGame;
            }
            return emType;
        }
    }
}
