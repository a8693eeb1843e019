/*
 * Serializable wrapper holding the list of loading text entries.
 */
namespace fenvovia
{
    using System.Collections.Generic;
    using UnityEngine;

    public class LoadingTextList
    {
        [SerializeField]
        public List<LodingTextInfo> LoadingText_List;
    }
}
