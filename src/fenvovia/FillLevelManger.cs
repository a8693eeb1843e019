/*
 * Loads fill levels from a text resource, one per non-empty line, and keeps per-level completion
 * in PlayerPrefs. Init reads levelFile and finishedFile, so both must be set before it runs.
 * Starting a level opens the fill play page and broadcasts that level's model with a use count of
 * 0.
 */
namespace fenvovia
{
	using System.Collections.Generic;
	using UnityEngine;
	
	using System;
	
	
	public class FillLevelManger : BaseLevelIndexManager
	{
		List<FillLevelModel> gameInfo = new List<FillLevelModel>();

		LevelFinishedModel levelFinishedModel = new LevelFinishedModel ();

		public FillLevelManger()
		{
		}
		
		public override void Init()
		{
			LoadText (levelFile);
			LoadFinishedData ();
		}

		public void LoadText(string fileName)
		{
			totalLevel = 0;
			TextAsset levelText = Resources.Load<TextAsset>("LevelData/Fill/" + fileName);
			// Splitting on each newline character leaves an empty entry between a CR and an LF,
			// and the empty-line check skips it, so level numbers count only non-empty lines.
			string[] lines = levelText.text.Split (Environment.NewLine.ToCharArray());
			foreach (string line in lines)
			{
				if (string.IsNullOrEmpty(line))
				{
					continue;
				}
				// Line layout is "width,height,blankCount;point;blank1;...;blankN;answerList",
				// e.g. "5,5,2;3;7;12;1,2,3" gives blanks 7 and 12, point 3 and answer 1,2,3.
				string[] strs = line.Split(";".ToCharArray());
				string[] header = strs[0].Split(",".ToCharArray());
				totalLevel++;
				FillLevelModel levelModel = new FillLevelModel();
				levelModel.level = totalLevel;
				levelModel.width = int.Parse(header[0]);
				levelModel.height  = int.Parse(header[1]);
				int blankCount = int.Parse(header[2]);
				// With a blank count of 0 the blank list stays null; a line too short for its
				// count logs an error and the missing blanks are left out.
				if (blankCount > 0)
				{
					levelModel.blank = new List<int>();
					for (int i = 0; i < blankCount; i++)
					{
						if (i + 2 < strs.Length)
						{
							levelModel.blank.Add(int.Parse(strs[i + 2]));
						}
						else
						{
							UnityEngine.Debug.LogError(fileName + "数据错误！第" + totalLevel + "行");
						}
					}
				}
				levelModel.point  = int.Parse(strs[1]);
				// The answer field sits right after the blanks; without it answer stays null.
				if (strs.Length > 2 + blankCount)
				{
					levelModel.answer = new List<int>();
					string[] answerCells = strs[2 + blankCount].Split(",".ToCharArray());
					foreach(string cell in answerCells)
					{
						levelModel.answer.Add(int.Parse(cell));
					}
				}
				gameInfo.Add(levelModel);
			}
		}

		public override void StartPlayLevel(int index)
		{
			base.StartPlayLevel (index);
			MonoSingleton<UIManager>.Instance.ShowWindow (UIWindowType.FillBlock_Play_Page);
			// currentLevel is 1-based, so level 1 reads gameInfo[0]; a level past the loaded count
			// opens the page but broadcasts no model.
			if (currentLevel <= gameInfo.Count)
			{
				var fillLevelModel = gameInfo[currentLevel - 1];
				var useTimes = 0;
				Messenger<FillLevelModel, int>.Broadcast(MessageDefines.OnStartNewLevel_Fill, fillLevelModel, useTimes);
			}
		}

		public override Dictionary<int, int> GetFinishedDict ()
		{
			return levelFinishedModel.finishedDict;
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
		/// 保存完成的关卡ID
		/// </summary>
		/// <param name="finishLevel">Finish level.</param>
		public override void SaveFinishedData(int finishLevel,int best)
		{
			if (finishLevel < 1)
				return;

			// Only presence is stored: the value is always 0, best is not used, and the data is
			// saved on every call.
			if (!levelFinishedModel.finishedDict.ContainsKey (finishLevel))
				levelFinishedModel.finishedDict.Add (finishLevel, 0);

			string json = levelFinishedModel.ToJson ();
			PlayerPrefs.SetString(finishedFile, json);
			PlayerPrefs.Save();
		}
	}
}
