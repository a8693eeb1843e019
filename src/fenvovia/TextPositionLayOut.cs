/*
 * Moves a Text to a fixed local position when the current language equals the configured one,
 * checked at the frame's end after Start or each OnLanguageChange call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
	public class TextPositionLayOut : MonoBehaviour
	{
		[SerializeField] private Text _text;
		[SerializeField] private LanguageType _languageType;
		[SerializeField] private Vector3 _position;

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
			// Other languages leave the position as it is; it is not restored when switching away.
			if (LanguagesController.Instance.GetLanguageType() != _languageType) yield break;

			_text.rectTransform.localPosition = _position;
		}
	}
}
