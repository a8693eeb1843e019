/*
 * Holds VIP flags as integers read from server JSON; each bool accessor treats only the value 1 as
 * true.
 */
using UnityEngine;

public class VipModel
{
    public VipModel()
    {
    }

    public int isTrailed { get; set; }

    public int dailyReward { get; set; }

    public bool IsTrailed()
    {
        return isTrailed == 1;
    }

    public bool DailyReward()
    {
        return dailyReward == 1;
    }
}
