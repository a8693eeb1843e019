using UnityEngine;
using UnityEngine.Events;

namespace fenvovia
{
    /// <summary>
    /// Runs action when the animation on this object reaches its end event.
    /// </summary>
    public class OnAnimationEnd : MonoBehaviour
    {
        public UnityAction action;

        /// <summary>
        /// Called by the animation event at the end of the clip.
        /// </summary>
        public void AnimationEnd()
        {
            if (action != null)
            {
                action();
            }
        }
    }
}
