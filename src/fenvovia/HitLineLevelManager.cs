/*
 * Loads hit-line levels from a multi-line text format and keeps which levels are finished in
 * PlayerPrefs. Each level is a header line plus one line per row, and models are keyed by 1-based
 * level number. Starting a level looks up the model for currentLevel, opens the hit-line page and
 * broadcasts that model. Completion stores each level once with a value of 0 and writes
 * PlayerPrefs only when a new level is added.
 */
namespace fenvovia
{
	using System.Collections.Generic;
	using UnityEngine;
    using System;
	
	public class HitLineLevelManager : BaseLevelIndexManager
    {
		private Dictionary<int, HitLineLevelModel> levelModels = new Dictionary<int, HitLineLevelModel> ();
		
		private LevelFinishedModel levelFinishedModel = new LevelFinishedModel ();
		
		public HitLineLevelManager()
		{
			
		}
		
		public override Dictionary<int, int> GetFinishedDict ()
		{
			return levelFinishedModel.finishedDict;
		}
		
		public override void Init()
		{
			LoadLevelData (levelFile);
			LoadFinishedData ();
		}
		
		public override void SaveFinishedData(int finishedLevel,int best)
		{
			if (finishedLevel < 1)
				return;
			
			if (!levelFinishedModel.finishedDict.ContainsKey (finishedLevel)) 
			{
				levelFinishedModel.finishedDict.Add (finishedLevel, 0);
				
				string json = levelFinishedModel.ToJson ();
				PlayerPrefs.SetString(finishedFile, json);
				PlayerPrefs.Save();
			}
		}

		public override void StartPlayLevel(int index)
		{
			base.StartPlayLevel (index);		
			// levelModels is keyed by 1-based level number, so currentLevel is used without an
			// offset.
			HitLineLevelModel hitLineLevelModel = this.levelModels [currentLevel];		
			MonoSingleton<UIManager>.Instance.ShowWindow (UIWindowType.HitLine_Page);
			Messenger<HitLineLevelModel>.Broadcast (MessageDefines.StartHitLineGame, hitLineLevelModel);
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
		
		/// <summary>
		/// A header "width,height,start" sets rowsLeft to height. Each of the next height non-empty
		/// lines then adds up to width values, and extra values are ignored. The level is stored
		/// only after its last row.
		/// </summary>
		private void LoadLevelData(string file)
		{
			TextAsset levelText = Resources.Load<TextAsset>("LevelData/HitLine/" + file);
			string[] lines = levelText.text.Split( Environment.NewLine.ToCharArray());
			
			int rowsLeft = 0;
			// Local level counter, separate from the inherited currentLevel that StartPlayLevel
			// reads.
			int currentLevel = 0;
			HitLineLevelModel hitLineLevelModel = new HitLineLevelModel ();
			foreach(string line in lines)
			{
				if(string.IsNullOrEmpty(line))
				{
					continue;
				}
				if(rowsLeft == 0)
				{
					currentLevel ++;
					string[] strs = line.Split(",".ToCharArray());
					hitLineLevelModel = new HitLineLevelModel();
					hitLineLevelModel.level = currentLevel;
					hitLineLevelModel.width = int.Parse(strs[0]);
					hitLineLevelModel.height = int.Parse(strs[1]);
					hitLineLevelModel.start = int.Parse(strs[2]);
					
					rowsLeft = hitLineLevelModel.height;
				}
				else
				{
					string[] strs = line.Split(",".ToCharArray());
					// Example: with width 3, the row "1,0,1,9" adds 1, 0 and 1, and the break
					// drops the 9.
					for (int i = 0; i < strs.Length; ++i) 
					{
						if(i < hitLineLevelModel.width)
						{
							hitLineLevelModel.blocks.Add(int.Parse(strs[i]));
						}
						else
						{
							break;
						}
					}
					rowsLeft --;
					if(rowsLeft == 0)
					{
						levelModels.Add(hitLineLevelModel.level, hitLineLevelModel);
					}
				}
			}
			
			// totalLevel is the number of header lines read.
			totalLevel = currentLevel;
		}
	}
}
