/*
 * Data shapes for the rankings. RankModel is one entry and orders entries by level, then by
 * activity date. Rank holds a list plus the player's own entry and sorts them to find the player's
 * 1-based position. RankNotify is the player data sent with a rank request.
 */
using System;
using System.Collections.Generic;

namespace fenvovia
{
    public class RankModel : IComparable
    {
        public string userId { get; set; }
        public string userName { get; set; }
        public string userLogo { get; set; }
        public int level { get; set; }
        public int isVip { get; set; }
        public string activeDate { get; set; }

        /// <summary>
        /// Higher level compares greater, and at equal level the earlier activeDate compares
        /// greater, so it wins ties. Example: levels 8 and 5 give 3.
        /// </summary>
        public int CompareTo(object obj)
        {
            RankModel otherModel = (RankModel)obj;
            if (level == otherModel.level)
            {
                DateTime t1 = Convert.ToDateTime(activeDate);
                DateTime t2 = Convert.ToDateTime(otherModel.activeDate);
                if (t1 < t2)//ActiveDate 日期在前的靠前
                    return 1;
                else if (t1 > t2)//ActiveDate 日期在后的靠后
                    return -1;
                return 0;
            }
            return level - otherModel.level;
        }
    }

    public class Rank
    {
        public List<RankModel> rankList;
        public RankModel userRank;
        int selfRank;

        public void RankOrder()
        {
            // Contains compares references, so when the reply holds the player as a separate
            // object, the entry with the same userId is swapped for userRank; otherwise userRank
            // is appended.
            if (!rankList.Contains(userRank))
            {
                for (int i = 0; i < rankList.Count; i++)
                {
                    if (userRank.userId == rankList[i].userId)
                    {
                        rankList[i] = userRank;
                        break;
                    }
                }
            }

            if (!rankList.Contains(userRank))
            {
                rankList.Add(userRank);
            }

            rankList.Sort((RankModel x, RankModel y) =>
            {
                // Negating CompareTo sorts descending: highest level first, and earlier date first
                // on ties.
                return -(x.CompareTo(y));
            });

            selfRank = rankList.IndexOf(userRank) + 1;
        }

        public int GetSelfRank()
        {
            return selfRank;
        }
    }

    public class RankNotify
    {
        public RankNotify(int level, int isVip, string logo, string userName)
        {
            this.level = level;
            this.isVip = isVip;
            this.userLogo = logo;
            this.userName = userName;
        }
        public int level { get; set; }
        public int isVip { get; set; }
        public string userLogo { get; set; }
        public string userName { get; set; }
    }
}
