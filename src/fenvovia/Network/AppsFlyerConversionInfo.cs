/*
 * Conversion details held as plain strings; as a struct, a default instance has every field null.
 */
using UnityEngine;

namespace fenvovia.Network
{
    public struct AppsFlyerConversionInfo
    {
        public string UserCategory;
        public string AFChannel;
        public string AFSiteId;
        public string CampaignID;
        public string Campaign;
        public string MediaSource;
        /// <summary>
        /// Stored as a string, not a bool.
        /// </summary>
        public string IsFirstLaunch;
    }
}
