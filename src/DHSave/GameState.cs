/*
 * Snapshots a run in progress into one named save through the GameSerializer singleton, then later
 * restores it onto the live manager singletons. saveState empties the serializer's buffer and
 * writes the following: per-class character values, special-skill button states, difficulty, run
 * totals, puzzle mode and, in normal mode, the first enemy's status. It then flushes the buffer to
 * the file and empties it again. loadState reverses this: it reads the file into an emptied
 * buffer, pushes values back into characters, buttons, managers and a freshly spawned enemy, and
 * finally deletes the file, so each save can be resumed once.
 */
using UnityEngine;

namespace DHSave
{
	/// <summary>
	/// Holds no instance data. Each private constant is a key used by both saveState and loadState,
	/// so changing a constant's string moves where both sides read and write, and saves made under
	/// the old string are no longer found.
	/// </summary>
	public class GameState
	{
		//serializable save game state
		#region SERIALIZABLE STATE DEFINITIONS
		//Fighter State
		private const string FighterLevel = "FighterLevel";
		private const string FighterInternalLevel = "FighterInternalLevel";
		private const string FighterHealth = "FighterHealth";
		private const string FighterEnergy = "FighterEnergy";
		private const string FighterStatus = "FighterStatus";
		private const string FighterSkill1State = "FighterSkill1State";
		private const string FighterSkill2State = "FighterSkill2State";
		private const string FighterSkill3State = "FighterSkill3State";
		
		//Mage State
		private const string MageLevel = "MageLevel";
		private const string MageInternalLevel = "MageInternalLevel";
		private const string MageHealth = "MageHealth";
		private const string MageEnergy = "MageEnergy";
		private const string MageStatus = "MageStatus";
		private const string MageSkill1State = "MageSkill1State";
		private const string MageSkill2State = "MageSkill2State";
		private const string MageSkill3State = "MageSkill3State";
		
		//Healer State
		private const string HealerLevel = "HealerLevel";
		private const string HealerInternalLevel = "HealerInternalLevel";
		private const string HealerHealth = "HealerHealth";
		private const string HealerEnergy = "HealerEnergy";
		private const string HealerStatus = "HealerStatus";
		private const string HealerSkill1State = "HealerSkill1State";
		private const string HealerSkill2State = "HealerSkill2State";
		private const string HealerSkill3State = "HealerSkill3State";
		
		//Archer State
		private const string ArcherLevel = "ArcherLevel";
		private const string ArcherInternalLevel = "ArcherInternalLevel";
		private const string ArcherHealth = "ArcherHealth";
		private const string ArcherEnergy = "ArcherEnergy";
		private const string ArcherStatus = "ArcherStatus";
		private const string ArcherSkill1State = "ArcherSkill1State";
		private const string ArcherSkill2State = "ArcherSkill2State";
		private const string ArcherSkill3State = "ArcherSkill3State";
		
		//Encounter Level
		private const string EncounterNumber = "EncounterNumber";
		private const string DifficultyMode = "DifficultyMode";
		private const string PuzzleMode = "PuzzleMode";
		
		//Game Level State
		private const string CurrentGameTime = "CurrentGameTime";
		private const string ComboPoints = "ComboPoints";
		private const string DamageTaken = "DamageTaken";
		private const string HighestLevel = "HighestLevel";
		private const string CharKO = "CharKO";
		private const string UsedSpecial = "UsedSpecial";
		private const string UsedFinalFighterSkill = "UsedFinalFighterSkill";
		private const string UsedFinalMageSkill = "UsedFinalMageSkill";
		private const string UsedFinalHealerSkill = "UsedHealerFighterSkill";
		private const string UsedFinalArcherSkill = "UsedArcherFighterSkill";
		
		//Enemy State
		private const string CurrentEnemy = "CurrentEnemy";
		private const string EnemyHealth = "EnemyHealth";
		private const string EnemyPoisonState = "EnemyPoisonState";
		private const string EnemyPoisonAmount = "EnemyPoisonAmount";
		private const string EnemyWeakState = "EnemyWeakState";
		private const string EnemyWeakAmount = "EnemyWeakAmount";
		private const string EnemyArmorPierceState = "EnemyArmorPierceState";
		private const string EnemyArmorPierceAmount = "EnemyArmorPierceAmount";
	
