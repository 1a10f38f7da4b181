using UnityEngine;

public class Pattern : MonoBehaviour
{
	//each vector represents a column.
	public Vector4[] m_pattern;

	public int GetValue( int col, int row)
	{
		int thisValue = -1;
		
		// Negative indexes are not checked and throw; a column past the end or row 4 or more gives
		// -1.
		if( col < m_pattern.Length && row < 4)
		{
			Vector4 thisColumn = m_pattern[col];
			
			
			//go through our pattern - find if row is a 2 which means ok, 1 which is mandatory, or 0 which means empty.
			switch( row )
			{
			case 0:
				thisValue = (int)thisColumn.x;
				break;
				
			case 1:
				thisValue = (int)thisColumn.y;
				break;
				
			case 2:
				thisValue = (int)thisColumn.z;
				break;
				
			case 3:
				thisValue = (int)thisColumn.w;
				break;
			}
			
		}
		
		return thisValue;
	}

}
