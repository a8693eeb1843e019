using System.Collections.Generic;
using UnityEngine;

public class SquareLevelModel
{
    public int level;

    /// <summary>
    /// When loaded from file, this equals the number of entries in data.
    /// </summary>
    public int linePair;

    /// <summary>
    /// 格子的边长
    /// </summary>
    public int side;


    /// <summary>
    /// 每一条线的数据
    /// </summary>
    public List<List<int>> data;
}
