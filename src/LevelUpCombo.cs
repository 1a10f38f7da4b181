/// <summary>
/// Combo that levels up one party member when the first token of the combo key is a class XP token
/// type. Each key is one XP token type's name written three times. In the real game, Execute acts
/// only in bonus mode and hands the matching Character to the game manager. The tutorial path skips
/// any mode check and passes only the class to the tutorial manager.
/// </summary>
public class LevelUpCombo : Combo
{
	private static string[] m_keys = {
		Token.TokenType.ArcherXP.ToString() + Token.TokenType.ArcherXP.ToString() + Token.TokenType.ArcherXP.ToString(),
		Token.TokenType.FighterXP.ToString() + Token.TokenType.FighterXP.ToString() + Token.TokenType.FighterXP.ToString(),
		Token.TokenType.MageXP.ToString() + Token.TokenType.MageXP.ToString() + Token.TokenType.MageXP.ToString(),
		Token.TokenType.HealerXP.ToString() + Token.TokenType.HealerXP.ToString() + Token.TokenType.HealerXP.ToString(),
	};
	
	public override bool Execute (GameManager gameManager, PuzzleManager puzzleManager, ComboKey comboKey, System.Collections.Generic.List<Character> partyList)
	{
		if (puzzleManager.puzzleState == PuzzleManager.PuzzleState.BonusMode) {
			// The class is chosen by the first token alone. The party is scanned in list order,
			// and the first member of the matching class is levelled, with no alive check. The
			// method returns false outside bonus mode, or when no member has that class.
			Token.TokenType key = comboKey.keyTokens[0].type;
			for(int i = 0; i < partyList.Count; i++) {
				Character chara = partyList[i];
				
				if (chara.myClass == Character.Class.Fighter &&
				    key == Token.TokenType.FighterXP) {
				
					gameManager.LevelUp(chara);
					return true;
				}
				else if (chara.myClass == Character.Class.Archer &&
				    key == Token.TokenType.ArcherXP) {
					
					gameManager.LevelUp(chara);
					return true;
				}
				else if (chara.myClass == Character.Class.Mage &&
				    key == Token.TokenType.MageXP) {
					
					gameManager.LevelUp(chara);
					return true;
				}
				else if (chara.myClass == Character.Class.Healer &&
				    key == Token.TokenType.HealerXP) {
					
					gameManager.LevelUp(chara);
					return true;
				}
			}
		}
		
		return false;
	}
				
	public override bool TutorialExecute (TutorialManager gameManager, TutorialPuzzleManager puzzleManager, ComboKey comboKey, System.Collections.Generic.List<Character> partyList)
	{
		// Unlike Execute, there is no puzzle state check here, and LevelUp receives the class
		// rather than the character.
		Token.TokenType key = comboKey.keyTokens[0].type;
		for(int i = 0; i < partyList.Count; i++) {
			Character chara = partyList[i];
			
			if (chara.myClass == Character.Class.Fighter &&
			    key == Token.TokenType.FighterXP) {
				
				gameManager.LevelUp(chara.myClass);
				return true;
			}
			else if (chara.myClass == Character.Class.Archer &&
			    key == Token.TokenType.ArcherXP) {
				
				gameManager.LevelUp(chara.myClass);
				return true;
			}
			else if (chara.myClass == Character.Class.Mage &&
			    key == Token.TokenType.MageXP) {
				
				gameManager.LevelUp(chara.myClass);
				return true;
			}
			else if (chara.myClass == Character.Class.Healer &&
			    key == Token.TokenType.HealerXP) {
				
				gameManager.LevelUp(chara.myClass);
				return true;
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
