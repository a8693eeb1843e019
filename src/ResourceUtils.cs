/*
 * Static helpers that load assets from Unity's Resources folders by putting a fixed subfolder in
 * front of the name, so GetSprite("coin") loads "Sprites/coin". Each returns what Resources.Load
 * gives, which is null when no asset of that type exists at the path.
 */
using UnityEngine;

public class ResourceUtils
{
    private const string BUTTON = "Button/";

    private const string SPRIT = "Sprites/";

    private const string WINDOW = "Window/";

    private const string ANIMATOR = "Animator/";

    private const string PREFAB = "Prefab/";

    public static GameObject GetButton(string name)
    {
        GameObject go = Resources.Load<GameObject>(BUTTON + name);
        return go;
    }

    public static Sprite GetSprite(string name)
    {
        Sprite res = Resources.Load<Sprite>(SPRIT + name);
        return res;
    }

    public static RuntimeAnimatorController GetAnimatorController(string name)
    {
        RuntimeAnimatorController res = Resources.Load<RuntimeAnimatorController>(ANIMATOR + name);
        return res;
    }

    public static GameObject GetPrefab(string name)
    {
        GameObject go = Resources.Load<GameObject>(PREFAB + name);
        return go;
    }
}
