/*
 * Loads folding levels, one per non-empty line, into a map keyed by 1-based level number, and
 * keeps each level's best value in PlayerPrefs. Init reads levelFile and finishedFile, so both
 * must be set first.
 */
namespace fenvovia
{
	using System.Collections.Generic;
	using UnityEngine;
	
	using System;
	
	
	public class FloadingLevelManager : BaseLevelIndexManager
	{
		Dictionary<int, FlodingLevelModel> m_mapLevelDict = new Dictionary<int, FlodingLevelModel>();

		LevelFinishedModel levelFinishedModel = new LevelFinishedModel ();

		public FloadingLevelManager()
		{
		}
		
		public override void Init()
		{
			LoadLevelData (levelFile);
			LoadFinishedData ();
		}

		private void LoadFinishedData()
		{
			string json = PlayerPrefs.GetString(finishedFile);
			levelFinishedModel = LevelFinishedModel.FromJson(json);
			if (levelFinishedModel == null) 
			{
				levelFinishedModel = new LevelFinishedModel();
			}
		}
		
		public override void SaveFinishedData(int finishedLevel, int best)
		{
			// Values below 1 are dropped, so this method never writes a value under 1.
			if (finishedLevel < 1 || best < 1)
				return;
			best = Math.Max (0, best);
			if (!levelFinishedModel.finishedDict.ContainsKey (finishedLevel)) 
			{
				levelFinishedModel.finishedDict.Add (finishedLevel, best);
			}
			else
			{
				int old = levelFinishedModel.finishedDict[finishedLevel];
				// Keeps the smaller positive value: old 5 with best 3 stores 3, and old 3 with
				// best 5 keeps 3. A stored 0 is replaced outright.
				if(old > 0)
				{
					levelFinishedModel.finishedDict[finishedLevel] = Mathf.Min(best, old);
				}
				else
				{
					levelFinishedModel.finishedDict[finishedLevel] = best;
				}
			}
			
			string json = levelFinishedModel.ToJson ();
			PlayerPrefs.SetString(finishedFile, json);
			PlayerPrefs.Save();
		}


		private void LoadLevelData(string filePath)
		{
			totalLevel = 0;
			TextAsset file=Resources.Load<TextAsset>("LevelData/Flod/" + filePath);
			// Splitting on each newline character leaves empty entries between CR and LF, which
			// the check below skips.
			string[] lines= file.text.Split (Environment.NewLine.ToCharArray());
			foreach (string line in lines) 
			{
				if (string.IsNullOrEmpty(line))
					continue;

				FlodingLevelModel model = new FlodingLevelModel ();
				model.InitFlodModel (line);

				// The pre-increment makes keys start at 1 and leaves totalLevel equal to the
				// number of levels read.
				m_mapLevelDict.Add (++totalLevel, model);
			}
		}

		public override Dictionary<int, int> GetFinishedDict ()
		{
			return levelFinishedModel.finishedDict;
		}

		public override void StartPlayLevel (int index)
		{

		}

	}
}
