/*
 * Turns single-finger drags into swipe messages for the line game. Update watches only the first
 * touch: it records where the touch began and, each time the finger has moved more than
 * DETECTION_DISTANCE pixels from that point, broadcasts the dominant direction and measures again
 * from the current point, so one long drag can send several swipes. A cover-state message pauses
 * detection.
 */
using UnityEngine;

namespace fenvovia {
    public class HitLineInput : MonoBehaviour
    {
        /// <summary>
        /// Minimum drag in screen pixels before a swipe is reported.
        /// </summary>
        private const float DETECTION_DISTANCE = 100f;
        
        private Vector2 startPos = Vector2.zero;
        private Vector2 endPos = Vector2.zero;
        /// <summary>
        /// Set true again on every enable and switched by the cover message.
        /// </summary>
        private bool isCanInput = true;

        void OnEnable()
        {
            isCanInput = true;
            Messenger<bool>.AddListener(MessageDefines.OnChangePlayWindowCoverState, OnPlayWindowStateChange);
        }

        void OnDisable()
        {
            Messenger<bool>.RemoveListener(MessageDefines.OnChangePlayWindowCoverState, OnPlayWindowStateChange);
        }

        /// <summary>
        /// A covered play window pauses swipe detection; uncovering resumes it.
        /// </summary>
        private void OnPlayWindowStateChange(bool isCover)
        {
            if (isCover)
            {
                isCanInput = false;
            }
            else
            {
                isCanInput = true;
            }
        }

        private bool CanInput
        {
            get
            {
                return isCanInput;
            }
        }

        private void Update()
        {
            if (!CanInput)
            {
                return;
            }
            if (Input.touches.Length < 1)
            {
                return;
            }

            // Only the first touch is tracked; a new touch resets both points.
            if (Input.touches[0].phase == TouchPhase.Began)
            {
                endPos = startPos = Input.touches[0].position;
            }
            else if (Input.touches[0].phase == TouchPhase.Moved)
            {
                endPos = Input.touches[0].position;
                Vector2 direction = endPos - startPos;
                if (direction.magnitude > DETECTION_DISTANCE)
                {
                    // Restarting from the current position lets a continued drag report another
                    // swipe after a further 100 pixels.
                    endPos = startPos = Input.touches[0].position;
                    // The larger axis wins, and equal parts count as horizontal; a drag of (60,
                    // -90) has length about 108 and gives DOWN.
                    if (Mathf.Abs(direction.y) > Mathf.Abs(direction.x))
                    {
                        if (direction.y > 0)
                        {
                            //向上
                            Messenger<HitLineInputStatus>.Broadcast(MessageDefines.OnHitLineInput, HitLineInputStatus.UP);
                        }
                        else
                        {
                            //向下
                            Messenger<HitLineInputStatus>.Broadcast(MessageDefines.OnHitLineInput, HitLineInputStatus.DOWN);
                        }
                    }
                    else
                    {
                        if (direction.x > 0)
                        {
                            //向右
                            Messenger<HitLineInputStatus>.Broadcast(MessageDefines.OnHitLineInput, HitLineInputStatus.RIGHT);
                        }
                        else
                        {
                            //向左
                            Messenger<HitLineInputStatus>.Broadcast(MessageDefines.OnHitLineInput, HitLineInputStatus.LEFT);
                        }
                    }
                }
            }
        }
    }
}
