/*
 * Holds the ordered tokens of a chain and turns them into the lookup string that ComboManager uses
 * as its dictionary key.
 */
using System.Collections.Generic;
using System.Text;

public class ComboKey
{
	private System.Collections.Generic.List<Token> m_keyTokens;
	
	/// <summary>
	/// The constructors that take tokens copy them into a new list, so later changes to the
	/// caller's array or list do not reach this key.
	/// </summary>
	public ComboKey(Token[] keyTokens)
	{
		m_keyTokens = new System.Collections.Generic.List<Token>(keyTokens);
	}
	
	public ComboKey (System.Collections.Generic.List<Token> keyTokens)
	{
		m_keyTokens = new System.Collections.Generic.List<Token>(keyTokens);
	}
	
	public ComboKey ()
	{
		m_keyTokens = new System.Collections.Generic.List<Token>();
	}
	
	public List<Token> keyTokens {
		get { return m_keyTokens; }
	}

	public void AddToken(Token token)
	{
		m_keyTokens.Add(token);
	}	

	public override string ToString ()
	{
		// Type names are joined with no separator, so three FighterBase tokens give
		// "FighterBaseFighterBaseFighterBase", and order matters.
		System.Text.StringBuilder sb = new System.Text.StringBuilder ();
		foreach (Token keyToken in m_keyTokens) {
			sb.Append (keyToken.type.ToString ());
		}
		return sb.ToString ();
	}
}
