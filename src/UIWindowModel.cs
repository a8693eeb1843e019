/*
 * Serializable window records, each pairing a window type with a resource path and a display
 * style, plus a list wrapper used for JSON loading.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]//要序列化的东西
public class UIWindowModel
{
    [SerializeField]
    public UIWindowType windowType;

    [SerializeField]
    public string windowPath;

    [SerializeField]
    public UIWindowStyle windowStyle;
}

//从Json加载信息的model
public class UIWindowListJsonModel
{
    [SerializeField]
    public List<UIWindowModel> uiWindowModel_list;
}
