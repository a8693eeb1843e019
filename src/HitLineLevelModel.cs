/*
 * Plain data for one hit-line level; blocks holds its cells row by row.
 */
using System.Collections.Generic;

public class HitLineLevelModel
{
	public int level;
	public int height;
	public int width;
	public int start = -1;
	public List<int> blocks = new List<int>();
}
