/*
 * Level identifiers in blocks: each block fixes its first value, and the members after it count up
 * by one.
 */
using UnityEngine;

namespace fenvovia
{
    public enum LevelStyle
    {
        /// <summary>
        /// None is 0 and is the default value; no other member is 0.
        /// </summary>
        None,

        /// <summary>
        /// Listed early but valued 9901 and 9902, above every other block.
        /// </summary>
        Line_Test_1 = 9901,
        Line_Test_2 = 9902,

        /// <summary>
        /// Set back to 1 explicitly; without it Line_Style_1 would follow Line_Test_2 as 9903. The
        /// block runs 1 to 10.
        /// </summary>
        Line_Style_1 = 1,
        Line_Style_2,
        Line_Style_3,
        Line_Style_4,
        Line_Style_5,
        Line_Style_6,
        Line_Style_7,
        Line_Style_8,
        Line_Style_9,
        Line_Style_10,


        /// <summary>
        /// Fill_Level_1 is 101, so Fill_Level_20 is 120.
        /// </summary>
        Fill_Level_1 = 101,
        Fill_Level_2,
        Fill_Level_3,
        Fill_Level_4,
        Fill_Level_5,
        Fill_Level_6,
        Fill_Level_7,
        Fill_Level_8,
        Fill_Level_9,
        Fill_Level_10,
        Fill_Level_11,
        Fill_Level_12,
        Fill_Level_13,
        Fill_Level_14,
        Fill_Level_15,
        Fill_Level_16,
        Fill_Level_17,
        Fill_Level_18,
        Fill_Level_19,
        Fill_Level_20,


        /// <summary>
        /// Rolling levels run from 201 to 210.
        /// </summary>
        Rolling_Level_1 = 201,
        Rolling_Level_2,
        Rolling_Level_3,
        Rolling_Level_4,
        Rolling_Level_5,
        Rolling_Level_6,
        Rolling_Level_7,
        Rolling_Level_8,
        Rolling_Level_9,
        Rolling_Level_10,

        /// <summary>
        /// Oneline levels run from 301 to 310.
        /// </summary>
        Oneline_Level_1 = 301,
        Oneline_Level_2,
        Oneline_Level_3,
        Oneline_Level_4,
        Oneline_Level_5,
        Oneline_Level_6,
        Oneline_Level_7,    
        Oneline_Level_8,
        Oneline_Level_9,
        Oneline_Level_10,

        /// <summary>
        /// Floding levels are 501 and 502; no block starts at 401.
        /// </summary>
        Floding_Level_1 = 501,
        Floding_Level_2

    }
}
