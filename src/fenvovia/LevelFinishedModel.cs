/*
 * Persists a level-to-value map as JSON. JsonUtility does not serialize dictionaries, so ToJson
 * copies the pairs into two parallel lists and FromJson rebuilds finishedDict from them by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace fenvovia
{
	[Serializable]
	public class LevelFinishedModel
	{
		[SerializeField]
		private List<int> m_keys = new List<int>();

		[SerializeField]
		private List<int> m_values = new List<int>();

		public Dictionary<int, int> finishedDict = new Dictionary<int, int>();


		public static LevelFinishedModel FromJson(string json)
		{
			LevelFinishedModel levelFinisedModel = (LevelFinishedModel)JsonUtility.FromJson (json, typeof(LevelFinishedModel));
			// A null parse result falls back to an empty model.
			if(levelFinisedModel == null)
			{
				levelFinisedModel = new LevelFinishedModel ();
			}

			levelFinisedModel.finishedDict.Clear ();

			// Pairs are matched by index, so m_values needs at least as many entries as m_keys; a
			// repeated key makes Add throw.
			for(int i = 0; i < levelFinisedModel.m_keys.Count; i++)
			{
				levelFinisedModel.finishedDict.Add(levelFinisedModel.m_keys[i], levelFinisedModel.m_values[i]);
			}

			return levelFinisedModel;
		}

		public string ToJson()
		{
			m_keys.Clear ();
			m_values.Clear ();

			foreach (var pair in finishedDict)
			{
				m_keys.Add(pair.Key);
				m_values.Add(pair.Value);
			}

			return JsonUtility.ToJson (this);
		}
	}

}
