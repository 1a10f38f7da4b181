/// <summary>
/// Combo that starts an attack from one party member, keyed by a single token type name: one of the
/// four class tokens or PlayerSpecial. Execute runs in normal mode or during the special tagged
/// "MageSpecial01". It picks the first living member whose class fits the first token and passes
/// that member's party index, the token and the character to StartAttackCombo. The tutorial variant
/// acts only in tutorial normal mode and ignores both life and PlayerSpecial.
/// </summary>
public class StandardAttackCombo : Combo
{
	private static string[] m_keys = {
		Token.TokenType.Archer.ToString(),
		Token.TokenType.Fighter.ToString(),
		Token.TokenType.Mage.ToString(),
		Token.TokenType.Healer.ToString(),
		Token.TokenType.PlayerSpecial.ToString(),
	};
	
	public override bool Execute (GameManager gameManager, PuzzleManager puzzleManager, ComboKey comboKey, System.Collections.Generic.List<Character> partyList)
	{
		if (puzzleManager.puzzleState == PuzzleManager.PuzzleState.NormalMode ||
		    (puzzleManager.puzzleState == PuzzleManager.PuzzleState.SpecialMode &&
		 		puzzleManager.currentSpecial.tag == "MageSpecial01")) {
			
			Token.TokenType key = comboKey.keyTokens[0].type;
			for(int i = 0; i < partyList.Count; i++) {
				Character chara = partyList[i];
				
				// PlayerSpecial matches whichever class comes first in the list. A dead member
				// enters its branch but skips the return, so the loop moves on. For example, with
				// a party of [dead Fighter, living Mage] and a PlayerSpecial key, the attack
				// starts from the Mage at index 1.
				if (chara.myClass == Character.Class.Fighter &&
				    (key == Token.TokenType.Fighter || key == Token.TokenType.PlayerSpecial)) {
					
					if(chara.isAlive) {
						puzzleManager.StartAttackCombo(i, comboKey.keyTokens[0], chara);
						return true;
					}
				}
				else if (chara.myClass == Character.Class.Archer &&
				    (key == Token.TokenType.Archer || key == Token.TokenType.PlayerSpecial)) {
					
					if(chara.isAlive) {
						puzzleManager.StartAttackCombo(i, comboKey.keyTokens[0], chara);
						return true;
					}
				}
				else if (chara.myClass == Character.Class.Mage &&
				    (key == Token.TokenType.Mage || key == Token.TokenType.PlayerSpecial)) {
					
					if(chara.isAlive) {
						puzzleManager.StartAttackCombo(i, comboKey.keyTokens[0], chara);
						return true;
					}
				}
				else if (chara.myClass == Character.Class.Healer &&
				    (key == Token.TokenType.Healer || key == Token.TokenType.PlayerSpecial)) {
					
					if(chara.isAlive) {
						puzzleManager.StartAttackCombo(i, comboKey.keyTokens[0], chara);
						return true;
					}
				}
			}
		}
		
		// This is also reached when every member who fits the key is dead.
		return false;
	}

	public override bool TutorialExecute (TutorialManager gameManager, TutorialPuzzleManager puzzleManager, ComboKey comboKey, System.Collections.Generic.List<Character> partyList)
	{
		if (puzzleManager.puzzleState == TutorialPuzzleManager.PuzzleState.NormalMode) {	
			// There is no alive check and no PlayerSpecial match here. A PlayerSpecial key always
			// returns false, and a dead member of the matching class can still attack.
			Token.TokenType key = comboKey.keyTokens[0].type;
			for(int i = 0; i < partyList.Count; i++) {
				Character chara = partyList[i];
				
				if (chara.myClass == Character.Class.Fighter &&
				    key == Token.TokenType.Fighter) {
					
					puzzleManager.StartAttackCombo(i, comboKey.keyTokens[0], chara);
					return true;
				}
				else if (chara.myClass == Character.Class.Archer &&
				    key == Token.TokenType.Archer) {
					
					puzzleManager.StartAttackCombo(i, comboKey.keyTokens[0], chara);
					return true;
				}
				else if (chara.myClass == Character.Class.Mage &&
				    key == Token.TokenType.Mage) {
					
					puzzleManager.StartAttackCombo(i, comboKey.keyTokens[0], chara);
					return true;
				}
				else if (chara.myClass == Character.Class.Healer &&
				    key == Token.TokenType.Healer) {
					
					puzzleManager.StartAttackCombo(i, comboKey.keyTokens[0], chara);
					return true;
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
