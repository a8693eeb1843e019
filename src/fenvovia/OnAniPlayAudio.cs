using UnityEngine;
using UnityEngine.Events;

namespace fenvovia
{
    /// <summary>
    /// Runs action when the animation on this object reaches its sound event.
    /// </summary>
    public class OnAniPlayAudio : MonoBehaviour
    {
        public UnityAction action;

        /// <summary>
        /// Called by the animation event where the sound plays.
        /// </summary>
        public void PlayAudio()
        {
            if (action != null)
            {
                action();
            }
        }
    }
}
