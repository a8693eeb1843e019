/*
 * Scene name constants; ScenesManager loads the scene named by MAIN.
 */
using UnityEngine;

public class ScenesDefine : MonoBehaviour {

    public const string MAIN = "Main";

}
