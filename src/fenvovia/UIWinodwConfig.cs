/*
 * Editor-creatable asset listing window definitions that UIManager loads from Resources into its
 * type lookup.
 */
using System.Collections.Generic;
using UnityEngine;

namespace fenvovia
{
    [CreateAssetMenu(menuName = "Config/UIWindow")]
    public class UIWinodwConfig : ScriptableObject
    {
        public List<UIWindowModel> uiWindowConfig;//窗口信息的列表
    }
}
