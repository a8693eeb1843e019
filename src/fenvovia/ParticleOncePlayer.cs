/*
 * Shows its GameObject on Play and, when duration is positive, hides it again after duration
 * seconds.
 */
using System.Collections;
using UnityEngine;

namespace fenvovia
{
	public class ParticleOncePlayer : MonoBehaviour
	{
		[SerializeField] private float duration;

		public void Play()
		{
			this.gameObject.SetActive(true);
			if (duration > 0f)
			{
				// Each Play cancels any pending hide, so the timer restarts.
				StopAllCoroutines();
				StartCoroutine(Stop());
			}
		}

		IEnumerator Stop()
		{
			yield return new WaitForSeconds(duration);
			this.gameObject.SetActive(false);
		}
	}
}
