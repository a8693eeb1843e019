/*
 * Parses one text line into a grid of integers for a folding level. The line is "rows,columns",
 * optionally followed by a third comma field of "|"-separated "id#value" entries, and every cell
 * not named there stays 0.
 */
using UnityEngine;

public class FlodingLevelModel
{
	public int m_nRow;

	public int m_nColumn;

	public  int[,] m_arrMap;
		
	
	public void InitFlodModel(string s)
	{
	    string[] strs = s.Split (",".ToCharArray ());

        m_nRow = int.Parse(strs [0]);

        m_nColumn = int.Parse(strs [1]);

        m_arrMap = new int [m_nRow, m_nColumn];

        //init array
        for (int i = 0; i < m_nRow; ++i)
        {
            for (int j = 0; j < m_nColumn; ++j)
            {
				m_arrMap[i,j] = 0;
            }
        }    

		if(strs.Length >= 3 )
		{
			string cells = strs [2];
			if(cells != string.Empty)
			{
				string[] elements = cells.Split("|".ToCharArray());
				foreach(string entry in elements)
				{
					string[] idAndNum = entry.Split("#".ToCharArray ());
					int id = int.Parse(idAndNum[0]);
					int nNum = int.Parse(idAndNum[1]);
					// The id is a row-major cell index: with 3 columns, id 4 gives row 1, column
					// 1.
					int nRow = id / m_nColumn;
					int nColumn = id % m_nColumn;
					m_arrMap[nRow,nColumn] = nNum;
				}
			}				
		}       
	}
}
