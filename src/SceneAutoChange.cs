using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Measures how far the screen's aspect differs from the CanvasScaler's reference. Without a
/// CanvasScaler the scale stays 1.
/// </summary>
public class SceneAutoChange : MonoBehaviour
{
    CanvasScaler canvas;

    [SerializeField]
    RectTransform[] rootPanels;

    float changeScale = 1f;

    // Use this for initialization
    void Start()
    {
        int width = Screen.width;
        int heigth = Screen.height;

        canvas = transform.GetComponent<CanvasScaler>();

        if (canvas != null)
        {
            //根据当前分辨率与设定分辨率的比值确定当前显示模式应该是哪种模式
            float screenRatio = (float)width / heigth;
            float targetRatio = canvas.referenceResolution.x / canvas.referenceResolution.y;

            // A screen wider than the reference matches its height, a narrower or equal one its width.
            if (targetRatio / screenRatio < 1)
            {
                canvas.matchWidthOrHeight = 1;
            }
            else
            {
                canvas.matchWidthOrHeight = 0;
            }

            // Screen aspect divided by reference aspect. For example, 1080x2160 (0.5) against
            // 1080x1920 (0.5625) gives about 0.889.
            changeScale = (float)width / heigth / targetRatio;
        }

        AdaptScreen();
    }

    void AdaptScreen()
    {
    }

    public float GetChangeScale()
    {
        return changeScale;
    }
}
