/*
 * Widens a set of button background images to fit the widest of several texts after a language
 * change. Each pass waits for the frame's end so the texts' preferred widths reflect their new
 * content.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
	public class TextBackgroundLayOut : MonoBehaviour
	{
		[SerializeField] private RectTransform[] _buttonImages;
		[SerializeField] private Text[] _texts;

		[SerializeField] private float _defaultMaxTextSize = 220f;
		private float _imageSize;

		private bool isInited = false;

		private void Start()
		{
			OnLanguageChange();
		}

		public void OnLanguageChange()
		{
			StartCoroutine(OnLanguageChange2());
		}

		private IEnumerator OnLanguageChange2()
		{
			yield return new WaitForEndOfFrame();
			Init();

			float _textWidth = 0f;
			foreach (var text in _texts)
			{
				_textWidth = Mathf.Max(_textWidth, text.preferredWidth);
			}

			// Images grow only by how far the widest text exceeds the allowance, e.g. base 200,
			// allowance 160, text 190 give 230; a text of 150 keeps 200.
			float width = Mathf.Max(_imageSize, _imageSize + _textWidth - _defaultMaxTextSize);
			foreach (var image in _buttonImages)
			{
				image.sizeDelta = new Vector2(width, image.sizeDelta.y);
			}
		}

		/// <summary>
		/// Runs once: takes the widest image as the base size and replaces the serialized allowance
		/// with 80% of it.
		/// </summary>
		private void Init()
		{
			if (isInited) return;
			foreach (var image in _buttonImages)
			{
				_imageSize = Mathf.Max(_imageSize, image.sizeDelta.x);
			}
			_defaultMaxTextSize = _imageSize * 0.8f;
			isInited = true;
		}
	}

}
