using System.Collections.Generic;
using UnityEngine;

namespace fenvovia
{
    /// <summary>
    /// One picked level: its style and its 1-based level number within that style.
    /// </summary>
    public class RandomLevelModel
    {
        public LevelStyle levelStyle;
        public int level;

        public RandomLevelModel(LevelStyle levelStyle, int level)
        {
            this.levelStyle = levelStyle;
            this.level = level;
        }
    }
    public class LevelRandomer
    {
        private const int RANDOM_COUNT = 50;

        private List<RandomLevelModel> models = new List<RandomLevelModel>();

        /// <summary>
        /// Results depend only on the seed, because Unity's global random state is seeded here and
        /// the previous state restored after.
        /// </summary>
        public static List<RandomLevelModel> GetRandomLevels(int seed)
        {
            var oldState=Random.state;
            Random.InitState(seed);
            // Five tiers are built, each mixing the four styles of that tier, and each tier is
            // shuffled on its own so tier order stays 1 to 5.
            List<RandomLevelModel> fill_1 = new List<RandomLevelModel>();
            fill_1.AddRange(RandomLevel(LevelStyle.Fill_Level_1));
            fill_1.AddRange(RandomLevel(LevelStyle.Line_Style_1));
            fill_1.AddRange(RandomLevel(LevelStyle.Rolling_Level_1));
            fill_1.AddRange(RandomLevel(LevelStyle.Oneline_Level_1));
            List<RandomLevelModel> fill_2 = new List<RandomLevelModel>();
            fill_2.AddRange(RandomLevel(LevelStyle.Fill_Level_2));
            fill_2.AddRange(RandomLevel(LevelStyle.Line_Style_2));
            fill_2.AddRange(RandomLevel(LevelStyle.Rolling_Level_2));
            fill_2.AddRange(RandomLevel(LevelStyle.Oneline_Level_2));
            List<RandomLevelModel> fill_3 = new List<RandomLevelModel>();
            fill_3.AddRange(RandomLevel(LevelStyle.Fill_Level_3));
            fill_3.AddRange(RandomLevel(LevelStyle.Line_Style_3));
            fill_3.AddRange(RandomLevel(LevelStyle.Rolling_Level_3));
            fill_3.AddRange(RandomLevel(LevelStyle.Oneline_Level_3));
            List<RandomLevelModel> fill_4 = new List<RandomLevelModel>();
            fill_4.AddRange(RandomLevel(LevelStyle.Fill_Level_4));
            fill_4.AddRange(RandomLevel(LevelStyle.Line_Style_4));
            fill_4.AddRange(RandomLevel(LevelStyle.Rolling_Level_4));
            fill_4.AddRange(RandomLevel(LevelStyle.Oneline_Level_4));
            List<RandomLevelModel> fill_5 = new List<RandomLevelModel>();
            fill_5.AddRange(RandomLevel(LevelStyle.Fill_Level_5));
            fill_5.AddRange(RandomLevel(LevelStyle.Line_Style_5));
            fill_5.AddRange(RandomLevel(LevelStyle.Rolling_Level_5));
            fill_5.AddRange(RandomLevel(LevelStyle.Oneline_Level_5));
            List<RandomLevelModel> temp = new List<RandomLevelModel>();
            temp.AddRange(RandomList(fill_1));
            temp.AddRange(RandomList(fill_2));
            temp.AddRange(RandomList(fill_3));
            temp.AddRange(RandomList(fill_4));
            temp.AddRange(RandomList(fill_5));
            // Puts back the earlier state, so other random callers go on where they were.
            Random.state = oldState;
            return temp;
        } 

        /// <summary>
        /// Picks up to RANDOM_COUNT distinct level numbers from 1..totalLevel without repetition; a
        /// style with 120 levels gives 50, one with 30 gives all 30, and zero gives none.
        /// </summary>
        private static List<RandomLevelModel> RandomLevel(LevelStyle levelStyle)
        {
            List<int> leveList = new List<int>();
            List<RandomLevelModel> list = new List<RandomLevelModel>();
            var totalLevel = MonoSingleton<LevelStyleManager>.Instance.GetLevelIndexManager(levelStyle).totalLevel;

            for (int j = 1; j <= totalLevel; j++)
            {
                leveList.Add(j);
            }
            var random = Mathf.Min(RANDOM_COUNT, leveList.Count);
            for (int j = 0; j < random; j++)
            {
                var temp = Random.Range(0, leveList.Count);
                list.Add(new RandomLevelModel(levelStyle, leveList[temp]));
                leveList.RemoveAt(temp);
            }

            return list;
        }

        /// <summary>
        /// Empties the passed list while building a shuffled copy, so callers must not reuse the
        /// input.
        /// </summary>
        private static List<T> RandomList<T>(List<T> list)
        {
            List<T> temp = new List<T>();
            var count = list.Count;
            for (int j = 0; j < count; j++)
            {
                var r = Random.Range(0, list.Count);
                temp.Add(list[r]);
                list.RemoveAt(r);
            }
            return temp;
        }


    }
}
