/*
 * Loads one-stroke drawing levels from a text resource, keeps players' finished levels in
 * PlayerPrefs, and starts a chosen level. Init must run first: LoadText fills the level list and
 * the level count, and LoadFinishedData restores the saved progress. Each non-empty line of the
 * file becomes one OneLineLevelModel, held in file order. StartPlayLevel opens the one-line page
 * and broadcasts that level's model to listeners. SaveFinishedData only marks a level as finished;
 * the best value it is given is not stored.
 */
using System.Collections.Generic;
using UnityEngine;

namespace fenvovia
{
    public class OneLineLevelManager : BaseLevelIndexManager
    {
        private List<OneLineLevelModel> gameInfo = new List<OneLineLevelModel>();
        private LevelFinishedModel levelFinishedModel = new LevelFinishedModel();
        /// <summary>
        /// Multiplier applied to both coordinates of every point read from the level file.
        /// </summary>
        private const float DATA_SCALE = 2.78f;

        public OneLineLevelManager()
        {
        }

        public override void Init()
        {
            LoadText(levelFile);
            LoadFinishedData();
        }

        public void LoadText(string fileName)
        {
            totalLevel = 0;
            TextAsset contentText = Resources.Load<TextAsset>("LevelData/OneLine/" + fileName);
            // Splitting on each newline character means a "\r\n" ending leaves empty entries,
            // which the IsNullOrEmpty check below skips.
            string[] readlines = contentText.text.Split(System.Environment.NewLine.ToCharArray());
            foreach (string readline in readlines)
            {
                if (string.IsNullOrEmpty(readline))
                {
                    continue;
                }
                // Points are separated by ';' and read as "x,y" or "x,y,type"; the type is read
                // only for points after the first. For example, "0,0;1,0,2;0,0,1" gives positions
                // (0,0) and (2.78,0), bestPath [0,1,0], lineType [2,1], DrawLine (0,1) and (1,0),
                // PointCount 2 and LineCount 2.
                string[] points = readline.Split(';');
                OneLineLevelModel data = new OneLineLevelModel();
                for (int i = 0; i < points.Length; i++)
                {
                    string[] coords = points[i].Split(',');
                    Vector2 pos = new Vector2(float.Parse(coords[0]) * DATA_SCALE, float.Parse(coords[1]) * DATA_SCALE);

                    // A point that is visited more than once is stored only once; bestPath still
                    // records each visit by its index.
                    if (!data.position.Contains(pos))
                    {
                        data.position.Add(pos);
                    }

                    if (i != 0)
                    {
                        data.lineType.Add(int.Parse(coords[2]));
                    }

                    int pointIndex = data.position.IndexOf(pos);
                    data.bestPath.Add(pointIndex);
                }

                for (int i = 0; i < data.bestPath.Count - 1; i++)
                {
                    // Each segment is stored as a Vector2 whose x and y hold the start and end
                    // indices into position, not coordinates.
                    data.DrawLine.Add(new Vector2(data.bestPath[i], data.bestPath[i + 1]));
                }
                data.PointCount = data.position.Count;
                data.LineCount = data.DrawLine.Count;

                totalLevel++;
                gameInfo.Add(data);
            }
        }
        public override void StartPlayLevel(int index)
        {
            base.StartPlayLevel(index);
            UIManager.Instance.ShowWindow(UIWindowType.OneLine_Page);
            // currentLevel is 1-based, so level N reads gameInfo[N - 1].
            if (currentLevel <= gameInfo.Count)
            {
                OneLineLevelModel gameData = gameInfo[currentLevel - 1];
                // The start message always sends 0 here, whatever has been saved for this level.
                int finishIndex = 0;
                Messenger<bool>.Broadcast(MessageDefines.SwitchRestoreSquareBlocksButton, false);
                Messenger<OneLineLevelModel, int>.Broadcast(MessageDefines.OnStarOneLine, gameData, finishIndex);
            }
        }

        public override Dictionary<int, int> GetFinishedDict()
        {
            return levelFinishedModel.finishedDict;
        }

        private void LoadFinishedData()
        {
            var data = PlayerPrefs.GetString(finishedFile);
            levelFinishedModel = LevelFinishedModel.FromJson(data);
            // Falls back to an empty record when FromJson returns null, so finishedDict can be
            // used at once.
            if (levelFinishedModel == null)
                levelFinishedModel = new LevelFinishedModel();
        }

        public override void SaveFinishedData(int finishLevel, int best)
        {
            if (finishLevel < 1)
            {
                return;
            }

            // Levels below 1 are ignored. A finished level is stored once with value 0, and any
            // later call for it leaves that value unchanged.
            if (!levelFinishedModel.finishedDict.ContainsKey(finishLevel))
            {
                levelFinishedModel.finishedDict.Add(finishLevel, 0);
            }

            string data = levelFinishedModel.ToJson();
            PlayerPrefs.SetString(finishedFile, data);
            PlayerPrefs.Save();
        }
    }
}

public class OneLineLevelModel
{
    public int PointCount;
    public int LineCount;
    public List<Vector2> position = new List<Vector2>();
    public List<Vector2> DrawLine = new List<Vector2>();
    public List<int> bestPath = new List<int>();
    public List<int> lineType = new List<int>();
}
