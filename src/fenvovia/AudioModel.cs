using System;
using System.Collections.Generic;
using UnityEngine;

namespace fenvovia
{
    /// <summary>
    /// 描述声音对象Data
    /// </summary>
    [Serializable]
    public class AudioModel
    {
        /// <summary>
        /// Maps a sound type to the path of its asset.
        /// </summary>
        [SerializeField]
        public AudioType audioType;

        [SerializeField]
        public string audioPath;
    }

    /// <summary>
    /// Audio model list.
    /// </summary>
    [Serializable]
    public class AudioModelList
    {
        /// <summary>
        /// Gets or sets the audio list.
        /// </summary>
        /// <value>The audio list.</value>
        [SerializeField]
        public List<AudioModel> audioList = new List<AudioModel>();
    }
}
