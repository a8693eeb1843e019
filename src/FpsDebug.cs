/*
 * Shows the frame rate by counting frames and dividing by the elapsed time every 0.2 seconds or
 * more; for example, 12 frames over 0.2 s gives 60.
 */
using UnityEngine;
using UnityEngine.UI;

public class FpsDebug : MonoBehaviour 
{
    [SerializeField] private Text fps;
    private float currentTime;
    private float lateTime;
    private float framesNum;

    private float fpsTime;

    void Update () 
    {
        currentTime += Time.deltaTime;
        framesNum++;

        if(currentTime - lateTime >= 0.2f)
        {
            fpsTime = framesNum / (currentTime - lateTime);
            lateTime = currentTime;

            framesNum = 0;
            fps.text = ((int)fpsTime).ToString();
        }

    }
}