		/// <summary>
		/// Name passed to the serializer for the existence check, writing, reading and deletion;
		/// clearState also looks it up as a PlayerPrefs key.
		/// </summary>
		public const string SaveFileName =  "__DUNGEON_HEARTS_SAVE__";
		
		public GameState()
		{
		}
		#endregion
		
		/// <summary>
		/// True when the serializer reports stored data under SaveFileName. Because loadState
		/// deletes that data after reading it, this turns false after a load until saveState runs
		/// again.
		/// </summary>
		public bool saveStateExists()
		{
			return GameSerializer.Instance.SerializedDataExists(SaveFileName);
		}
		
		/// <summary>
		/// Reads the party list, the four special-button lists and the current encounter directly,
		/// so all of them must be set up before this is called.
		/// </summary>
		public void saveState()
		{
			GameManager gameManager = GameManager.m_gameManager;
			PuzzleManager puzzleManager = PuzzleManager.m_puzzleManager;
			PartyManager partyManager = PartyManager.m_partyManager;
			UIManager uiManager = UIManager.m_UIManager;
			GameSerializer serializer = GameSerializer.Instance;
			
			// Emptying the buffer first keeps keys left over from an earlier save or load from
			// being written into this file.
			serializer.ClearSerializedData();
			
			//Character State
			Character[] characterList = partyManager.partyList;
			// Each character writes to its own class's key set. A class absent from partyList
			// leaves its keys unwritten, and two members of one class would leave only the later
			// member's values.
			foreach(Character character in characterList)
			{
				if(character.myClass == Character.Class.Fighter)
				{
					// In bonus mode lastLevel and lastInternalLevel are saved in place of the
					// current values, and loadState puts them back into level and internalLevel.
					// Health, energy and status come from current values in both modes.
					if(puzzleManager.m_puzzleState == PuzzleManager.PuzzleState.BonusMode)
					{
						serializer.SaveInt(FighterLevel, character.lastLevel);
						serializer.SaveFloat(FighterInternalLevel, character.lastInternalLevel);
					}
					else
					{
						serializer.SaveInt(FighterLevel, character.level);
						serializer.SaveFloat(FighterInternalLevel, character.internalLevel);
					}
					
					serializer.SaveInt(FighterHealth, character.health);
					serializer.SaveInt(FighterEnergy, character.currentEnergy);
					// Status is stored as its enum integer and handed back to Reinitialize on
					// load.
					serializer.SaveInt(FighterStatus, (int)character.currentStatus);
				}
				else if(character.myClass == Character.Class.Mage)
				{
					if(puzzleManager.m_puzzleState == PuzzleManager.PuzzleState.BonusMode)
					{
						serializer.SaveInt(MageLevel, character.lastLevel);
						serializer.SaveFloat(MageInternalLevel, character.lastInternalLevel);
					}
					else
					{
						serializer.SaveInt(MageLevel, character.level);
						serializer.SaveFloat(MageInternalLevel, character.internalLevel);
					}
					
					serializer.SaveInt(MageHealth, character.health);
					serializer.SaveInt(MageEnergy, character.currentEnergy);
					serializer.SaveInt(MageStatus, (int)character.currentStatus);
				}
				else if(character.myClass == Character.Class.Healer)
				{
					if(puzzleManager.m_puzzleState == PuzzleManager.PuzzleState.BonusMode)
					{
						serializer.SaveInt(HealerLevel, character.lastLevel);
						serializer.SaveFloat(HealerInternalLevel, character.lastInternalLevel);
					}
					else
					{
						serializer.SaveInt(HealerLevel, character.level);
						serializer.SaveFloat(HealerInternalLevel, character.internalLevel);
					}
					
					serializer.SaveInt(HealerHealth, character.health);
					serializer.SaveInt(HealerEnergy, character.currentEnergy);
					serializer.SaveInt(HealerStatus, (int)character.currentStatus);
				}
				else if(character.myClass == Character.Class.Archer)
				{
					if(puzzleManager.m_puzzleState == PuzzleManager.PuzzleState.BonusMode)
					{
						serializer.SaveInt(ArcherLevel, character.lastLevel);
						serializer.SaveFloat(ArcherInternalLevel, character.lastInternalLevel);
					}
					else
					{
						serializer.SaveInt(ArcherLevel, character.level);
						serializer.SaveFloat(ArcherInternalLevel, character.internalLevel);
					}
					
					serializer.SaveInt(ArcherHealth, character.health);
					serializer.SaveInt(ArcherEnergy, character.currentEnergy);
					serializer.SaveInt(ArcherStatus, (int)character.currentStatus);
				}	
			}
			
			//Character Skill State
			foreach(Button button in uiManager.fighterSpecials)
			{
				// Only buttons whose m_skillLevel is 1, 2 or 3 are saved. The state is stored as
				// its enum integer and cast back to Button.ButtonState on load, so reordering that
				// enum changes what older saves restore.
				if(button.m_skillLevel == 1)
				{
					serializer.SaveInt(FighterSkill1State, (int)button.state);
				}
				else if(button.m_skillLevel == 2)
				{
					serializer.SaveInt(FighterSkill2State, (int)button.state);
				}
				else if(button.m_skillLevel == 3)
				{
					serializer.SaveInt(FighterSkill3State, (int)button.state);
				}
			}
			
			foreach(Button button in uiManager.mageSpecials)
			{
				if(button.m_skillLevel == 1)
				{
					serializer.SaveInt(MageSkill1State, (int)button.state);
				}
				else if(button.m_skillLevel == 2)
				{
					serializer.SaveInt(MageSkill2State, (int)button.state);
				}
				else if(button.m_skillLevel == 3)
				{
					serializer.SaveInt(MageSkill3State, (int)button.state);
				}
			}
			
			foreach(Button button in uiManager.healerSpecials)
			{
				if(button.m_skillLevel == 1)
				{
					serializer.SaveInt(HealerSkill1State, (int)button.state);
				}
				else if(button.m_skillLevel == 2)
				{
					serializer.SaveInt(HealerSkill2State, (int)button.state);
				}
				else if(button.m_skillLevel == 3)
				{
					serializer.SaveInt(HealerSkill3State, (int)button.state);
				}
			}
			
			foreach(Button button in uiManager.archerSpecials)
			{
				if(button.m_skillLevel == 1)
				{
					serializer.SaveInt(ArcherSkill1State, (int)button.state);
				}
				else if(button.m_skillLevel == 2)
				{
					serializer.SaveInt(ArcherSkill2State, (int)button.state);
				}
				else if(button.m_skillLevel == 3)
				{
					serializer.SaveInt(ArcherSkill3State, (int)button.state);
				}
			}
			
			//Save Difficulty State
			serializer.SaveInt(DifficultyMode, PlayerPrefs.GetInt("Difficulty"));
			
			//Save Game State
			serializer.SaveFloat(CurrentGameTime, gameManager.gameTime);
			// Run totals and the four final-skill flags come from GameManager, except charKO,
			// which PartyManager holds; loadState writes each back to the same owner.
			serializer.SaveInt(HighestLevel, gameManager.highestLevel);
			serializer.SaveInt(ComboPoints, gameManager.totalComboPoints);
			serializer.SaveInt(DamageTaken, gameManager.damageTaken);
			serializer.SaveBool(CharKO, partyManager.charKO);
			serializer.SaveBool(UsedSpecial, gameManager.usedSpecial);
			serializer.SaveBool(UsedFinalFighterSkill, gameManager.usedFinalFighterSkill);
			serializer.SaveBool(UsedFinalMageSkill, gameManager.usedFinalMageSkill);
			serializer.SaveBool(UsedFinalHealerSkill, gameManager.usedFinalHealerSkill);
			serializer.SaveBool(UsedFinalArcherSkill, gameManager.usedFinalArcherSkill);
			
			// Mode is stored as the exact text "BonusMode" or "NormalMode". loadState compares
			// against these strings, so any other value restores neither an enemy nor bonus mode.
			if(puzzleManager.m_puzzleState == PuzzleManager.PuzzleState.BonusMode)
			{
				serializer.SaveString(PuzzleMode, "BonusMode");
			}
			else
			{
				serializer.SaveString(PuzzleMode, "NormalMode");
				// Enemy keys are written only in normal mode with at least one enemy in the
				// encounter, and only for enemyList[0]; any further enemies in the list are not
				// recorded.
				if(puzzleManager.currentEncounter.enemyList.Count > 0)
				{
					Enemy enemy = puzzleManager.currentEncounter.enemyList[0];
					
					//Enemy State
					serializer.SaveInt(CurrentEnemy, (int)enemy.m_enemyType);
					serializer.SaveInt(EnemyHealth, enemy.health);
					serializer.SaveBool(EnemyPoisonState, enemy.poisonState);
					serializer.SaveInt(EnemyPoisonAmount, enemy.poisonAmt);
					serializer.SaveBool(EnemyWeakState, enemy.weakState);
					serializer.SaveInt(EnemyWeakAmount, enemy.weakAmt);
					serializer.SaveBool(EnemyArmorPierceState, enemy.armorPierceState);
					serializer.SaveInt(EnemyArmorPierceAmount, enemy.armorPierceAmt);
				}
			}
			
			// The encounter number is saved in both modes.
			serializer.SaveInt(EncounterNumber, puzzleManager.encounterNum);
			// Writes the buffer to the file, then empties it so this save's data does not carry
			// over into the next serializer operation.
			serializer.SerializeDataToFile(SaveFileName);
			serializer.ClearSerializedData();
		}
	
