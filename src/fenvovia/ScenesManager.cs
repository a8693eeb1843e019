/*
 * Switches to the main scene: LoadMainScene closes all windows and marks the serialized singleton
 * object to survive the load. A coroutine then polls the async load each frame and invokes the
 * callback when it is done.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace fenvovia
{
    public class ScenesManager : MonoSingleton<ScenesManager>
    {
        [SerializeField]
        GameObject singleton;
        public void LoadMainScene(UnityAction callback)
        {
            MonoSingleton<UIManager>.Instance.CloseAllWindow(false);
            DontDestroyOnLoad(singleton);
            StartCoroutine(LoadAsynchronously(ScenesDefine.MAIN, callback));
        }

        IEnumerator LoadAsynchronously(string sceneName, UnityAction callback)
        {
            AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);
            while (!operation.isDone)
            {
                yield return null;
            }
            // The callback must not be null, since Invoke is called on it directly.
            callback.Invoke();
        }
    }
}
