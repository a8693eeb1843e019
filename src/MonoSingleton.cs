/*
 * Gives each subclass one shared component, found lazily: the first read of Instance searches
 * loaded objects for T and, only if none exists, adds T to a GameObject named after the type
 * (creating that object if needed) and keeps it across scene loads.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour
        where T : MonoSingleton<T>
{
    protected static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                T[] listComponent = FindObjectsOfType<T>();

                // When several copies exist, the one already found is kept and nothing is created.
                if (listComponent.Length > 1)
                    return instance;

                if (instance == null)
                {
                    string goName = typeof(T).Name;
                    GameObject go = GameObject.Find(goName);
                    if (go == null)
                    {
                        go = new GameObject(goName);
                    }
                    instance = go.AddComponent<T>();
                    DontDestroyOnLoad(go);
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Makes sure the instance exists; reading Instance creates it.
    /// </summary>
    public void CheckExist()
    {
    }
}
