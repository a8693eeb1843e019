/*
 * Abstract base for grid managers that build a level's blocks and draw lines by index. It keeps
 * blocks by id in blockDictionary, and GetBlock returns null for an unknown id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class FillBlockManager : MonoBehaviour
{
    [SerializeField]
    protected BaseBlock block;
    protected Dictionary<int, BaseBlock> blockDictionary = new Dictionary<int, BaseBlock>();
    protected Dictionary<int, int> targetImage = new Dictionary<int, int>();


    public virtual BaseBlock GetBlock(int id)
    {
        if(!blockDictionary.ContainsKey(id))
        {
            return null;
        }
        return blockDictionary[id];
    }
    public abstract void InitBlock(FillLevelModel levelModel,int best);

    public abstract void Line(int index);

}