		/// <summary>
		/// Restores a run written by saveState and then deletes the save. Values are written into
		/// existing characters, buttons and managers rather than new ones, so those must exist
		/// already; the enemy is the only object this method spawns.
		/// </summary>
		public void loadState()
		{
			GameManager gameManager = GameManager.m_gameManager;
			PuzzleManager puzzleManager = PuzzleManager.m_puzzleManager;
			PartyManager partyManager = PartyManager.m_partyManager;
			UIManager uiManager = UIManager.m_UIManager;
			GameSerializer serializer = GameSerializer.Instance;
			
			//Clear State
			serializer.ClearSerializedData();
			
			// Reads the file into the buffer just emptied, so every Load call below sees only this
			// save's values.
			serializer.DeserializeDataFromFile(SaveFileName);
			
			//Character State
			Character[] characterList = partyManager.partyList;
			foreach(Character character in characterList)
			{
				if(character.myClass == Character.Class.Fighter)
				{
					// After a bonus-mode save, the value written here is the character's
					// lastLevel, so it comes back at that earlier level.
					character.level = serializer.LoadInt(FighterLevel);
					character.internalLevel = serializer.LoadFloat(FighterInternalLevel);
					character.health = serializer.LoadInt(FighterHealth);
					character.currentEnergy = serializer.LoadInt(FighterEnergy);
					// Reinitialize receives the saved status only after level, internal level,
					// health and energy are assigned, so it runs with the restored values already
					// in place.
					character.Reinitialize(serializer.LoadInt(FighterStatus));
				}
				else if(character.myClass == Character.Class.Mage)
				{
					character.level = serializer.LoadInt(MageLevel);
					character.internalLevel = serializer.LoadFloat(MageInternalLevel);
					character.health = serializer.LoadInt(MageHealth);
					character.currentEnergy = serializer.LoadInt(MageEnergy);
					character.Reinitialize(serializer.LoadInt(MageStatus));
				}
				else if(character.myClass == Character.Class.Healer)
				{
					character.level = serializer.LoadInt(HealerLevel);
					character.internalLevel = serializer.LoadFloat(HealerInternalLevel);
					character.health = serializer.LoadInt(HealerHealth);
					character.currentEnergy = serializer.LoadInt(HealerEnergy);
					character.Reinitialize(serializer.LoadInt(HealerStatus));
				}
				else if(character.myClass == Character.Class.Archer)
				{
					character.level = serializer.LoadInt(ArcherLevel);
					character.internalLevel = serializer.LoadFloat(ArcherInternalLevel);
					character.health = serializer.LoadInt(ArcherHealth);
					character.currentEnergy = serializer.LoadInt(ArcherEnergy);
					character.Reinitialize(serializer.LoadInt(ArcherStatus));
				}
				
				// UI health, energy and level are refreshed for every party member after its
				// values are set, including one whose class matched none of the four branches.
				uiManager.UpdateHealth(character);
				uiManager.UpdateEnergy(character);
				uiManager.UpdateLevel(character);
			}
			
			//Character Skill State
			foreach(Button button in uiManager.fighterSpecials)
			{
				if(button.m_skillLevel == 1)
				{
					// The saved integer is cast straight to ButtonState and applied through
					// ChangeState rather than by assigning the state field.
					button.ChangeState((Button.ButtonState)serializer.LoadInt(FighterSkill1State));
				}
				else if(button.m_skillLevel == 2)
				{
					button.ChangeState((Button.ButtonState)serializer.LoadInt(FighterSkill2State));
				}
				else if(button.m_skillLevel == 3)
				{
					button.ChangeState((Button.ButtonState)serializer.LoadInt(FighterSkill3State));
				}
			}
			
			foreach(Button button in uiManager.mageSpecials)
			{
				if(button.m_skillLevel == 1)
				{
					button.ChangeState((Button.ButtonState)serializer.LoadInt(MageSkill1State));
				}
				else if(button.m_skillLevel == 2)
				{
					button.ChangeState((Button.ButtonState)serializer.LoadInt(MageSkill2State));
				}
				else if(button.m_skillLevel == 3)
				{
					button.ChangeState((Button.ButtonState)serializer.LoadInt(MageSkill3State));
				}
			}
			
			foreach(Button button in uiManager.healerSpecials)
			{
				if(button.m_skillLevel == 1)
				{
					button.ChangeState((Button.ButtonState)serializer.LoadInt(HealerSkill1State));
				}
				else if(button.m_skillLevel == 2)
				{
					button.ChangeState((Button.ButtonState)serializer.LoadInt(HealerSkill2State));
				}
				else if(button.m_skillLevel == 3)
				{
					button.ChangeState((Button.ButtonState)serializer.LoadInt(HealerSkill3State));
				}
			}
			
			foreach(Button button in uiManager.archerSpecials)
			{
				if(button.m_skillLevel == 1)
				{
					button.ChangeState((Button.ButtonState)serializer.LoadInt(ArcherSkill1State));
				}
				else if(button.m_skillLevel == 2)
				{
					button.ChangeState((Button.ButtonState)serializer.LoadInt(ArcherSkill2State));
				}
				else if(button.m_skillLevel == 3)
				{
					button.ChangeState((Button.ButtonState)serializer.LoadInt(ArcherSkill3State));
				}
			}
			
			//Game State
			gameManager.gameTime = serializer.LoadFloat(CurrentGameTime);
			gameManager.highestLevel = serializer.LoadInt(HighestLevel);
			gameManager.totalComboPoints = serializer.LoadInt(ComboPoints);
			gameManager.damageTaken = serializer.LoadInt(DamageTaken);
			partyManager.charKO = serializer.LoadBool(CharKO);
			gameManager.usedSpecial = serializer.LoadBool(UsedSpecial);
			gameManager.usedFinalFighterSkill = serializer.LoadBool(UsedFinalFighterSkill);
			gameManager.usedFinalMageSkill = serializer.LoadBool(UsedFinalMageSkill);
			gameManager.usedFinalHealerSkill = serializer.LoadBool(UsedFinalHealerSkill);
			gameManager.usedFinalArcherSkill = serializer.LoadBool(UsedFinalArcherSkill);
			
			//Difficulty State
			int difficulty = serializer.LoadInt(DifficultyMode);
			// Settings change only when the saved difficulty differs from the current PlayerPrefs
			// value. The stored integer maps 0 to Normal, 2 to Easy and any other value to Hard.
			// For example, a saved 2 with PlayerPrefs holding 0 sets Easy and writes 2 back, while
			// a saved 1 sets Hard.
			if(PlayerPrefs.GetInt("Difficulty") != difficulty)
			{
				if(difficulty == 0)
				{
					SettingsLoader.m_settingsLoader.m_difficulty = SettingsLoader.Difficulty.Normal;	
				}
				else if(difficulty == 2)
				{
					SettingsLoader.m_settingsLoader.m_difficulty = SettingsLoader.Difficulty.Easy;										
				}
				else
				{
					SettingsLoader.m_settingsLoader.m_difficulty = SettingsLoader.Difficulty.Hard;
				}
				
				// Persists the restored difficulty so PlayerPrefs and SettingsLoader agree.
				PlayerPrefs.SetInt("Difficulty", difficulty);
				PlayerPrefs.Save();
			}
			
			//Encounter Level
			puzzleManager.encounterNum = serializer.LoadInt(EncounterNumber);
			// encounterNum is assigned just above, so it is in place before the enemy is spawned
			// and before the check against 23 below reads it.
			string puzzleMode = serializer.LoadString(PuzzleMode);
	
			if(puzzleMode == "NormalMode")
			{
				// Saved enemy health of zero or less is treated as a defeated enemy. The encounter
				// number is advanced by one and the puzzle enters bonus mode, so no enemy is
				// spawned. For example, saved encounter 5 with enemy health 0 resumes at encounter
				// 6 in bonus mode.
				if(serializer.LoadInt(EnemyHealth) <= 0)
				{
					puzzleManager.encounterNum++;
					puzzleManager.puzzleState = PuzzleManager.PuzzleState.BonusMode;
				}
				else
				{
					// Enemies are spawned first; the saved values are then applied to
					// aliveEnemyList[0], the counterpart of the single enemy saveState recorded.
					puzzleManager.SpawnEnemies();
				    
					// If spawning leaves no living enemy, the saved enemy values are skipped.
					if(puzzleManager.currentEncounter.aliveEnemyList.Count > 0)
					{
						Enemy enemy = puzzleManager.currentEncounter.aliveEnemyList[0];
					  // At encounter number 23 the enemy's current animation is stopped and its
					  // "idle" clip played before its state is restored.
					  if(puzzleManager.encounterNum == 23)
						{
						  enemy.animation.Stop();
						  enemy.animation.Play("idle");
						}
						
						// Health is restored before poison, armor pierce and weakness are
						// reapplied through the Inflict methods with their saved amounts; each is
						// applied only when its saved flag is true.
						enemy.health = serializer.LoadInt(EnemyHealth);
						if(serializer.LoadBool(EnemyPoisonState))
						{
							enemy.InflictPoison(serializer.LoadInt(EnemyPoisonAmount));
						}
						
						if(serializer.LoadBool(EnemyArmorPierceState))
						{
							enemy.InflictArmorPierce(serializer.LoadInt(EnemyArmorPierceAmount));
						}
						
						if(serializer.LoadBool(EnemyWeakState))
						{
							enemy.InflictWeak(serializer.LoadInt(EnemyWeakAmount));
						}
						
						// Reinitialize runs last, after health and all status effects are in
						// place.
						enemy.Reinitialize();
					}
				}
			}
			else if(puzzleMode == "BonusMode")
			{
				// Bonus mode restores only the puzzle state; no enemy values are read.
				puzzleManager.puzzleState = PuzzleManager.PuzzleState.BonusMode;
			}
			
			//Lastly delete and clear the state
			serializer.ClearSerializedData();
			// The buffer is emptied before the file is deleted, leaving neither memory nor disk
			// holding this save.
			serializer.DeleteSerializedDataFromFile(SaveFileName);
		}
		
		/// <summary>
		/// Removes the save only if it is stored in PlayerPrefs under the save name.
		/// PlayerPrefs.Save is called only when that key exists.
		/// </summary>
		public void clearState()
		{
			if(PlayerPrefs.HasKey(SaveFileName))
			{
				PlayerPrefs.DeleteKey(SaveFileName);
				PlayerPrefs.Save();
			}
		}
	}
}
