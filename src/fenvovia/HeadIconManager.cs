/*
 * Keeps a sprite cache of head icons keyed by preset name ("1" to "6"), by "FacebookIcon" or by
 * web URL, and hands icons out directly or through a callback. At Start a coroutine resolves the
 * player's own icon from the "SettingIcon" preference, falling back to preset 1. LoadHeadIcon
 * resolves any key from the cache, the preset resources or an http download, and otherwise returns
 * the default icon. GetNameString derives a display name from a saved preference or the server
 * user name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace fenvovia
{
    public class HeadIconManager : MonoSingleton<HeadIconManager>
    {
        private Sprite selfIcon;

        /// <summary>
        /// Keys that can be loaded from the UserIcons resource folder.
        /// </summary>
        private List<string> presetIcons = new List<string>()
        {
            "1","2","3","4","5","6"
        };
        Dictionary<string, Sprite> headIconDicts = new Dictionary<string, Sprite>();

        // Use this for initialization
        void Start()
        {
            StartCoroutine(LoadSelfHeadIcon());
        }

        private IEnumerator LoadSelfHeadIcon()
        {
            // The default icon stays as selfIcon whenever the preference is empty, unknown or
            // fails to load. It is cached under "1".
            selfIcon = GetDefaultHeadIcon();
            if (!headIconDicts.ContainsKey("1"))
            {
                headIconDicts.Add("1", selfIcon);
            }
            string iconStr = PlayerPrefs.GetString("SettingIcon");
            if (iconStr == "FacebookIcon")
            {
                if (headIconDicts.ContainsKey(iconStr))
                {
                    selfIcon = headIconDicts[iconStr];
                    yield break;
                }
                // The "FacebookIcon" choice reads 1.png from persistentDataPath rather than
                // downloading from a URL.
                var www = new WWW("file://" + Application.persistentDataPath + "/1.png");
                yield return www;
                if (www.isDone && www.error == null)
                {
                    // Each read of www.texture makes a new texture, so it is read once.
                    var texture = www.texture;
                    var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    // Cached only when the read succeeded; a failed read keeps the default icon.
                    headIconDicts.Add(iconStr, sprite);
                    selfIcon = sprite;
                }
                www.Dispose();
            }
            else if (presetIcons.Contains(iconStr))
            {
                if (headIconDicts.ContainsKey(iconStr))
                {
                    selfIcon = headIconDicts[iconStr];
                    yield break;
                }

                Sprite sprite = ResourceUtils.GetSprite(string.Format("UserIcons/{0}", iconStr));
                headIconDicts.Add(iconStr, sprite);
                selfIcon = sprite;
            }
        }
        //本地查找
        public Sprite GetLocalHeadIcon(string url)
        {
            if (headIconDicts.ContainsKey(url))
            {
                return headIconDicts[url];
            }
            return null;
        }

        /// <summary>
        /// Runs the coroutine on loadObj, so the load stops if that object is disabled or destroyed
        /// before it finishes. The other overload runs it on this singleton.
        /// </summary>
        public void LoadHeadIcon(MonoBehaviour loadObj, string url, UnityAction<Sprite> loadedFunc)
        {
            loadObj.StartCoroutine(LoadTexture(url, loadedFunc));
        }

        public void LoadHeadIcon(string url, UnityAction<Sprite> loadedFunc)
        {
            StartCoroutine(LoadTexture(url, loadedFunc));
        }

        public Sprite GetDefaultHeadIcon()
        {
            return ResourceUtils.GetSprite("UserIcons/1");
        }


        public Sprite GetSelfHeadIcon()
        {
            return selfIcon;
        }

        public string GetSelfCurrentHeadIconUrl()
        {
            // Both lookups default to "1", the default preset key.
            string iconString = PlayerPrefs.GetString("SettingIcon", "1");
            if (iconString == "FacebookIcon")
            {
                return PlayerPrefs.GetString("SettingFBIconUrl", "1");
            }
            return iconString;
        }

        public void SetSelfHeadIcon(Sprite sprite)
        {
            selfIcon = sprite;
        }

        //获取userName
        public string GetNameString()
        {
            string name = PlayerPrefs.GetString("SettingUserName");
            if (string.IsNullOrEmpty(name))
            {
                name = MonoSingleton<ServerGameData>.Instance.user.UserName;
                // Server names longer than 10 characters keep only their last 10 behind a prefix.
                // Example: "abcdefghijkl" (12 characters) gives index 2, then "cdefghijkl", then
                // "linequest_cdefghijkl". Shorter names are returned unchanged.
                if (name.Length > 10)
                {
                    int index = name.Length - 10;
                    name = name.Substring(index, 10);
                    name = "linequest_" + name;
                }
            }
            return name;
        }

        private IEnumerator LoadTexture(string url, UnityAction<Sprite> loadedFunc)
        {
            // Cache hits call back before the first yield, so the callback runs inside
            // StartCoroutine, before LoadHeadIcon returns.
            if (headIconDicts.ContainsKey(url))
            {
                loadedFunc.Invoke(headIconDicts[url]);
                yield break;
            }
            if (presetIcons.Contains(url))
            {
                Sprite sprite = ResourceUtils.GetSprite(string.Format("UserIcons/{0}", url));
                if (!headIconDicts.ContainsKey(url))
                {
                    headIconDicts.Add(url, sprite);
                }
                loadedFunc.Invoke(sprite);
            }
            else if (!string.IsNullOrEmpty(url) && url.StartsWith("http"))
            {
                // Only keys starting with "http" are downloaded. A failed download calls back with
                // the default icon and caches nothing.
                WWW www = new WWW(url);
                yield return www;
                // Each read of www.texture makes a new texture, so it is read once.
                Texture2D texture = www.isDone && www.error == null ? www.texture : null;
                if (texture != null)
                {
                    Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    Debug.Log(texture.width + "   " + texture.height);
                    if (!headIconDicts.ContainsKey(url))
                    {
                        headIconDicts.Add(url, sprite);
                    }
                    loadedFunc.Invoke(sprite);
                }
                else
                {
                    loadedFunc.Invoke(GetDefaultHeadIcon());
                }
                www.Dispose();
            }
            else
            {
                // Any other key, including an empty one, gets the default icon and is not cached.
                loadedFunc.Invoke(GetDefaultHeadIcon());
            }
        }
    }
}
