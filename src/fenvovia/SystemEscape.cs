/*
 * Each frame, an Escape press (also Android's back button) becomes an OnClickSystemEscape
 * broadcast if a listener exists.
 */
using UnityEngine;

namespace fenvovia
{
    public class SystemEscape : MonoBehaviour
    {
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) &&
                Messenger.CheckListener(MessageDefines.OnClickSystemEscape))
            {
                Messenger.Broadcast(MessageDefines.OnClickSystemEscape);
            }
        }
    }
}
