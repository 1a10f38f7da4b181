/*
 * Base for combo effects: a subclass lists the key strings it matches and runs against either the
 * normal or the tutorial managers, returning success.
 */
using System.Collections.Generic;

public abstract class Combo
{
	public abstract bool Execute(GameManager gameManager, PuzzleManager puzzleManager,ComboKey comboKey, System.Collections.Generic.List<Character> partyList);
	public abstract bool TutorialExecute(TutorialManager gameManager, TutorialPuzzleManager puzzleManager,ComboKey comboKey, System.Collections.Generic.List<Character> partyList);
	public abstract string[] keys { get; }
}
