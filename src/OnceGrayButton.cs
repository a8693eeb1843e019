/*
 * Switches a button between clickable and greyed-out states by toggling the Button component and a
 * mask object in opposite directions; the listener methods pass straight through to its onClick
 * event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class OnceGrayButton : MonoBehaviour
{
    [SerializeField] private Button button;
    [SerializeField] private GameObject mask;

    public void Enable()
    {
        button.enabled = true;
        mask.SetActive(false);
    }

    public void Disable()
    {
        // Only the Button component is turned off, not its GameObject, so the button stays visible
        // under the mask.
        button.enabled = false;
        mask.SetActive(true);
    }

    public void AddButtonListener(UnityAction call)
    {
        button.onClick.AddListener(call);
    }

    public void RemoveButtonListener(UnityAction call)
    {
        button.onClick.RemoveListener(call);
    }

    public void RemoveButtonAllListener()
    {
        button.onClick.RemoveAllListeners();
    }
}
