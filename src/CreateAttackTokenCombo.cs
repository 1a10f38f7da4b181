/*
 * Turns a chain of three base tokens of one type into an attack token. Each of its five keys is
 * one base type's name repeated three times. Execute acts only in normal mode or while the special
 * tagged "MageSpecial01" runs, and TutorialExecute acts only in normal mode. Enemy chains attack
 * with the first token's character; class chains attack with the first party member of that class.
 */
using System.Collections.Generic;

public class CreateAttackTokenCombo : Combo {
	/// <summary>
	/// Keys must equal ComboKey.ToString output, so a chain of another length or with mixed types
	/// finds no match here.
	/// </summary>
	private static string[] m_keys = new string[] { 
		Token.TokenType.ArcherBase.ToString() + 
		Token.TokenType.ArcherBase.ToString() + 
		Token.TokenType.ArcherBase.ToString(),
		
		Token.TokenType.FighterBase.ToString() + 
		Token.TokenType.FighterBase.ToString() + 
		Token.TokenType.FighterBase.ToString(),
		
		Token.TokenType.MageBase.ToString() + 
		Token.TokenType.MageBase.ToString() + 
		Token.TokenType.MageBase.ToString(),
		
		Token.TokenType.HealerBase.ToString() + 
		Token.TokenType.HealerBase.ToString() + 
		Token.TokenType.HealerBase.ToString(),
		
		Token.TokenType.EnemyBase.ToString() + 
		Token.TokenType.EnemyBase.ToString() + 
		Token.TokenType.EnemyBase.ToString()
	};
			
	
	public override bool Execute (GameManager gameManager, PuzzleManager puzzleManager, ComboKey comboKey, List<Character> partyList)
	{
		if(puzzleManager.puzzleState == PuzzleManager.PuzzleState.NormalMode ||(puzzleManager.puzzleState == PuzzleManager.PuzzleState.SpecialMode && puzzleManager.currentSpecial.tag == "MageSpecial01")){
			// All tokens in a matched key share one type, so the first token decides which branch
			// runs.
			Token.TokenType tokenType = comboKey.keyTokens[0].type;
			
			if(tokenType == Token.TokenType.EnemyBase){
				Token token = comboKey.keyTokens[0];
				// The character comes from the token's myChar rather than from the party list.
				puzzleManager.CreateAttackToken(token.myChar);
				return true;
			}
			else{
				// Stops at the first party member whose class matches the token type. If none
				// matches, for example with no Healer in the party, the loop ends and false is
				// returned.
				for(int i = 0; i < partyList.Count; i++){
	
					Character character = partyList[i];
					
					if(character.myClass == Character.Class.Fighter && tokenType == Token.TokenType.FighterBase)
					{
						puzzleManager.CreateAttackToken(character);
						return true;
					}
					else if(character.myClass == Character.Class.Archer && tokenType == Token.TokenType.ArcherBase)
					{
						puzzleManager.CreateAttackToken(character);
						return true;
					}
					else if(character.myClass == Character.Class.Mage && tokenType == Token.TokenType.MageBase)
					{
						puzzleManager.CreateAttackToken(character);
						return true;
					}
					else if(character.myClass == Character.Class.Healer && tokenType == Token.TokenType.HealerBase)
					{
						puzzleManager.CreateAttackToken(character);
						return true;
					}
				}
			}
		}
		return false;
	}
	
	public override bool TutorialExecute (TutorialManager gameManager, TutorialPuzzleManager puzzleManager, ComboKey comboKey, List<Character> partyList)
	{
		// Unlike Execute, no special mode allows this combo in the tutorial.
		if(puzzleManager.puzzleState == TutorialPuzzleManager.PuzzleState.NormalMode){
			Token.TokenType tokenType = comboKey.keyTokens[0].type;
			
			if(tokenType == Token.TokenType.EnemyBase){
				Token token = comboKey.keyTokens[0];
				puzzleManager.CreateAttackToken(token.myChar);
				return true;
			}
			else{
				for(int i = 0; i < partyList.Count; i++){
	
					Character character = partyList[i];
					
					if(character.myClass == Character.Class.Fighter && tokenType == Token.TokenType.FighterBase)
					{
						puzzleManager.CreateAttackToken(character);
						return true;
					}
					else if(character.myClass == Character.Class.Archer && tokenType == Token.TokenType.ArcherBase)
					{
						puzzleManager.CreateAttackToken(character);
						return true;
					}
					else if(character.myClass == Character.Class.Mage && tokenType == Token.TokenType.MageBase)
					{
						puzzleManager.CreateAttackToken(character);
						return true;
					}
					else if(character.myClass == Character.Class.Healer && tokenType == Token.TokenType.HealerBase)
					{
						puzzleManager.CreateAttackToken(character);
						return true;
					}
				}
			}
		}
		
		return false;
	}

	public override string[] keys {
		get {
			return m_keys;
		}
	}
}
