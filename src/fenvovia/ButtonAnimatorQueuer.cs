using System.Collections;
using UnityEngine;

namespace fenvovia
{
    /// <summary>
    /// Plays the entry animation of the buttons under this object one after another, from the
    /// first child down. Inactive children and children without an Animator are skipped.
    /// </summary>
    public class ButtonAnimatorQueuer : MonoBehaviour
    {
        [SerializeField] private string stateName = "Open";
        [SerializeField] private float interval = 0.05f;

        public void TriggerAnimator()
        {
            StopAllCoroutines();
            StartCoroutine(PlayInTurn());
        }

        private IEnumerator PlayInTurn()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                Animator animator = child.GetComponent<Animator>();
                if (!child.gameObject.activeSelf || animator == null)
                    continue;
                animator.Play(stateName, -1, 0f);
                yield return new WaitForSeconds(interval);
            }
        }
    }
}
