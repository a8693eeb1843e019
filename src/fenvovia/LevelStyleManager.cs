/*
 * Builds and owns every level-index manager, then routes level start and finish events to the
 * manager for the selected style. Load reads one JSON load-info list per game type and adds a
 * manager component to levelIndexRoot for each entry. It registers each manager under its style
 * and game type, opens the first style of each type, and broadcasts that loading is done. After
 * that, messages select a style, start a level and finish one, and currentLevelStyle, gameType and
 * playType decide which manager handles each. The class also logs analytics events, updates
 * achievements, stores last-play info and offers a one-time tool gift on levels listed in server
 * data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace fenvovia
{
    public class LevelStyleManager : MonoSingleton<LevelStyleManager>
    {
        #region member

        /// <summary>
        /// Game object that receives one manager component per loaded style; it must be assigned
        /// before Load runs.
        /// </summary>
        [SerializeField]
        private GameObject levelIndexRoot;

        /// <summary>
        /// Names of load-info JSON assets, read from Resources under Json/LoadInfo/.
        /// </summary>
        public const string LINE_GAME_LEVEL = "Line_Load_Info";
        public const string FILL_GAME_LEVEL = "Fill_Load_Info";
        public const string ROLLING_GAME_LEVEL = "Rolling_Load_Info";
		public const string ONELINE_GAME_LEVEL = "OneLine_Load_Info";
		public const string FLOADING_GAME_LEVEL = "Folding_Load_Info";

        /// <summary>
        /// Style chosen through the On_SelectLevelStyle message or by SartPlayByActiveity; most
        /// manager lookups go through it.
        /// </summary>
        private LevelStyle currentLevelStyle;

        /// <summary>
        /// Game type of the current play; it selects log events and gift data, and it picks the
        /// style list that GetNextManager and GetLastManager search.
        /// </summary>
        public GameType gameType;

        /// <summary>
        /// Normal plays follow unlocked progress here; Activity plays are started and scored
        /// through RandomLevelActivityManager.
        /// </summary>
        public PlayType playType;
        /// <summary>
        /// 存储关卡样式，关卡管理
        /// </summary>
        private Dictionary<LevelStyle, BaseLevelIndexManager> levelIndexManagerDict
            = new Dictionary<LevelStyle, BaseLevelIndexManager>();

        /// <summary>
        /// 不同类型的游戏 的关卡样式
        /// </summary>
        private Dictionary<GameType, List<BaseLevelIndexManager>> gameTypeLevelStyleDict
            = new Dictionary<GameType, List<BaseLevelIndexManager>>();

        /// <summary>
        /// 给定关卡样式，返回游戏类型
        /// </summary>
        private Dictionary<LevelStyle, GameType> levelStyleGameType
            = new Dictionary<LevelStyle, GameType>();

        /// <summary>
        /// PlayerPrefs key of the gift level matched by the last check, or empty;
        /// SaveSpecificLevelGiveTool writes it and then clears it.
        /// </summary>
        private string FirstEnterSpecificLevelGiveTool = string.Empty;

        #endregion

        #region func
        //加载关卡信息	
        public IEnumerator Load()
        {
            // Each game type repeats the same steps: load its managers, register each by style in
            // both lookup maps, then store the list in load order. A style that appears twice
            // makes Dictionary.Add throw.
            var lineLevelStyle = LoadLevelStyleJson(LINE_GAME_LEVEL, GameType.LineGame);
            var styleManagers = new List<BaseLevelIndexManager>();
            foreach (var lineManager in lineLevelStyle)
            {
                levelIndexManagerDict.Add(lineManager.style, lineManager);
                styleManagers.Add(lineManager);
                levelStyleGameType.Add(lineManager.style, GameType.LineGame);
            }
            gameTypeLevelStyleDict.Add(GameType.LineGame, styleManagers);
            // Yielding a frame between game types spreads the loading work over several frames.
            yield return new WaitForEndOfFrame();
    
            styleManagers = new List<BaseLevelIndexManager>();
            var FillLevelStyle = LoadLevelStyleJson(FILL_GAME_LEVEL, GameType.FillGame);
            foreach (var fillManager in FillLevelStyle)
            {
                levelIndexManagerDict.Add(fillManager.style, fillManager);
                styleManagers.Add(fillManager);
                levelStyleGameType.Add(fillManager.style, GameType.FillGame);
            }
            gameTypeLevelStyleDict.Add(GameType.FillGame, styleManagers);
            yield return new WaitForEndOfFrame();

            styleManagers = new List<BaseLevelIndexManager>();
            var rollLevelStyle = LoadLevelStyleJson(ROLLING_GAME_LEVEL, GameType.RollingGame);
            foreach (var rollManager in rollLevelStyle)
            {
                levelIndexManagerDict.Add(rollManager.style, rollManager);
                styleManagers.Add(rollManager);
                levelStyleGameType.Add(rollManager.style, GameType.RollingGame);
            }
            gameTypeLevelStyleDict.Add(GameType.RollingGame, styleManagers);
            yield return new WaitForEndOfFrame();

			styleManagers = new List<BaseLevelIndexManager> ();
			var onelineLevelStyle = LoadLevelStyleJson(ONELINE_GAME_LEVEL,GameType.OneLineGame);
			foreach(var onelineManager in onelineLevelStyle)
				{
				levelIndexManagerDict.Add(onelineManager.style, onelineManager);
					styleManagers.Add(onelineManager);
					levelStyleGameType.Add(onelineManager.style,GameType.OneLineGame);
				}
            gameTypeLevelStyleDict.Add(GameType.OneLineGame,styleManagers);
			yield return new WaitForEndOfFrame();
			
			// Opens the first style of each type, so each loaded type needs at least one entry.
			foreach(GameType tempType in gameTypeLevelStyleDict.Keys)
			{
				gameTypeLevelStyleDict[tempType][0].SetOpenInfo(true);
			}
			yield return new WaitForEndOfFrame ();

            // Listeners are told only after every type is registered and its first style opened.
            Messenger.Broadcast(MessageDefines.OnLoadAllLevelData);
        }

        /// <summary>
        /// 返回关卡管理在该游戏类型中的序号（从1开始），未找到返回0
        /// </summary>
        public int GetIndex(GameType type ,BaseLevelIndexManager manager)
        {
            int index = 0;
            // Returns a 1-based position, e.g. 1 for the first style; the type must already be
            // loaded or the lookup throws.
            if (gameTypeLevelStyleDict [type].Contains(manager)) 
            {
                index = gameTypeLevelStyleDict[type].IndexOf(manager) + 1;
            }
            return index;
        }

        /// <summary>
        /// 根据给定的关卡样式，返回当前的游戏类型
        /// </summary>
        /// <param name="levelStyle">Level style.</param>
        public GameType GetGameTypeByLevelStyle(LevelStyle levelStyle)
        {
            if(levelStyleGameType.ContainsKey(levelStyle))
            {
                return levelStyleGameType[levelStyle];
            }
            
            // Styles not registered by Load give GameType.None.
            return GameType.None;
        }

        private List<BaseLevelIndexManager> LoadLevelStyleJson(string jsonPath ,GameType gameType)
        {
            TextAsset file = Resources.Load<TextAsset>("Json/LoadInfo/" + jsonPath);
            // The asset text is mapped with LitJson into a list of entries, one per style.
            LoadingTextList loadingList = LitJson.JsonMapper.ToObject<LoadingTextList>(file.text);
            List<BaseLevelIndexManager> levelIndexManagerList = new List<BaseLevelIndexManager>();

            //初始化节点
            for (int i = 0; i < loadingList.LoadingText_List.Count; i++)
            {
                LodingTextInfo info = loadingList.LoadingText_List[i];
                BaseLevelIndexManager manager = null;

                // The game type picks the component class; a type with no case leaves manager
                // null, and its entry is skipped.
                switch (gameType)
                {
                    case GameType.LineGame:
                        manager = levelIndexRoot.AddComponent<SquareLevelManager>();
                        break;
                    case GameType.FillGame:
                        manager = levelIndexRoot.AddComponent<FillLevelManger>();
                        break;
                    case GameType.RollingGame:
                        manager = levelIndexRoot.AddComponent<HitLineLevelManager>();
                        break;
			        case GameType.OneLineGame:
						  manager = levelIndexRoot.AddComponent<OneLineLevelManager>();
						  break;
					case GameType.FlodingGame:
						  manager = levelIndexRoot.AddComponent<FloadingLevelManager>();
				          break;

                }

                if (manager != null)
                {
                    // These fields are set before Init because each manager's Init loads levelFile
                    // and reads finishedFile from PlayerPrefs.
                    manager.style = info.style;
                    manager.styleName = info.styleName;
                    manager.levelFile = info.levelPackage;
                    manager.finishedFile = info.saveName;
                    manager.Init();
                    levelIndexManagerList.Add(manager);
                }
            }

            return levelIndexManagerList;
        }

        private void OnSelectLevelStyle(LevelStyle levelStyle)
        {
            this.currentLevelStyle = levelStyle;
        }


        private void OnEnable()
        {
            // Subscribes while enabled so style selection, level start and level finish messages
            // reach this singleton.
            Messenger<LevelStyle>.AddListener(MessageDefines.On_SelectLevelStyle, OnSelectLevelStyle);
            Messenger<int>.AddListener(MessageDefines.On_StartPlayLevel, StartPlayLevel);
            Messenger<int>.AddListener(MessageDefines.OnFinishLevel, OnFinishLevel);
        }

        private void OnDisable()
        {
            Messenger<LevelStyle>.RemoveListener(MessageDefines.On_SelectLevelStyle, OnSelectLevelStyle);
            // This removes every listener of On_StartPlayLevel, not only StartPlayLevel.
            Messenger<int>.RemoveAllListener(MessageDefines.On_StartPlayLevel);
            Messenger<int>.RemoveListener(MessageDefines.OnFinishLevel, OnFinishLevel);
        }

        /// <summary>
        /// 根据给定的关卡类型返回最大关id
        /// </summary>
        public int getMaxLevel(GameType gt)
        {
            // Sums finished levels over all styles of the type, e.g. styles with 3 and 5 finished
            // give 8; an unknown type gives 0.
            int nMax = 0;
            if (!gameTypeLevelStyleDict.ContainsKey(gt))
            {
                return nMax;
            }

            List<BaseLevelIndexManager> levelStyleList = gameTypeLevelStyleDict[gt];
            foreach (BaseLevelIndexManager levelStyle in levelStyleList)
            {
                nMax += levelStyle.GetFinishedDict().Count;
            }
            return nMax;
        }

        public LevelStyle GetCurrentLevelStyle()
        {
            return currentLevelStyle;
        }

        public BaseLevelIndexManager GetLevelIndexManager(LevelStyle style)
        {
            if (levelIndexManagerDict.ContainsKey(style))
            {
                return levelIndexManagerDict[style];
            }
            return null;
        }

        public BaseLevelIndexManager GetCurrentLevelIndexManager()
        {
            // Null when the current style has no registered manager.
            return GetLevelIndexManager(GetCurrentLevelStyle());
        }

        public List<BaseLevelIndexManager> GetAllLevelIndexManagerByGameType(GameType gameType)
        {
            if(gameTypeLevelStyleDict.ContainsKey(gameType))
            {
                return gameTypeLevelStyleDict[gameType];
            }

            return null;
        }

        private void SaveFinishInfo(int best)
        {
            // Logging runs before saving because it only fires while the current level is not yet
            // in the finished map.
            LogFinishData();
            BaseLevelIndexManager manager = GetCurrentLevelIndexManager();
            if (manager != null)
            {
                manager.SaveFinishedData(manager.GetCurrentLevel(), best);
            }
        }

        private void LogFinishData()
        {
            BaseLevelIndexManager manager = GetCurrentLevelIndexManager();
            // First completions only: a level already in the finished map is not logged again.
            if (!manager.GetFinishedDict().ContainsKey(manager.GetCurrentLevel()))
            {
                //StyleName=str1  Level Number=str2   
                switch (MonoSingleton<LevelStyleManager>.Instance.gameType)
                {
                    case GameType.FillGame:
                        // Label example: style name "Style 2" at level 7 gives "Style_002
                        // level_0007".
                        Singleton<EventLogger>.Instance.LogEventTotal("level_oneline", "action", string.Format("{0} level_{1:0000}", FormatStyleName(manager.styleName), manager.GetCurrentLevel()), false);
                        break;
                    case GameType.LineGame:
                        Singleton<EventLogger>.Instance.LogEventTotal("level_connectline", "action", string.Format("{0} level_{1:0000}", FormatStyleName(manager.styleName), manager.GetCurrentLevel()), false);
                        break;
                    case GameType.RollingGame:
                        Singleton<EventLogger>.Instance.LogEventTotal("level_rollingpaint", "action", string.Format("{0} level_{1:0000}", FormatStyleName(manager.styleName), manager.GetCurrentLevel()), false);
                        break;
                    case GameType.OneLineGame:
                        Singleton<EventLogger>.Instance.LogEventTotal("level_onelinepaint", "action", string.Format("{0} level_{1:0000}", FormatStyleName(manager.styleName), manager.GetCurrentLevel()), false);
                        break;
                }
            }
        }

        public void PlayNextLevel()
        {
            // In normal play the next level starts only if it is within the style's total, so the
            // last level of a style starts nothing.
            if (MonoSingleton<LevelStyleManager>.Instance.playType == PlayType.Normal)
            {
                BaseLevelIndexManager manager = GetLevelIndexManager(currentLevelStyle);
                int level = manager.GetCurrentLevel() + 1;
                if (level <= manager.GetTotalLevelNum())
                {
                    StartPlayLevel(level);
                }
            }
            else if (MonoSingleton<LevelStyleManager>.Instance.playType == PlayType.Activity)
            {
                // Activity play asks the activity manager for its next level instead.
                MonoSingleton<RandomLevelActivityManager>.Instance.StartPlay();
            }
        }

        public bool bGiveGuidanceTool(int level)
        {
            // Clears any earlier match so a later save records only a level found by this call.
            FirstEnterSpecificLevelGiveTool = string.Empty;
            bool isFirstStyle = false;
            string LevelStr = string.Empty;
            switch (gameType)
            {
                case GameType.FillGame:
                    // Only the first style of the fill, line and one-line types can give the gift;
                    // other types leave isFirstStyle false and return early.
                    isFirstStyle = (currentLevelStyle == LevelStyle.Fill_Level_1);
                    LevelStr = MonoSingleton<ServerGameData>.Instance.data.FillGame;
        	        break;
                case GameType.LineGame:
                    isFirstStyle = (currentLevelStyle == LevelStyle.Line_Style_1);
                    LevelStr = MonoSingleton<ServerGameData>.Instance.data.LineGame;
                    break;
                case GameType.OneLineGame:
                    isFirstStyle = (currentLevelStyle == LevelStyle.Oneline_Level_1);
                    LevelStr = MonoSingleton<ServerGameData>.Instance.data.OneLineGame;
                    break;
                default:
                    break;
            }
            
            if(!isFirstStyle)
            {
                return false;
            }

            // LevelStr is a "#"-separated list of level numbers, e.g. "3#10"; for fill level 10
            // the key becomes "LevelReward_FillGame_10".
            string[] listedLevels = LevelStr.Split("#".ToCharArray());
            for(int i=0;i<listedLevels.Length;i++)
            {
                int listedLevel = int.Parse(listedLevels[i]);
                if(listedLevel != level)
                {
                    continue;
                }

                FirstEnterSpecificLevelGiveTool = "LevelReward_" + gameType.ToString() + "_" + listedLevels[i];
                // A saved key means the gift was already given for this level, so the level does
                // not qualify.
                if(PlayerPrefs.HasKey(FirstEnterSpecificLevelGiveTool))
                {
                    continue;
                }

                //重复进入只送一次限时道具
                return true;
            }

            return false;
        }
        private void CheckFirstStartGameSendTool(int level)
        {
            // Same matching as bGiveGuidanceTool, but a match opens the gift page instead of
            // returning a result, and the break stops at the first unclaimed match.
            FirstEnterSpecificLevelGiveTool = string.Empty;
            bool isFirstStyle = false;
            string LevelStr = string.Empty;
            switch (gameType)
            {
                case GameType.FillGame:
                    isFirstStyle = (currentLevelStyle == LevelStyle.Fill_Level_1);
                    LevelStr = MonoSingleton<ServerGameData>.Instance.data.FillGame;
                    break;
                case GameType.LineGame:
                    isFirstStyle = (currentLevelStyle == LevelStyle.Line_Style_1);
                    LevelStr = MonoSingleton<ServerGameData>.Instance.data.LineGame;
                    break;
                case GameType.OneLineGame:
                    isFirstStyle = (currentLevelStyle == LevelStyle.Oneline_Level_1);
                    LevelStr = MonoSingleton<ServerGameData>.Instance.data.OneLineGame;
                    break;
                default:
                    break;
            }

            if (!isFirstStyle)
            {
                return;
            }

            string[] listedLevels = LevelStr.Split("#".ToCharArray());
            for (int i = 0; i < listedLevels.Length; i++)
            {
                int listedLevel = int.Parse(listedLevels[i]);
                if (listedLevel != level)
                {
                    continue;
                }

                FirstEnterSpecificLevelGiveTool = "LevelReward_" + gameType.ToString() + "_" + listedLevels[i];
                if (PlayerPrefs.HasKey(FirstEnterSpecificLevelGiveTool))
                {
                    continue;
                }

                //重复进入只送一次限时道具
                StartCoroutine(ShowGiveToolGiftPage(0.5f));
                break;
            }
        }
        public void SaveSpecificLevelGiveTool()
        {
            // The key is stored with the value "1"; the checks above test only whether it exists.
            if (FirstEnterSpecificLevelGiveTool != string.Empty)
            {
                PlayerPrefs.SetString(FirstEnterSpecificLevelGiveTool, "1");
            }
            FirstEnterSpecificLevelGiveTool = string.Empty;
        }
        /// <summary>
        /// Waits fYield seconds (0.5 from CheckFirstStartGameSendTool), then shows the guidance
        /// page, whose callback opens the reward page.
        /// </summary>
        private IEnumerator ShowGiveToolGiftPage(float fYield)
        {
            yield return new WaitForSeconds(fYield);
            {
                BaseUIWindow window = MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Guidance_Page);
                (window as GuidanceUIPanel).ShowGuidance(5, null, null, ShowRewardPangeWindow);
            }
        }
        /// <summary>
        /// Callback from the guidance page; opens the reward page and calls HandleShow on it with
        /// two names.
        /// </summary>
        private void ShowRewardPangeWindow()
        {
            BaseUIWindow rewardWindow = MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Reward_Page);
            rewardWindow.HandleShow("FirstEnterSpecificLevelGiveTool");
            rewardWindow.HandleShow("hit_1");
        }

        private void LogStartGame()
        {
            // Each game type logs its own start label; types without a case log nothing.
            switch(gameType)
            {
                case GameType.FillGame:
                     Singleton<EventLogger>.Instance.LogEventTotal("start_game", "action", "one_line", false);
                     break;
                case GameType.LineGame:
                     Singleton<EventLogger>.Instance.LogEventTotal("start_game", "action", "connect_line", false);
                     break;
                case GameType.RollingGame:
                     Singleton<EventLogger>.Instance.LogEventTotal("start_game", "action", "rolling_paint", false);
                     break;
                case GameType.OneLineGame:
                    Singleton<EventLogger>.Instance.LogEventTotal("start_game", "action", "oneline_paint", false);
                    break;
            }
        }

        public void StartPlayLevel(int level)
        {
			// Only normal play starts levels here; activity play goes through SartPlayByActiveity.
			if(playType != PlayType.Normal)
			{
				return;
			}
            // Logging and the gift check run before the level is validated, so they also run for a
            // level that is then refused.
            LogStartGame();
            CheckFirstStartGameSendTool(level);
            BaseLevelIndexManager manager = GetLevelIndexManager(currentLevelStyle);
			if(manager == null || level > manager.GetTotalLevelNum())
			{
				return;
			}
            if (manager != null)
            {
                // A level opens only right after the finished ones: with 4 levels finished, level
                // 5 is the highest allowed.
                if (level > manager.GetFinishedDict().Count + 1)
                {
                    return;
                }
                manager.StartPlayLevel(level);

                // The style, level and type are stored as JSON so OnFinishLevel can advance them.
                LastPlayInfo info = new LastPlayInfo();
                info.levelStyle = currentLevelStyle;
                info.level = level;
                info.type = gameType;
                Singleton<CommonDataManager>.Instance.LastPlayInfo = LitJson.JsonMapper.ToJson(info);
            }
			int gameTypeIndex = MonoSingleton<AchievementController>.Instance.getConfigTypeFromEnumType(MonoSingleton<LevelStyleManager>.Instance.gameType);
			MonoSingleton<AchievementController>.Instance.UpdateAchievement(7, 1, gameTypeIndex);
        }

		public void SartPlayByActiveity(LevelStyle levelStyle, int level)
		{
			// Activity play skips the unlock check and switches the current style and game type to
			// the requested ones.
			if(playType != PlayType.Activity)
			{
				return;
			}
			BaseLevelIndexManager manager = GetLevelIndexManager(levelStyle);
			if(manager == null)
			{
				return;
			}
			this.currentLevelStyle = levelStyle;
			this.gameType = GetGameTypeByLevelStyle(currentLevelStyle);
			manager.StartPlayLevel(level);
		}

        private string FormatStyleName(string styleName)
        {
            // Rewrites a two-word style name whose second word is a number, e.g. "Style 2" becomes
            // "Style_002"; any other name returns unchanged.
            string[] strings = styleName.Split(" ".ToCharArray());
            if (strings.Length != 2)
            {
                return styleName;
            }
            int level = 0;
            if (int.TryParse(strings[1], out level))
            {
                return string.Format("{0}_{1:000}", strings[0], level);
            }

            return styleName;
        }

        public void GetGameTypeCount(GameType type, out int gameConut, out int finshCount)
        {
            gameConut = 0;
            finshCount = 0;
            // Adds up total and finished levels over all styles of the type; the type must be
            // loaded.
            for (int i = 0; i < gameTypeLevelStyleDict[type].Count; i++)
            {
                gameConut += gameTypeLevelStyleDict[type][i].totalLevel;
                finshCount += gameTypeLevelStyleDict[type][i].GetFinishedDict().Count;
            }
        }

        public void OnFinishLevel(int best)
        {
            switch(playType)
            {
			case PlayType.Normal:
				BaseLevelIndexManager manager = GetCurrentLevelIndexManager();
				int currLevel = manager.GetCurrentLevel();
				int totalLevel = manager.GetTotalLevelNum();
                LastPlayInfo lastPlayInfo = LitJson.JsonMapper.ToObject<LastPlayInfo>(Singleton<CommonDataManager>.Instance.LastPlayInfo);
                // On a style's last level the saved level becomes -1 if a next style exists and
                // stays unchanged if not; otherwise it moves on by one, e.g. 4 to 5.
                if (currLevel >= totalLevel)
                {
                    BaseLevelIndexManager nextManager = GetNextManager(manager);
                    if (nextManager != null)
                    {
                        lastPlayInfo.level = -1;
                        Singleton<CommonDataManager>.Instance.LastPlayInfo = LitJson.JsonMapper.ToJson(lastPlayInfo);
                    }
                }
                else
                {
                    lastPlayInfo.level++;
                    Singleton<CommonDataManager>.Instance.LastPlayInfo = LitJson.JsonMapper.ToJson(lastPlayInfo);
                }
                // Saved before counting so the achievement update includes this completion.
                SaveFinishInfo(best);
			    int gameTotalCount = 0;
                int gameFinishCount = 0;
				GetGameTypeCount (MonoSingleton<LevelStyleManager>.Instance.gameType, out gameTotalCount, out gameFinishCount);
				int configType = MonoSingleton<AchievementController>.Instance.getConfigTypeFromEnumType(MonoSingleton<LevelStyleManager>.Instance.gameType);
				MonoSingleton<AchievementController> .Instance.UpdateAchievement(configType, gameFinishCount);
                break;

			case PlayType.Activity:
				// Activity completion adds one activity score and does not save level progress.
				MonoSingleton<RandomLevelActivityManager>.Instance.AddActivityScore(1);
				MonoSingleton<AchievementController>.Instance.UpdateAchievement(8, MonoSingleton<SettlementController>.Instance.GetActivityCount());
                break;
            }
        }

        public BaseLevelIndexManager GetNextManager(BaseLevelIndexManager Curr_manager)
        {
            BaseLevelIndexManager Next_Manager = null;
            if (Curr_manager != null)
            { 
                // Searches the current game type's list and returns the following manager, or null
                // when the given one is last or absent.
                for (int i = 0; i < gameTypeLevelStyleDict[MonoSingleton<LevelStyleManager>.Instance.gameType].Count; i++)
                {
                    if (gameTypeLevelStyleDict[MonoSingleton<LevelStyleManager>.Instance.gameType][i] == Curr_manager
                        &&  i != gameTypeLevelStyleDict[MonoSingleton<LevelStyleManager>.Instance.gameType].Count - 1)
                    {
                        Next_Manager = gameTypeLevelStyleDict[MonoSingleton<LevelStyleManager>.Instance.gameType][i + 1];
                    }
                }
            }
            return Next_Manager;
        }

        public BaseLevelIndexManager GetLastManager(BaseLevelIndexManager Curr_manager)
        {
            BaseLevelIndexManager Last_Manager = null;
            if (Curr_manager != null)
            {
                // Returns the preceding manager in the current game type's list, or null when the
                // given one is first or absent.
                for (int i = 0; i < gameTypeLevelStyleDict[MonoSingleton<LevelStyleManager>.Instance.gameType].Count; i++)
                {
                    if (gameTypeLevelStyleDict[MonoSingleton<LevelStyleManager>.Instance.gameType][i] == Curr_manager
                        && i != 0)
                    {
                        Last_Manager = gameTypeLevelStyleDict[MonoSingleton<LevelStyleManager>.Instance.gameType][i - 1];
                    }
                }
            }
            return Last_Manager;
        }

        public bool IsUnlock(LevelStyle levelStyle)
        {
            BaseLevelIndexManager manager = GetLevelIndexManager(levelStyle);
            if (manager == null)
            {
                return false;
            }
            // Open state comes from the manager; Load opens the first style of each type.
            return manager.GetOpenInfo();
            
        }

        #endregion
    }
}
