/*
 * Shows one step marker: exactly one of the passed or not-passed images, plus the lizi object when
 * shining is asked for. SettlementProcessController passes (true, true) for the current step.
 */
using UnityEngine;

using UnityEngine.UI;

public class SettlementProcessImageController : MonoBehaviour
{
    [SerializeField]
    private Image passed;
    [SerializeField]
    private Image nopass;
    [SerializeField]
    private GameObject lizi;

    /// <summary>
    /// isPass only chooses which image is enabled. isShinning only toggles lizi, independently of
    /// isPass.
    /// </summary>
    public void SetImage(bool isPass, bool isShinning)
    {
        if (isPass)
        {
            passed.enabled = true;
            nopass.enabled = false;
        }
        else
        {
            passed.enabled = false;
            nopass.enabled = true;
        }

        if (isShinning)
        {
            lizi.SetActive(true);
        }
        else
        {
            lizi.SetActive(false);
        }
    }
}
