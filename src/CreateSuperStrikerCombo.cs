/// <summary>
/// Combo that takes a combo key whose first token is a class token type, finds the party member of
/// that class, and asks the puzzle manager to create a super striker for it. Execute acts only in
/// normal mode or during the special tagged "MageSpecial01". The tutorial path never acts.
/// </summary>
public class CreateSuperStrikerCombo : Combo
{
	/// <summary>
	/// Each key is one class token type's name written three times in a row, e.g. Archer gives
	/// "ArcherArcherArcher".
	/// </summary>
	private static string[] m_keys = {
		Token.TokenType.Archer.ToString() + Token.TokenType.Archer.ToString() + Token.TokenType.Archer.ToString(),
		Token.TokenType.Fighter.ToString() + Token.TokenType.Fighter.ToString() + Token.TokenType.Fighter.ToString(),
		Token.TokenType.Mage.ToString() + Token.TokenType.Mage.ToString() + Token.TokenType.Mage.ToString(),
		Token.TokenType.Healer.ToString() + Token.TokenType.Healer.ToString() + Token.TokenType.Healer.ToString(),
	};
	
	public override bool Execute (GameManager gameManager, PuzzleManager puzzleManager, ComboKey comboKey, System.Collections.Generic.List<Character> partyList)
	{
		if (puzzleManager.puzzleState == PuzzleManager.PuzzleState.NormalMode ||
		    (puzzleManager.puzzleState == PuzzleManager.PuzzleState.SpecialMode &&
		 		puzzleManager.currentSpecial.tag == "MageSpecial01")) {
			
			// Only the first token's type decides the class. The party is searched in list order,
			// and the first member whose class matches wins, with no alive check. If no member has
			// that class, the method returns false.
			Token.TokenType key = comboKey.keyTokens[0].type;
			for(int i = 0; i < partyList.Count; i++) {
				Character chara = partyList[i];
				
				if (chara.myClass == Character.Class.Fighter &&
				    key == Token.TokenType.Fighter) {
					
					puzzleManager.CreateSuperStriker(chara);
					return true;
				}
				else if (chara.myClass == Character.Class.Archer &&
				    key == Token.TokenType.Archer) {
					
					puzzleManager.CreateSuperStriker(chara);
					return true;
				}
				else if (chara.myClass == Character.Class.Mage &&
				    key == Token.TokenType.Mage) {
					
					puzzleManager.CreateSuperStriker(chara);
					return true;
				}
				else if (chara.myClass == Character.Class.Healer &&
				    key == Token.TokenType.Healer) {
					
					puzzleManager.CreateSuperStriker(chara);
					return true;
				}
			}
		}
		
		return false;
	}
	
	public override bool TutorialExecute (TutorialManager gameManager, TutorialPuzzleManager puzzleManager, ComboKey comboKey, System.Collections.Generic.List<Character> partyList)
	{
		return false;
	}
	
	public override string[] keys {
		get {
			return m_keys;
		}
	}
}
