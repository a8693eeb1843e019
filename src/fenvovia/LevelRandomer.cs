/*
 * Builds a repeatable level sequence from a seed. For each of five tiers, it draws up to 50
 * distinct level numbers from each of the Fill, Line, Rolling and Oneline styles of that tier. It
 * then shuffles each tier on its own and joins the tiers in order, so every tier-1 level comes
 * before any tier-2 level. Unity's global Random state is saved and restored around this work. The
 * same seed and the same level counts give the same list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace fenvovia
{
    /// <summary>
    /// Pairs a style with a level number; level numbers are 1-based.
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

        public static List<RandomLevelModel> GetRandomLevels(int seed)
        {
            // Seeding the global generator makes the result depend only on the seed and the level
            // counts. All draws must happen before the state is restored.
            var oldState=Random.state;
            Random.InitState(seed);
            List<RandomLevelModel> tier1 = new List<RandomLevelModel>();
            tier1.AddRange(RandomLevel(LevelStyle.Fill_Level_1));
            tier1.AddRange(RandomLevel(LevelStyle.Line_Style_1));
            tier1.AddRange(RandomLevel(LevelStyle.Rolling_Level_1));
            tier1.AddRange(RandomLevel(LevelStyle.Oneline_Level_1));
            List<RandomLevelModel> tier2 = new List<RandomLevelModel>();
            tier2.AddRange(RandomLevel(LevelStyle.Fill_Level_2));
            tier2.AddRange(RandomLevel(LevelStyle.Line_Style_2));
            tier2.AddRange(RandomLevel(LevelStyle.Rolling_Level_2));
            tier2.AddRange(RandomLevel(LevelStyle.Oneline_Level_2));
            List<RandomLevelModel> tier3 = new List<RandomLevelModel>();
            tier3.AddRange(RandomLevel(LevelStyle.Fill_Level_3));
            tier3.AddRange(RandomLevel(LevelStyle.Line_Style_3));
            tier3.AddRange(RandomLevel(LevelStyle.Rolling_Level_3));
            tier3.AddRange(RandomLevel(LevelStyle.Oneline_Level_3));
            List<RandomLevelModel> tier4 = new List<RandomLevelModel>();
            tier4.AddRange(RandomLevel(LevelStyle.Fill_Level_4));
            tier4.AddRange(RandomLevel(LevelStyle.Line_Style_4));
            tier4.AddRange(RandomLevel(LevelStyle.Rolling_Level_4));
            tier4.AddRange(RandomLevel(LevelStyle.Oneline_Level_4));
            List<RandomLevelModel> tier5 = new List<RandomLevelModel>();
            tier5.AddRange(RandomLevel(LevelStyle.Fill_Level_5));
            tier5.AddRange(RandomLevel(LevelStyle.Line_Style_5));
            tier5.AddRange(RandomLevel(LevelStyle.Rolling_Level_5));
            tier5.AddRange(RandomLevel(LevelStyle.Oneline_Level_5));
            // Only the order within a tier is shuffled; the order of the tiers stays fixed.
            List<RandomLevelModel> levels = new List<RandomLevelModel>();
            levels.AddRange(RandomList(tier1));
            levels.AddRange(RandomList(tier2));
            levels.AddRange(RandomList(tier3));
            levels.AddRange(RandomList(tier4));
            levels.AddRange(RandomList(tier5));
            // Puts back the earlier state, so other random callers go on where they were.
            Random.state = oldState;
            return levels;
        } 

        private static List<RandomLevelModel> RandomLevel(LevelStyle levelStyle)
        {
            List<int> leveList = new List<int>();
            List<RandomLevelModel> picked = new List<RandomLevelModel>();
            // Candidate levels are 1 through the manager's totalLevel.
            var totalLevel = MonoSingleton<LevelStyleManager>.Instance.GetLevelIndexManager(levelStyle).totalLevel;

            for (int j = 1; j <= totalLevel; j++)
            {
                leveList.Add(j);
            }
            // For example, with 30 levels all 30 are returned in random order, with 120 levels 50
            // distinct ones are returned, and with 0 levels the list is empty.
            var pickCount = Mathf.Min(RANDOM_COUNT, leveList.Count);
            for (int j = 0; j < pickCount; j++)
            {
                // The integer Random.Range excludes its maximum, so pick is always a valid index.
                // Removing the picked entry prevents duplicates.
                var pick = Random.Range(0, leveList.Count);
                picked.Add(new RandomLevelModel(levelStyle, leveList[pick]));
                leveList.RemoveAt(pick);
            }

            return picked;
        }

        /// <summary>
        /// Empties the list passed in by repeatedly removing a random element. The count is read
        /// first because the list shrinks inside the loop.
        /// </summary>
        private static List<T> RandomList<T>(List<T> list)
        {
            List<T> shuffled = new List<T>();
            var count = list.Count;
            for (int j = 0; j < count; j++)
            {
                var r = Random.Range(0, list.Count);
                shuffled.Add(list[r]);
                list.RemoveAt(r);
            }
            return shuffled;
        }


    }
}
