using UnityEngine;

namespace fenvovia
{
    /// <summary>
    /// The game's save layer over PlayerPrefs.
    /// </summary>
    public class CustomPlayerPrefs : Singleton<CustomPlayerPrefs>
    {
        /// <summary>
        /// Writes the preferences to disk.
        /// </summary>
        public void SaveToDisk(bool force)
        {
            PlayerPrefs.Save();
        }
    }
}
