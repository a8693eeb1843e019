/*
 * Drives a horizontal progress bar by hand. SetValue clamps a value to 0–1, resizes the fill image
 * from the fill area's left edge and slides the handle. DowTween animates a private value with
 * DOTween, and Update pushes each change into SetValue.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace fenvovia
{
	public class ProcessSlider : MonoBehaviour
	{
		[SerializeField] private Image fill;
		[SerializeField] private Image handle;
		[SerializeField] private RectTransform fillArea;
		private float fillHeight;
		private Vector3 fillStartPoint;
		private Vector3 handleStartPoint;
		private float handleMoveLength;
		private float value;
		private float cur_value;
		private float _offset;

		public void Awake()
		{
			cur_value = value = 0f;
			fillHeight = fill.rectTransform.sizeDelta.y;

			// Half the fill area's width left of x 0; the fill grows rightward from here.
			fillStartPoint = new Vector3(-fillArea.sizeDelta.x * 0.5f, 0f, 0f);
			handleStartPoint = handle.rectTransform.localPosition;
			// The handle travels twice its starting distance from x 0, e.g. starting at x -100 it
			// ends at x 100 at value 1.
			handleMoveLength = Mathf.Abs(handleStartPoint.x) * 2f;
		}

		/// <summary>
		/// The parameter shadows the field, so a direct call moves the visuals without changing the
		/// tweened value.
		/// </summary>
		public void SetValue(float value)
		{
			value = Mathf.Min(1f, value);
			value = Mathf.Max(0f, value);

			float width = fillArea.sizeDelta.x * value;
			fill.rectTransform.sizeDelta = new Vector2(width, fillHeight);
			// Centres the fill half its width past the start, e.g. area 400 and value 0.5 give
			// width 200 centred at -100.
			fill.rectTransform.localPosition = fillStartPoint + Vector3.right * width * 0.5f;

			width = handleMoveLength * value;
			handle.rectTransform.localPosition = handleStartPoint + Vector3.right * width;
		}

		private void Update()
		{
			if (value != cur_value)
			{
				cur_value = value;
				SetValue(cur_value);
			}
		}

		public void DowTween(float endValue, float duration, TweenCallback onComplete)
		{
			DOTween.To(() => value, x => value = x, endValue, duration).SetEase(Ease.Linear).onComplete = onComplete;
		}
	}
}
