/*
 * Places an image and a text side by side, centred as a pair around _pivot, after a language
 * change at the frame's end. The text's preferred width sets the total span, and _textIsRight
 * picks which side the text takes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
	public class TextImageLayOut : MonoBehaviour
	{
		[SerializeField] private RectTransform _image;
		[SerializeField] private Text _text;
		[SerializeField] private bool _textIsRight = true;
		[SerializeField] private float _space = 10f;
		[SerializeField] private Vector3 _pivot;
		[SerializeField] private bool isAutoLayOut;

		private void Start()
		{
			if (isAutoLayOut) return;
			OnLanguageChange();
		}

		/// <summary>
		/// With auto layout on, layout reruns on every enable instead of once at Start.
		/// </summary>
		private void OnEnable()
		{
			if (!isAutoLayOut) return;
			OnLanguageChange();
		}

		public void OnLanguageChange()
		{
			StartCoroutine(OnLanguageChange2());
		}

		private IEnumerator OnLanguageChange2()
		{
			yield return new WaitForEndOfFrame();
			if (_textIsRight)
			{
				// Example: text rect and preferred width 100, image 40, space 10 give total 150;
				// the image spans -75 to -35 and the text -25 to 75, before _pivot.
				float width = _text.preferredWidth + _image.sizeDelta.x + _space;
				_image.localPosition = new Vector3(-width * 0.5f + _image.sizeDelta.x * 0.5f, 0, 0) + _pivot;
				_text.rectTransform.localPosition = new Vector3(_text.rectTransform.sizeDelta.x * 0.5f - width * 0.5f + _image.sizeDelta.x + _space, 0, 0) + _pivot;
			}
			else
			{
				float width = _text.preferredWidth + _image.sizeDelta.x + _space;
				_image.localPosition = new Vector3(width * 0.5f - _image.sizeDelta.x * 0.5f, 0, 0) + _pivot;
				_text.rectTransform.localPosition = new Vector3(-_text.rectTransform.sizeDelta.x * 0.5f + width * 0.5f - _image.sizeDelta.x - _space, 0, 0) + _pivot;
			}
		}
	}
}
