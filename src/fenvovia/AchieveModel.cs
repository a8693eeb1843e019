/*
 * Holds achievement data: a per-item model with repeat, reward and required counts, a progress
 * record that converts to and from a string, and a serializable list of the models. AchieveData's
 * string form is "type:gameType:progress:repeat", which GetAchieveDataToStr writes and the string
 * constructor reads back.
 */
using System.Collections.Generic;

namespace fenvovia
{
    /// <summary>
    /// 成就子项的数据
    /// </summary>
    public class AchiveDataModel
    {
        public int type;
        /// <summary>
        /// 重复的次数
        /// </summary>
        public int repeatNum;
        /// <summary>
        /// 奖励数量
        /// </summary>
        public int rewardNum;
        /// <summary>
        /// 完成所需的道具数量
        /// </summary>
        public int needNum;
    }


    /// <summary>
    /// 方块成就进度信息
    /// </summary>
    public class AchieveData
    {
        //完成数量 ＆＆ 已领取状态
        public int m_nType;

        //所在场景
        public int m_nGameType;

        //完成数量
        public int m_nProgressNum;

        //重复的次数
        public int m_nRepeatNum;

        /// <summary>
        /// Example: "3:1:40:2" sets 3, 1, 40 and 2, and an empty string or "-1" leaves every field
        /// 0. Fields are read in order, so "3:1" keeps 3 and 1, and the missing third part throws
        /// an exception that is caught and logged, leaving the last two fields 0; null also ends in
        /// a logged exception from Split.
        /// </summary>
        public AchieveData(string s)
        {
            try
            {
                if (s != string.Empty && s != "-1")
                {
                    string[] tempString = s.Split(':');
                    m_nType = int.Parse(tempString[0]);
                    m_nGameType = int.Parse(tempString[1]);
                    m_nProgressNum = int.Parse(tempString[2]);
                    m_nRepeatNum = int.Parse(tempString[3]);
                }
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError("成就进度解析Error" + e.Message);
            }
        }
        public AchieveData(int type, int gameType, int progressNum, int repeatNum)
        {
            m_nType = type;
            m_nGameType = gameType;
            m_nProgressNum = progressNum;
            m_nRepeatNum = repeatNum;
        }

        public string GetAchieveDataToStr()
        {
            string s = string.Empty;

            s = m_nType + ":" + m_nGameType + ":" + m_nProgressNum + ":" + m_nRepeatNum;

            return s;
        }
    }


    [System.Serializable]
    public class AchieveDataModelController
    {
        /// <summary>
        /// 每种成就对应道具在 编号中的范围：如:0~10000：主线   10001~20000：挑战
        /// 获得道具数据的同时获得道具的编号 再通过编号获得对应的成就对象，再调用达成
        /// </summary>
        [UnityEngine.SerializeField]
        public List<AchiveDataModel> m_listAchiveDataModel = new List<AchiveDataModel>();
    }
}
