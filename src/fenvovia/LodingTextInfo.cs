/*
 * Serializable entry pairing save and style names with a level style, level package name and total
 * level count.
 */
namespace fenvovia
{
    using UnityEngine;

    public class LodingTextInfo
    {
        [SerializeField]
        public string saveName;
        [SerializeField]
        public string styleName;
        [SerializeField]
        public LevelStyle style;
        [SerializeField]
        public string levelPackage;
        [SerializeField]
        public int totalLevel;
    }
}
