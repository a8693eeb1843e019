/*
 * Loads grid line-linking levels from a text resource, keeps each level's best result in
 * PlayerPrefs, and starts a chosen level. Init must run before any other use: LoadLevelData
 * numbers the levels from 1 in file order, and LoadFinishedData restores the saved results.
 * StartPlayLevel looks up the current level's model and its saved best, then broadcasts both.
 * SaveFinishedData keeps the lowest positive best value for each level and writes the whole record
 * back on every accepted call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace fenvovia
{
    public class SquareLevelManager : BaseLevelIndexManager
    {
        /// <summary>
        /// Keyed by 1-based level number, assigned in the order lines appear in the file.
        /// </summary>
        private Dictionary<int, SquareLevelModel> levelModels = new Dictionary<int, SquareLevelModel>();

        private LevelFinishedModel levelFinishedModel = new LevelFinishedModel();

        public SquareLevelManager()
        {
        }

        public override void Init()
        {
            LoadLevelData(levelFile);
            LoadFinishedData();
        }

        private void LoadFinishedData()
        {
            var data = PlayerPrefs.GetString(finishedFile);
            levelFinishedModel = LevelFinishedModel.FromJson(data);
            if (levelFinishedModel == null)
                levelFinishedModel = new LevelFinishedModel();
        }
        public override void SaveFinishedData(int finishedLevel, int best)
        {
            // Calls with a level below 1 or a best below 1 change nothing and write nothing.
            if (finishedLevel < 1 || best < 1)
            {
                return;
            }

            best = Math.Max(0, best);

            if (!levelFinishedModel.finishedDict.ContainsKey(finishedLevel))
            {
                levelFinishedModel.finishedDict.Add(finishedLevel, best);
            }
            else
            {
                var storedBest = levelFinishedModel.finishedDict[finishedLevel];
                // A stored value above 0 is replaced only by a smaller one. For example, a stored
                // 12 and a new 9 give 9, while a new 15 keeps 12. A stored 0 is always
                // overwritten.
                if (storedBest > 0)
                {
                    levelFinishedModel.finishedDict[finishedLevel] = Mathf.Min(best, storedBest);
                }
                else
                {
                    levelFinishedModel.finishedDict[finishedLevel] = best;
                }
            }

            string data = levelFinishedModel.ToJson();
            PlayerPrefs.SetString(finishedFile, data);
            PlayerPrefs.Save();
        }

        private void LoadLevelData(string filePath)
        {
            totalLevel = 0;
            TextAsset contentText = Resources.Load<TextAsset>("LevelData/Line/" + filePath);
            string[] readlines = contentText.text.Split(System.Environment.NewLine.ToCharArray());
            foreach (string readline in readlines)
            {
                if (string.IsNullOrEmpty(readline))
                {
                    continue;
                }

                // The first ';' segment is a comma-separated header. Field 0 is the grid side and
                // field 3 is the line count. The next lineCount segments each hold one line as
                // comma-separated ints. For example, "5,0,0,2;0,1,2;24,19" gives side 5, linePair
                // 2 and data [[0,1,2],[24,19]].
                string[] line = readline.Split(';');
                string[] header = line[0].Split(',');
                int lineCount = int.Parse(header[3]);
                List<List<int>> posData = new List<List<int>>();
                for (int i = 1; i <= lineCount; i++)
                {
                    string[] cells = line[i].Split(',');
                    List<int> cellList = new List<int>();
                    for (int index = 0; index < cells.Length; index++)
                    {
                        cellList.Add(int.Parse(cells[index]));
                    }

                    posData.Add(cellList);
                }

                SquareLevelModel level = new SquareLevelModel
                {
                    side = int.Parse(header[0]),
                    linePair = lineCount,
                    data = posData

                };
                totalLevel++;
                level.level = totalLevel;
                levelModels.Add(level.level, level);
            }
        }

        public override Dictionary<int, int> GetFinishedDict()
        {
            return levelFinishedModel.finishedDict;
        }
        public override void StartPlayLevel(int index)
        {
            base.StartPlayLevel(index);
            // The Dictionary indexer throws if currentLevel has no loaded level.
            SquareLevelModel info = levelModels[currentLevel];
            //开始加载页面，加载到基础界面
            UIManager.Instance.ShowWindow(UIWindowType.SquareBlock_Play_Page);
            int finishedIndex = 0;
            // Sends the saved best for this level, or 0 if the level has never been finished.
            if (levelFinishedModel.finishedDict.ContainsKey(currentLevel))
            {
                finishedIndex = levelFinishedModel.finishedDict[currentLevel];
            }
            Messenger<bool>.Broadcast(MessageDefines.SwitchRestoreSquareBlocksButton, false);
            Messenger<SquareLevelModel, int>.Broadcast(MessageDefines.OnStartNewLevel, info, finishedIndex);
        }
    }
}
