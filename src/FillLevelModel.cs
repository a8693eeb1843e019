/*
 * Plain data for one fill level, filled in by the fill level loader.
 */
using System.Collections.Generic;

public class FillLevelModel
{
	public int level;
	public int width;
	public int height;
	public int point;
	public List<int> blank;
	public List<int> answer;
}
