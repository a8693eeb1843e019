/*
 * Applies a per-language font size and alignment to a Text after each language change. The current
 * language is read from LanguagesController at the end of the frame, so the text's own update for
 * the new language has had that frame to run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
	public class TextLayOut : MonoBehaviour
	{
		[SerializeField] private Text _text;

		/// <summary>
		/// A size of 0 or less means that language keeps whatever size and alignment the text
		/// already has.
		/// </summary>
		[SerializeField] private int _englishSize;
		[SerializeField] private int _simplifiedChineseSize;
		[SerializeField] private int _traditionalChineseSize;
		[SerializeField] private int _japaneseSize;
		[SerializeField] private int _russianSize;
		[SerializeField] private int _koreanSize;

		/// <summary>
		/// An alignment takes effect only together with a positive size for the same language.
		/// </summary>
		[SerializeField] private TextAnchor _englishAnchor = TextAnchor.MiddleCenter;
		[SerializeField] private TextAnchor _simplifiedChineseAnchor = TextAnchor.MiddleCenter;
		[SerializeField] private TextAnchor _traditionalAnchor = TextAnchor.MiddleCenter;
		[SerializeField] private TextAnchor _japaneseAnchor = TextAnchor.MiddleCenter;
		[SerializeField] private TextAnchor _russianAnchor = TextAnchor.MiddleCenter;
		[SerializeField] private TextAnchor _koreanAnchor = TextAnchor.MiddleCenter;

		public void Start()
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
			// Falls back to a Text on the same GameObject and keeps it for later calls; with none
			// found, the pass does nothing.
			if (_text == null)
			{
				_text = GetComponent<Text>();
			}

			if (_text == null) yield break;
			// Languages without a case here leave the text unchanged, as does each language whose
			// size is 0 or less.
			switch (LanguagesController.Instance.GetLanguageType())
			{
				case LanguageType.English:
					if (_englishSize > 0)
					{
						_text.fontSize = _englishSize;
						_text.alignment = _englishAnchor;
					}
					break;
				case LanguageType.ChineseSimplified:
					if (_simplifiedChineseSize > 0)
					{
						_text.fontSize = _simplifiedChineseSize;
						_text.alignment = _simplifiedChineseAnchor;
					}
					break;
				case LanguageType.ChineseTraditional:
					if (_traditionalChineseSize > 0)
					{
						_text.fontSize = _traditionalChineseSize;
						_text.alignment = _traditionalAnchor;
					}
					break;
				case LanguageType.Japanese:
					if (_japaneseSize > 0)
					{
						_text.fontSize = _japaneseSize;
						_text.alignment = _japaneseAnchor;
					}
					break;
				case LanguageType.Russian:
					if (_russianSize > 0)
					{
						_text.fontSize = _russianSize;
						_text.alignment = _russianAnchor;
					}
					break;
				case LanguageType.Korean:
					if (_koreanSize > 0)
					{
						_text.fontSize = _koreanSize;
						_text.alignment = _koreanAnchor;
					}
					break;
			}

		}
	}
}
