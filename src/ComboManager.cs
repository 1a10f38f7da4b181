/*
 * Maps key strings to combo objects and sends a ComboKey to the matching combo, for either the
 * normal game or the tutorial. The table is filled once in the constructor. gameManager must be
 * set before ProcessCombo, because it is passed to the combo as is.
 */
using System.Collections.Generic;

public class ComboManager
{
	private GameManager m_gameManager;
	private Dictionary<string, Combo> m_combos;

	public ComboManager()
	{
		m_combos = new Dictionary<string, Combo>();
		// Dictionary.Add throws on a duplicate key, so no two registered combos may share a key
		// string.
		AddComboWithAllKeys(new StandardAttackCombo());
		AddComboWithAllKeys(new CreateAttackTokenCombo());	
		AddComboWithAllKeys(new LevelUpCombo());
		
		AddComboWithAllKeys(new CreateSuperStrikerCombo());
		
	}
	
	public GameManager gameManager
	{
		get{return m_gameManager;}
		set{m_gameManager = value;}
	}
	
	public bool ProcessCombo(ComboKey comboKey,PuzzleManager puzzleManager, List<Character> partyList)
	{
		string key = comboKey.ToString();
		bool success;
		if(m_combos.ContainsKey(key))
		{
			Combo comboValue = this.m_combos[key];
			success = comboValue.Execute(m_gameManager, puzzleManager, comboKey, partyList);
		}
		else{
			success = false;
		}
		return success;
	}
	
	/// <summary>
	/// Only reports whether a combo is registered for the key. It runs nothing, and its
	/// puzzleManager and partyList arguments are not read.
	/// </summary>
	public bool CheckCombo(ComboKey comboKey, PuzzleManager puzzleManager, List<Character> partyList){
		bool result = false;
		
		string key = comboKey.ToString();
		if(m_combos.ContainsKey(key)){
			result = true;
		}

		
		return result;
	}
	
	private void AddComboWithAllKeys(Combo combo)
	{
		string[] comboKeys = combo.keys;
		foreach (string key in comboKeys) {
			m_combos.Add(key, combo);
		}
	}

	public bool ProcessTutorialCombo (ComboKey comboKey, TutorialPuzzleManager puzzleManager,
	                                  List<Character> partyList)
	{
		string key = comboKey.ToString();
		bool success;
		if(m_combos.ContainsKey(key))
		{
			Combo comboValue = this.m_combos[key];
			// Passes the static TutorialManager.m_gameManager rather than the gameManager
			// property.
			success = comboValue.TutorialExecute(TutorialManager.m_gameManager, puzzleManager, comboKey, partyList);
		}
		else{
			success = false;
		}
		return success;
	}
}
