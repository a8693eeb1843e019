// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are not files; the host
// registers the scenes of the build, each as the code that creates its root objects. Loading a
// scene destroys the root objects that DontDestroyOnLoad did not keep, at the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly List<(string name, Action create)> buildScenes = new List<(string, Action)>();

        /// <summary>Adds a scene to the build; create makes its root objects.</summary>
        public static void AddToBuild(string name, Action create) => buildScenes.Add((name, create));

        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            int index = buildScenes.FindIndex(s => s.name == sceneName);
            if (index < 0)
            {
                Debug.LogError("No scene named '" + sceneName + "' is in this build.");
                return null;
            }
            bool loaded = false;
            var op = new AsyncOperation { done = () => loaded };
            Runtime.AtEndOfFrame(() =>
            {
                Runtime.UnloadScene();
                buildScenes[index].create();
                loaded = true;
            });
            return op;
        }
    }
}
