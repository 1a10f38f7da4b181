/*
 * Keeps the tokens of a grid board indexed by cell and answers whether a route of blank cells
 * links two cells, using an A* search over up, down, left and right moves with Manhattan distance
 * as the estimate. Each cell maps to one PuzzleBoardNode, which copies its token's row and column
 * when it is added. Moving a token therefore means removing it, changing its cell and adding it
 * again, as SwapTokens does. The search writes its scores onto these shared nodes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public class PuzzleBoard
{
	/// <summary>
	/// Maps each Key string to its node. A cell with no entry counts as off the board.
	/// </summary>
	private Dictionary <string, PuzzleBoardNode> m_puzzleState;
	private List<Token> m_tokenList;
	public readonly float INFINITE_DISTANCE = -1;
	
	public PuzzleBoard ()
	{
		m_puzzleState = new Dictionary<string, PuzzleBoardNode>();
		m_tokenList = new List<Token>();
	}
	
	public ReadOnlyCollection<Token> Tokens
	{
		get {return this.m_tokenList.AsReadOnly();} 
	}
	/// <summary>
	/// Adds a token to the board unless its cell is already taken.
	/// </summary>
	public void AddToken(Token t)
	{
		int r = t.row;
		int c = t.col;
		string k = Key(r, c);
		if (!m_puzzleState.ContainsKey(k))
		{
			PuzzleBoardNode n = new PuzzleBoardNode(t);
			m_puzzleState[k] = n;
			m_tokenList.Add(t);
		}
	}
	
	/// <summary>
	/// Throws KeyNotFoundException when no token is in that cell.
	/// </summary>
	public Token GetToken(int row, int col)
	{
		return m_puzzleState[Key(row, col)].NodeToken;
	}
	
	public void RemoveToken(Token t)
	{
		string k = Key(t.row, t.col);
		if (m_puzzleState.ContainsKey(k))
		{
			m_puzzleState.Remove(Key(t.row, t.col));
			m_tokenList.Remove(t);
		}
	}
	
	public void Clear()
	{
		m_puzzleState.Clear();
		m_tokenList.Clear();
	}
	
	public bool PathExists(Token startToken, Token endToken)
	{
		return PathExists(startToken, endToken, INFINITE_DISTANCE);
	}
	
	public bool PathExists(Token startToken, Token endToken, float maxDistance)
	{
		PrintPuzzleState();
		int startRow = startToken.row;
		int startCol = startToken.col;
		int endRow = endToken.row;
		int endCol = endToken.col;
		
		PriorityQueue<int, PuzzleBoardNode> pq = new PriorityQueue<int, PuzzleBoardNode>();
		List<PuzzleBoardNode> touched = new List<PuzzleBoardNode>();
		Dictionary<PuzzleBoardNode, PuzzleBoardNode> cameFrom = new Dictionary<PuzzleBoardNode, PuzzleBoardNode>();
		string startKey = Key(startRow, startCol);
		string endKey = Key(endRow, endCol);
		// Both tokens must be on the board. The start token may be of any type, but the end cell
		// must be blank.
		PuzzleBoardNode startNode = m_puzzleState[startKey];
		PuzzleBoardNode endNode = m_puzzleState[endKey];
		startNode.GScore = 0;
		startNode.FScore = startNode.GScore + startNode.ManhattanDistance(endNode);
		pq.Add(new KeyValuePair<int, PuzzleBoardNode>(startNode.FScore, startNode));
		
		if (endNode.NodeToken.type != Token.TokenType.Blank)
		{
			return false;
		}
		
		while (pq.Count > 0)
		{
			PuzzleBoardNode current = pq.Dequeue().Value;
			// With a limit, the search stops once a dequeued node's f score exceeds it. For start
			// (0, 0) and end (0, 2), the start's f score is 0 + 2 = 2, so a maxDistance of 1
			// returns false right away.
			if (current == endNode || 
			    (maxDistance != INFINITE_DISTANCE && current.FScore > maxDistance))
			{
				return current == endNode;
			}
			
			touched.Add(current);
			foreach (PuzzleBoardNode neighbor in Neighbors(current))
			{
				if (touched.Contains(neighbor))
				{
					continue;
				}
				
				// Non-blank tokens block movement and are marked touched so they are skipped
				// later.
				if (neighbor.NodeToken.type != Token.TokenType.Blank)
				{
					touched.Add(neighbor);
					continue;
				}
				
				int gScoreForNeighbor = current.GScore + 1; //weight is always 1 for the board
				KeyValuePair<int, PuzzleBoardNode> neighborKey = new KeyValuePair<int, PuzzleBoardNode>(neighbor.FScore, neighbor);
				// The queue entry is matched by the neighbour's old f score, so it is removed
				// under that score and added again under the new one.
				if (!pq.Contains(neighborKey) || gScoreForNeighbor < neighbor.GScore)
				{
					cameFrom[neighbor] = current;
					neighbor.GScore = gScoreForNeighbor;
					neighbor.FScore = neighbor.GScore + neighbor.ManhattanDistance(endNode);
					pq.Remove(neighborKey);
					neighborKey = new KeyValuePair<int, PuzzleBoardNode>(neighbor.FScore, neighbor);
					pq.Add(neighborKey);
				}
			}
		}
		return false;
	}
	
	private string Key(int row, int col)
	{
		// Row 2, column 3 gives "(2, 3)".
		return string.Format("({0}, {1})", row, col);
	}
	
	private List<PuzzleBoardNode> Neighbors(PuzzleBoardNode n)
	{
		List<PuzzleBoardNode> neighbors = new List<PuzzleBoardNode>();
		int row = n.Row;
		int col = n.Column;
		//Up
		string s = Key(row - 1, col);
		if (m_puzzleState.ContainsKey(s))
		{
			neighbors.Add(m_puzzleState[s]);
		}
		//Down
		s = Key(row + 1, col);
		if (m_puzzleState.ContainsKey(s))
		{
			neighbors.Add(m_puzzleState[s]);
		}
		//Left
		s = Key(row, col - 1);
		if (m_puzzleState.ContainsKey(s))
		{
			neighbors.Add(m_puzzleState[s]);
		}
		//Right
		s = Key(row, col + 1);
		if (m_puzzleState.ContainsKey(s))
		{
			neighbors.Add(m_puzzleState[s]);
		}
		return neighbors;
	}
	
	public void SwapTokens(Token t1, Token t2)
	{
		// Both tokens leave the board first so that AddToken's occupied-cell check does not reject
		// them. Re-adding them builds new nodes with the new coordinates.
		RemoveToken (t1);
		RemoveToken (t2);

		// t1's cell and position are saved here because t1's own swap call runs first.
		int tRow = t1.row;
		int tCol = t1.col;
		Vector3 pos = t1.transform.position;
		
		t1.SwapToken (t2.transform.position, t2.row, t2.col);
		t2.SwapToken (pos, tRow, tCol);
		
		AddToken (t1);
		AddToken (t2);
	}
	
	//debug
	public void PrintPuzzleState()
	{
	}
}
