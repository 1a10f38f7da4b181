/*
 * Wraps one token as a search node, keeping the row and column the token had when the node was
 * built, plus the mutable g and f scores used by PuzzleBoard's path search.
 */
using UnityEngine;

public class PuzzleBoardNode
{
	public PuzzleBoardNode (Token t)
	{
		row = t.row;
		col = t.col;
		token = t;
	}
	private int fScore;
	private int gScore;
	private int row;
	private int col;
	private Token token;
	public int FScore
	{
		set {fScore = value;}
		get {return fScore;}
	}
	
	public int GScore
	{
		set {gScore = value;}
		get {return gScore;}
	}
	
	public int Row
	{
		get {return row;}
	}
	
	public int Column
	{
		get {return col;}
	}
	
	public Token NodeToken
	{
		get {return token;}
	}
	
	/// <summary>
	/// Counts grid steps and ignores obstacles, so (1, 4) to (3, 1) gives 2 + 3 = 5.
	/// </summary>
	public int ManhattanDistance(PuzzleBoardNode otherNode)
	{
		int rowDistance, colDistance;
		rowDistance = Mathf.Abs(this.Row - otherNode.Row);
		colDistance = Mathf.Abs(this.Column - otherNode.Column);
		
		return rowDistance + colDistance;
	}
	
	public override string ToString ()
	{
		return string.Format ("({0}, {1}); f_score = {2}; g_score = {3}", row, col, fScore, gScore);
	}
}
