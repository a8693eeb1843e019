/*
 * At the end of the frame after each enable or OnLanguageCall, turns literal backslash-n sequences
 * in a Text into real line breaks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
	public class TextNewLine : MonoBehaviour
	{
		[SerializeField] private Text _text;

		public void OnLanguageCall()
		{
			StartCoroutine(ChangeTextNewLine());
		}

		public void OnEnable()
		{
			OnLanguageCall();
		}

		IEnumerator ChangeTextNewLine()
		{
			yield return new WaitForEndOfFrame();
			_text.text = _text.text.Replace("\\n", "\n");
		}
	}
}
