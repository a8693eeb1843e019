/*
 * Marks progress across an ordered list of step images, treating process as the 1-based current
 * step.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;
using LitJson;

public class SettlementProcessController : MonoBehaviour
{
    [SerializeField]
    private List<SettlementProcessImageController> images;

    public void SetProcess(int process)
    {
        for (int i = 0; i < images.Count; ++i)
        {
            // With process 3 and five images: indices 0 and 1 are passed, index 2 is passed and
            // shining, and 3 and 4 are not passed. Process 0 leaves every image not passed.
            if (process == i + 1)
            {
                images[i].SetImage(true, true);
            }
            else if (process > i)
            {
                images[i].SetImage(true, false);
            }
            else
            {
                images[i].SetImage(false, false);
            }
        }
    }
}
