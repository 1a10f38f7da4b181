/*
 * Drives the party HUD for four classes, Fighter, Mage, Healer and Archer, whose per-class arrays
 * such as the bars are indexed 0 to 3 in that order. One instance registers itself as m_UIManager
 * in Awake and can switch to larger cursors on wide screens. Initialize or InitializeFromSavedGame
 * prepares the special tokens; afterwards the Update methods rescale bars and swap digit meshes,
 * and the button methods move tokens between Locked, Inactive and Active. Two flags per class
 * track those states: whether a special has been unlocked, and whether every token is Active or
 * Locked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIManager : MonoBehaviour 
{	
	// Bars
	public Transform[] m_healthBars;
	/// <summary>
	/// Like m_healthBars, one bar per class at index 0 Fighter, 1 Mage, 2 Healer, 3 Archer; only
	/// the x scale is ever changed.
	/// </summary>
	public Transform[] m_energyBars;
	
	// Numbers
	public Mesh[] m_numberList;
	
	/// <summary>
	/// UpdateLevel writes the tens digit to slot 0 and the units digit to slot 1, so each array
	/// needs at least two entries and one per digit of the level.
	/// </summary>
	public MeshFilter[] m_numSlotsFighter;
	public MeshFilter[] m_numSlotsMage;
	public MeshFilter[] m_numSlotsHealer;
	public MeshFilter[] m_numSlotsArcher;
	
	// Specials Token
	public Button[] m_FighterSpecials;
	/// <summary>
	/// Initialize locks every token in these arrays, and CheckButtonLevel unlocks each one once the
	/// character's level reaches its m_minLevel.
	/// </summary>
	public Button[] m_MageSpecials;
	public Button[] m_HealerSpecials;
	public Button[] m_ArcherSpecials;	
	
	/// <summary>
	/// Read-only views of the token arrays and the per-class flags; the flags are written only
	/// inside this class.
	/// </summary>
	public Button[] fighterSpecials
	{
		get { return m_FighterSpecials; }
	}
	
	public Button[] mageSpecials
	{
		get { return m_MageSpecials; }
	}
	
	public Button[] healerSpecials
	{
		get { return m_HealerSpecials; }
	}
	
	public Button[] archerSpecials
	{
		get { return m_ArcherSpecials; }
	}
	
	public bool activeFighterSpecial
	{
		get { return m_activeFighterSpecial; }
	}
	
	public bool activeMageSpecial
	{
		get { return m_activeMageSpecial; }
	}
	
	public bool activeHealerSpecial
	{
		get { return m_activeHealerSpecial; }
	}
	
	public bool activeArcherSpecial
	{
		get { return m_activeArcherSpecial; }
	}
	
	public bool allFighterSpecialsActive
	{
		get { return m_allFighterSpecialsActive; }
	}
	public bool allMageSpecialsActive
	{
		get { return m_allMageSpecialsActive; }
	}
	
	public bool allHealerSpecialsActive
	{
		get { return m_allHealerSpecialsActive; }
	}
	
	public bool allArcherSpecialsActive
	{
		get { return m_allArcherSpecialsActive; }
	}
	
	// Status Effects
	public Material[] m_statusEffectMats;
	/// <summary>
	/// One status icon renderer per class, indexed 0 to 3; m_statusEffectMats holds one material
	/// per effect in the order UpdateStatusEffect uses.
	/// </summary>
	public Renderer[] m_statusEffectRenderers;
		
	/// <summary>
	/// True when every token of that class counts as Active or Locked; recomputed after tokens
	/// change state, and cleared whenever a token is returned to Inactive.
	/// </summary>
	bool m_allFighterSpecialsActive = false;
	bool m_allMageSpecialsActive = false;
	bool m_allHealerSpecialsActive = false;
	bool m_allArcherSpecialsActive = false;
	
	/// <summary>
	/// Set true once a token of that class leaves Locked; nothing in this class sets it back to
	/// false.
	/// </summary>
	bool m_activeFighterSpecial = false;
	bool m_activeMageSpecial = false;
	bool m_activeHealerSpecial = false;
	bool m_activeArcherSpecial = false;
	
	/// <summary>
	/// x-scale range of the bars: empty maps to 0.1, full health to 15.215 and full energy to
	/// 14.803.
	/// </summary>
	float m_minScale = .1f;
	float m_maxScale = 15.215f;
	float m_minEnergyScale = .1f;
	float m_maxEnergyScale = 14.803f;
	
	/// <summary>
	/// Level-up marker animations per class, 0 to 3; ShakeUI shakes the parent of the chosen entry.
	/// </summary>
	public Animation[] m_levelBounce;
	
	// Rolls
	public Transform[] m_charDamageRoll;
	public Transform[] m_enemyDamageRoll;
	
	/// <summary>
	/// m_skillActiveParticle is spawned when ActivateButton(Character) promotes a token,
	/// m_skillActivateParticle when ActivateSpecial runs; each prefab's own position is added as an
	/// offset from the token.
	/// </summary>
	public GameObject m_skillActiveParticle;
	public GameObject m_skillActivateParticle;
	
	/// <summary>
	/// The unlock clip plays when CheckButtonLevel unlocks a token outside Endless; the active clip
	/// plays when ActivateButton(Character) promotes one.
	/// </summary>
	public AudioClip m_audioSpecialUnlocked;
	public AudioClip m_audioSpecialActive;
	
	// Singleton
	public static UIManager m_UIManager;
	
	// Cursors
	public enum CursorState { Hand_Point, Hand_Open, Hand_Close, Attack, None }
	
	public CursorState m_cursorState;
	/// <summary>
	/// Larger cursors in the order point, open, close, attack, copied over the four defaults by
	/// Awake on screens at least 1600 pixels wide.
	/// </summary>
	public Texture2D[] m_cursors2x;
	
	public Texture2D m_handPoint;
	public Texture2D m_handOpen;
	public Texture2D m_handClose;
	public Texture2D m_attack;
	
	void Awake()
	{
		// The last instance to run Awake becomes the shared m_UIManager.
		m_UIManager = this;
		
		// The 2x cursors need at least four entries (point, open, close, attack) and are not
		// swapped in while the platform is None.
		if (Screen.width >= 1600 && m_cursors2x.Length > 0)
		{
			// SettingsLoader.m_settingsLoader is read during Awake here, so it must already be set
			// when the screen is wide and m_cursors2x is not empty.
			if (SettingsLoader.m_settingsLoader.m_platform != SettingsLoader.Platform.None)
			{
				m_handPoint = m_cursors2x[0];
				m_handOpen = m_cursors2x[1];
				m_handClose = m_cursors2x[2];
				m_attack = m_cursors2x[3];
			}
		}
	}

	/// <summary>
	/// Sets up the HUD for a new party: applies the stored colour-blind preference, locks every
	/// token, then per character refreshes the level digits and both bars and unlocks the specials
	/// its level allows. Locking comes first because CheckButtonLevel only unlocks tokens still
	/// Locked, so tokens left Active or Inactive from earlier would otherwise survive.
	/// </summary>
	public void Initialize(List<Character> party)
	{
		// Check for ColorBlind mode
		if(PlayerPrefs.GetInt("ColorBlind") == 1)
		{	
			// Only a stored 1 switches the token material; any other value, or no key (read as 0),
			// leaves the current material.
			SetColorBlind(true);
		}
		
		foreach (Button button in m_FighterSpecials)
		{
			button.ChangeState(Button.ButtonState.Locked);
		}

		foreach (Button button in m_MageSpecials)
		{
			button.ChangeState(Button.ButtonState.Locked);
		}
		
		foreach (Button button in m_HealerSpecials)
		{
			button.ChangeState(Button.ButtonState.Locked);
		}
		
		foreach (Button button in m_ArcherSpecials)
		{
			button.ChangeState(Button.ButtonState.Locked);
		}
		
		// Each character updates only the widgets of its own class, so two characters of one class
		// write to the same bar and slots.
		foreach(Character character in party) 
		{ 
			UpdateLevel(character);
			UpdateHealth(character);
			UpdateEnergy(character);
			CheckButtonLevel(character);
		}	
	}

	/// <summary>
	/// Rebuilds the per-class flags from token states that already exist, without changing any
	/// token, bar or digit. Example: tokens Active, Locked, Inactive give activeCount 1 and
	/// lockedCount 1, so the unlocked flag is set (1 &lt; 3) and the all-active flag is cleared (2
	/// ≠ 3).
	/// </summary>
	public void InitializeFromSavedGame(List<Character> party)
	{
		// Check for ColorBlind mode
		if(PlayerPrefs.GetInt("ColorBlind") == 1)
		{	
			SetColorBlind(true);
		}

		foreach(Character character in party)
		{
			// Determine which specials list to check
			Button[] specialList = m_FighterSpecials;
			// Mage
			if (character.myClass == Character.Class.Mage)
			{
				specialList = m_MageSpecials;
			}
			// Healer
			else if (character.myClass == Character.Class.Healer)
			{
				specialList = m_HealerSpecials;
			}
			// Archer
			else if (character.myClass == Character.Class.Archer)
			{
				specialList = m_ArcherSpecials;
			}
			
			int activeCount = 0;
			int lockedCount = 0;
			
			foreach (Button button in specialList)
			{
				if (button.state == Button.ButtonState.Active)
				{
					activeCount++;
				}
				else if (button.state == Button.ButtonState.Locked)
				{
					lockedCount++;
				}
			}
			
			// Any token that is not Locked means a special was unlocked; an empty list never sets
			// this flag.
			if (lockedCount < specialList.Length)
			{
				if (character.myClass == Character.Class.Fighter)
				{
					m_activeFighterSpecial = true;
				}
				else if (character.myClass == Character.Class.Mage)
				{
					m_activeMageSpecial = true;
				}
				else if (character.myClass == Character.Class.Healer)
				{
					m_activeHealerSpecial = true;
				}
				else if (character.myClass == Character.Class.Archer)
				{
					m_activeArcherSpecial = true;
				}
			}
	
			// All specials are active flag check
			if (activeCount + lockedCount == specialList.Length)
			{
				// All tokens being Locked also lands here, as does an empty list, where 0 equals
				// 0.
				if (character.myClass == Character.Class.Fighter)
				{
					m_allFighterSpecialsActive = true;
				}
				else if (character.myClass == Character.Class.Mage)
				{
					m_allMageSpecialsActive = true;
				}
				else if (character.myClass == Character.Class.Healer)
				{
					m_allHealerSpecialsActive = true;
				}
				else if (character.myClass == Character.Class.Archer)
				{
					m_allArcherSpecialsActive = true;
				}

			}
			else 
			{
				if (character.myClass == Character.Class.Fighter)
				{
					m_allFighterSpecialsActive = false;
				}
				else if (character.myClass == Character.Class.Mage)
				{
					m_allMageSpecialsActive = false;
				}
				else if (character.myClass == Character.Class.Healer)
				{
					m_allHealerSpecialsActive = false;
				}
				else if (character.myClass == Character.Class.Archer)
				{
					m_allArcherSpecialsActive = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Scales the class's health bar on x only, keeping y and z. Example: 50 of 100 health gives t
	/// 0.5 and x = 0.1 + 0.5 × 15.115 = 7.6575; Mathf.Lerp clamps t, so health above max stays at
	/// 15.215 and negative health at 0.1.
	/// </summary>
	public void UpdateHealth(Character thisChar)
	{
		int health = thisChar.health;
		int maxHealth = thisChar.maxHealth;
	
		Transform healthBar = null;
		
		switch(thisChar.myClass)
		{
			case Character.Class.Fighter:
				healthBar = m_healthBars[0];
				break;
			case Character.Class.Mage:
				healthBar = m_healthBars[1];
				break;
			case Character.Class.Healer:
				healthBar = m_healthBars[2];
				break;
			case Character.Class.Archer:
				healthBar = m_healthBars[3];
				break;
		}
		
		Vector3 newScale = healthBar.localScale;
		// The float casts avoid integer division, which would give 0 for any health below max.
		newScale.x = Mathf.Lerp(m_minScale, m_maxScale, (float)health / (float)maxHealth);
		healthBar.localScale = newScale;
	}
	
	/// <summary>
	/// Works like UpdateHealth for energy; 3 of 4 energy gives x = 0.1 + 0.75 × 14.703 ≈ 11.127.
	/// </summary>
	public void UpdateEnergy(Character thisChar)
	{
		int energy = thisChar.currentEnergy;
		int maxEnergy = thisChar.maxEnergy;

		Transform energyBar = null;
		
		switch(thisChar.myClass)
		{
			case Character.Class.Fighter:
				energyBar = m_energyBars[0];
				break;
			case Character.Class.Mage:
				energyBar = m_energyBars[1];
				break;
			case Character.Class.Healer:
				energyBar = m_energyBars[2];
				break;
			case Character.Class.Archer:
				energyBar = m_energyBars[3];
				break;
		}
		
		Vector3 newScale = energyBar.localScale;
		
		newScale.x = Mathf.Lerp(m_minEnergyScale, m_maxEnergyScale, (float)energy / (float)maxEnergy);
		
		energyBar.localScale = newScale;
	}
	
	/// <summary>
	/// Draws the level as digit meshes in the class's slots and replays that class's level-up
	/// bounce. Each character of the decimal string maps to a mesh index; level 12 puts 1 in slot 0
	/// and 2 in slot 1, while a single digit goes to slot 1 with the zero mesh in slot 0, so level
	/// 7 shows as 07.
	/// </summary>
	public void UpdateLevel(Character thisChar)
	{
		int level = thisChar.level;
		string levelStr = level.ToString();
		// offset picks the bounce animation and stays 0 for Fighter.
		int offset = 0;
		
		for (int i = 0, length = levelStr.Length; i < length; i++)
		{
			char piece = levelStr[i];
			// 99 marks a character that is not a digit, such as the minus sign of a negative
			// level, and blanks that slot.
			int index = 99;
			
			if (piece == '0')
			{
				index = 0;
			}
			else if (piece == '1')
			{
				index = 1;
			}
			else if (piece == '2')
			{
				index = 2;
			}
			else if (piece == '3')
			{
				index = 3;
			}
			else if (piece == '4')
			{
				index = 4;
			}
			else if (piece == '5')
			{
				index = 5;
			}
			else if (piece == '6')
			{
				index = 6;
			}
			else if (piece == '7')
			{
				index = 7;
			}
			else if (piece == '8')
			{
				index = 8;
			}
			else if (piece == '9')
			{
				index = 9;
			}
			
			MeshFilter[] charSlots = null;
			
			switch(thisChar.myClass)
			{
			case Character.Class.Fighter:
				charSlots = m_numSlotsFighter;
				break;
			case Character.Class.Mage:
				charSlots = m_numSlotsMage;
				offset = 1;
				break;
			case Character.Class.Healer:
				charSlots = m_numSlotsHealer;
				offset = 2;
				break;
			case Character.Class.Archer:
				charSlots = m_numSlotsArcher;
				offset = 3;
				break;
			}
				
			// A lone digit moves to slot 1; the loop's own increment then takes i to 2, so this
			// pass is the last.
			if (length == 1)
			{
				i++;
			}
			
			MeshFilter numSlot = charSlots[i];
			
			if (index == 99)
			{
				// Blank level
				numSlot.mesh = null;
			}
			else
			{
				numSlot.mesh = m_numberList[index];
			}

			// Pads the single-digit case with the zero mesh in slot 0.
			if (length == 1)
			{
				index = 0;
				numSlot = charSlots[0];
				numSlot.mesh = m_numberList[index];
			}
			
			// Animate Level up marker
			if (level > 1 && SettingsLoader.m_settingsLoader.m_difficulty != SettingsLoader.Difficulty.Endless)
			{
				// Runs once per digit; Stop before Play restarts the clip from the beginning, and
				// level 1 or Endless difficulty skips it.
				Animation anim = m_levelBounce[offset];
				anim.Stop();
				anim.Play();
			}
		}
	}

	/// <summary>
	/// Handles a used special: spawns the activation particle at the token, then turns every Active
	/// token of the button's class back to Inactive and clears that class's all-active flag. Locked
	/// tokens and the unlocked flag are left alone.
	/// </summary>
	public void ActivateSpecial(Button thisButton)
	{
		// Clicked special particle
		Instantiate(m_skillActivateParticle, thisButton.transform.position + m_skillActivateParticle.transform.position, m_skillActivateParticle.transform.rotation);
		
		// Mage
		if (thisButton.m_class == Character.Class.Mage)
		{
			m_allMageSpecialsActive = false;
			
			foreach (Button button in m_MageSpecials)
			{
				if (button.state == Button.ButtonState.Active)
				{
					button.ChangeState(Button.ButtonState.Inactive);
				}
			}
		}
		// Healer
		else if (thisButton.m_class == Character.Class.Healer)
		{
			m_allHealerSpecialsActive = false;
			
			foreach (Button button in m_HealerSpecials)
			{
				if (button.state == Button.ButtonState.Active)
				{
					button.ChangeState(Button.ButtonState.Inactive);
				}
			}
		}
		// Archer
		else if (thisButton.m_class == Character.Class.Archer)
		{
			m_allArcherSpecialsActive = false;
			
			foreach (Button button in m_ArcherSpecials)
			{
				if (button.state == Button.ButtonState.Active)
				{
					button.ChangeState(Button.ButtonState.Inactive);
				}
			}
		}
		// Fighter
		else if (thisButton.m_class == Character.Class.Fighter)
		{
			m_allFighterSpecialsActive = false;
			
			foreach (Button button in m_FighterSpecials)
			{
				if (button.state == Button.ButtonState.Active)
				{
					button.ChangeState(Button.ButtonState.Inactive);
				}
			}
		}
	}
	
	/// <summary>
	/// Same reset as ActivateSpecial but chosen by the character's class and without a particle;
	/// the Fighter list is the fallback.
	/// </summary>
	public void DisableButtons(Character thisChar)
	{
		Button[] specialList = m_FighterSpecials;
		
		if (thisChar.myClass == Character.Class.Mage)
		{
			specialList = m_MageSpecials;
			m_allMageSpecialsActive = false;
		}
		else if (thisChar.myClass == Character.Class.Healer)
		{
			specialList = m_HealerSpecials;
			m_allHealerSpecialsActive = false;
		}
		else if (thisChar.myClass == Character.Class.Archer)
		{
			specialList = m_ArcherSpecials;
			m_allArcherSpecialsActive = false;
		}
		else if (thisChar.myClass == Character.Class.Fighter)
		{
			m_allFighterSpecialsActive = false;
		}
		
		foreach (Button specialButton in specialList)
		{
			if (specialButton.state == Button.ButtonState.Active)
			{
				specialButton.ChangeState(Button.ButtonState.Inactive);
			}
		}
	}
	
	// Called when a character has leveled up - if all other special tokens on that character are active
	// we need to set the AllActive bool 
	public void ActivateButton(Character thisChar)
	{
		// Setup bool for character if they're active
		Button[] specialList = m_FighterSpecials;
		
		// Mage
		if (thisChar.myClass == Character.Class.Mage)
		{
			specialList = m_MageSpecials;
		}
		// Healer
		else if (thisChar.myClass == Character.Class.Healer)
		{
			specialList = m_HealerSpecials;
		}
		// Archer
		else if (thisChar.myClass == Character.Class.Archer)
		{
			specialList = m_ArcherSpecials;
		}
		
		// Check for how many specials are active
		int activeCount = 0;
		int lockedCount = 0;
		// changedButton limits promotion to the first Inactive token in array order, so each call
		// activates at most one special.
		bool changedButton = false;
		
		// Example: [Active, Inactive, Inactive] promotes the second token and counts 2 Active and
		// 0 Locked; the third, now skipped, is counted nowhere, so 2 ≠ 3 and the all-active flag
		// is cleared.
		foreach (Button specialButton in specialList)
		{
			if (specialButton.state == Button.ButtonState.Active)
			{
				activeCount++;
			}
			else if (specialButton.state == Button.ButtonState.Inactive && !changedButton)
			{
				// The sound and particle play only for the token promoted in this call.
				AudioManager.m_audioManager.PlaySFX(m_audioSpecialActive);
							
				Instantiate(m_skillActiveParticle, specialButton.transform.position + m_skillActiveParticle.transform.position, m_skillActiveParticle.transform.rotation);
				
				specialButton.ChangeState(Button.ButtonState.Active);
				
				changedButton = true;
				
				activeCount++;
			}
			else if (specialButton.state == Button.ButtonState.Locked)
			{
				lockedCount++;
			}
		}
		
		// Update all activated flags
		if (activeCount + lockedCount == specialList.Length)
		{
			if (thisChar.myClass == Character.Class.Fighter)
			{
				m_allFighterSpecialsActive = true;
			}
			else if (thisChar.myClass == Character.Class.Mage)
			{
				m_allMageSpecialsActive = true;
			}
			else if (thisChar.myClass == Character.Class.Healer)
			{
				m_allHealerSpecialsActive = true;
			}
			else if (thisChar.myClass == Character.Class.Archer)
			{
				m_allArcherSpecialsActive = true;
			}
		}
		else
		{
			if (thisChar.myClass == Character.Class.Fighter)
			{
				m_allFighterSpecialsActive = false;
			}
			else if (thisChar.myClass == Character.Class.Mage)
			{
				m_allMageSpecialsActive = false;
			}
			else if (thisChar.myClass == Character.Class.Healer)
			{
				m_allHealerSpecialsActive = false;
			}
			else if (thisChar.myClass == Character.Class.Archer)
			{
				m_allArcherSpecialsActive = false;
			}
		}
	}
	
	/// <summary>
	/// Forces this token Active, then recounts its class list, chosen by m_class with Fighter as
	/// the fallback, and sets or clears that class's all-active flag. Example: with one other token
	/// Locked, 1 + 1 = 2 matches the length and the flag is set.
	/// </summary>
	public void ActivateButton(Button button)
	{
		// Count active buttons
		int activeCount  = 0;
		int lockedCount = 0;
		
		// Changing state before counting lets this token count as Active.
		button.ChangeState(Button.ButtonState.Active);
		
		// Determine which specials list to check
		Button[] specialList = m_FighterSpecials;
		// Mage
		if (button.m_class == Character.Class.Mage)
		{
			specialList = m_MageSpecials;
		}
		// Healer
		else if (button.m_class == Character.Class.Healer)
		{
			specialList = m_HealerSpecials;
		}
		// Archer
		else if (button.m_class == Character.Class.Archer)
		{
			specialList = m_ArcherSpecials;
		}
		
		foreach (Button specialButton in specialList)
		{
			if (specialButton.state == Button.ButtonState.Active)
			{
				activeCount++;
			}
			else if (specialButton.state == Button.ButtonState.Locked)
			{
				lockedCount++;
			}
		}
		
		// Update all activated flags
		if (activeCount + lockedCount == specialList.Length)
		{
			if (button.m_class == Character.Class.Fighter)
			{
				m_allFighterSpecialsActive = true;
			}
			else if (button.m_class == Character.Class.Mage)
			{
				m_allMageSpecialsActive = true;
			}
			else if (button.m_class == Character.Class.Healer)
			{
				m_allHealerSpecialsActive = true;
			}
			else if (button.m_class == Character.Class.Archer)
			{
				m_allArcherSpecialsActive = true;
			}
		}
		else
		{
			if (button.m_class == Character.Class.Fighter)
			{
				m_allFighterSpecialsActive = false;
			}
			else if (button.m_class == Character.Class.Mage)
			{
				m_allMageSpecialsActive = false;
			}
			else if (button.m_class == Character.Class.Healer)
			{
				m_allHealerSpecialsActive = false;
			}
			else if (button.m_class == Character.Class.Archer)
			{
				m_allArcherSpecialsActive = false;
			}
		}
	}
	
	/// <summary>
	/// Unlocks each Locked token whose m_minLevel the character has reached, moving it to Inactive
	/// and marking its class as having a special. Outside Endless it also plays the star burst and
	/// sound and passes the token to ActivateButton(Button), which makes it Active and recomputes
	/// the all-active flag; in Endless the token stays Inactive and the cleared flag stands.
	/// Example: level 3 with tokens needing 1, 3 and 5 unlocks the first two.
	/// </summary>
	public void CheckButtonLevel(Character thisChar)
	{
		Button[] specialList = m_FighterSpecials;
		
		if (thisChar.myClass == Character.Class.Mage)
		{
			specialList = m_MageSpecials;
		}
		else if (thisChar.myClass == Character.Class.Healer)
		{
			specialList = m_HealerSpecials;
		}
		else if (thisChar.myClass == Character.Class.Archer)
		{
			specialList = m_ArcherSpecials;
		}
		
		foreach (Button specialButton in specialList)
		{
			// Tokens already Inactive or Active are skipped, so repeated calls at the same level
			// change nothing.
			if (thisChar.level >= specialButton.m_minLevel && specialButton.state == Button.ButtonState.Locked)
			{
				specialButton.ChangeState(Button.ButtonState.Inactive);
				
				// Animate special unlocked
				if (SettingsLoader.m_settingsLoader.m_difficulty != SettingsLoader.Difficulty.Endless)
				{
					// The clip is played by name, so the token's Animation must contain
					// TokenStarBurst.
					specialButton.animation.Play("TokenStarBurst");
					AudioManager.m_audioManager.PlaySFX(m_audioSpecialUnlocked);				
				}
				
				// The flags follow the token's own m_class, while the list was chosen from the
				// character's class.
				if (specialButton.m_class == Character.Class.Fighter)
				{
					if (!m_activeFighterSpecial)
					{
						m_activeFighterSpecial = true;
					}
					
					if (m_allFighterSpecialsActive)
					{
						m_allFighterSpecialsActive = false;
					}
				}
				else if (specialButton.m_class == Character.Class.Mage)
				{
					if (!m_activeMageSpecial)
					{
						m_activeMageSpecial = true;
					}
					
					if (m_allMageSpecialsActive)
					{
						m_allMageSpecialsActive = false;
					}
				}
				else if (specialButton.m_class == Character.Class.Healer)
				{
					if (!m_activeHealerSpecial)
					{
						m_activeHealerSpecial = true;
					}
					
					if (m_allHealerSpecialsActive)
					{
						m_allHealerSpecialsActive = false;
					}
				}
				else if (specialButton.m_class == Character.Class.Archer)
				{
					if (!m_activeArcherSpecial)
					{
						m_activeArcherSpecial = true;
					}
					
					if (m_allArcherSpecialsActive)
					{
						m_allArcherSpecialsActive = false;
					}
				}
				
				if (SettingsLoader.m_settingsLoader.m_difficulty != SettingsLoader.Difficulty.Endless)
				{	
					ActivateButton(specialButton);
				}
			}
		}
	}

	/// <summary>
	/// Shows one status icon per class: renderer 0 Fighter (also the fallback), 1 Mage, 2 Healer, 3
	/// Archer. The effect picks the material, ArmorPierce 0 through Weaken 6 in the order below,
	/// then enables the icon and plays IconBounce; None hides the icon, and any other effect leaves
	/// it as it was.
	/// </summary>
	public void UpdateStatusEffect(Character.Class myClass, Actor.StatusEffect effect)
	{
		Renderer renderer = m_statusEffectRenderers[0];
		
		if (myClass == Character.Class.Mage)
		{
			renderer = m_statusEffectRenderers[1];
		}
		else if (myClass == Character.Class.Healer)
		{
			renderer = m_statusEffectRenderers[2];
		}
		else if (myClass == Character.Class.Archer)
		{
			renderer = m_statusEffectRenderers[3];
		}
		
		if (effect == Actor.StatusEffect.ArmorPierce)
		{
			renderer.material = m_statusEffectMats[0];
			renderer.enabled = true;
			
			renderer.transform.animation.Play("IconBounce");
		}
		else if (effect == Actor.StatusEffect.Blind)
		{
			renderer.material = m_statusEffectMats[1];
			renderer.enabled = true;
			
			renderer.transform.animation.Play("IconBounce");
		}
		else if (effect == Actor.StatusEffect.Freeze)
		{
			renderer.material = m_statusEffectMats[2];
			renderer.enabled = true;
			
			renderer.transform.animation.Play("IconBounce");
		}
		else if (effect == Actor.StatusEffect.LifeSteal)
		{
			renderer.material = m_statusEffectMats[3];
			renderer.enabled = true;
			
			renderer.transform.animation.Play("IconBounce");
		}
		else if (effect == Actor.StatusEffect.Poison)
		{
			renderer.material = m_statusEffectMats[4];
			renderer.enabled = true;
			
			renderer.transform.animation.Play("IconBounce");
		}
		else if (effect == Actor.StatusEffect.Silence)
		{
			renderer.material = m_statusEffectMats[5];
			renderer.enabled = true;
			
			renderer.transform.animation.Play("IconBounce");
		}
		else if (effect == Actor.StatusEffect.Weaken)
		{
			renderer.material = m_statusEffectMats[6];
			renderer.enabled = true;
			
			renderer.transform.animation.Play("IconBounce");
		}
		else if (effect == Actor.StatusEffect.None)
		{
			renderer.enabled = false;
		}
	}
	
	/// <summary>
	/// Shakes the parent of the class's level-bounce object with iTween for half a second, by
	/// shakeAmt on local x and z but not y; offset follows the 0 to 3 class order with Fighter as
	/// the fallback.
	/// </summary>
	public void ShakeUI(Character thisChar, float shakeAmt)
	{
		int offset = 0;
		
		if (thisChar.myClass == Character.Class.Mage)
		{
			offset = 1;
		}
		else if (thisChar.myClass == Character.Class.Healer)
		{
			offset = 2;
		}
		else if (thisChar.myClass == Character.Class.Archer)
		{
			offset = 3;
		}

		Hashtable args = new Hashtable();
		args["amount"] = new Vector3(shakeAmt, 0, shakeAmt);
		args["islocal"] = true;
		args["time"] = .5f;
		
		iTween.ShakePosition(m_levelBounce[offset].transform.parent.gameObject, args);
	}
	
	/// <summary>
	/// Loads GenericToken_ColorBlind or GenericToken from Resources and copies its Token's shared
	/// material onto every special token of all four classes; both prefabs must exist under
	/// Resources and carry a Token component. Both initializers call this with true when the stored
	/// preference is 1, and false restores the standard material.
	/// </summary>
	public void SetColorBlind(bool colorBlindOn)
	{
		if (colorBlindOn)
		{
			GameObject tokenPrefab = (GameObject)Resources.Load("GenericToken_ColorBlind");
			Token tokenScript = (Token)tokenPrefab.GetComponent(typeof(Token));
			Material tokenMat = tokenScript.m_renderer.renderer.sharedMaterial;		
			
			foreach (Button button in m_FighterSpecials)
			{
				button.renderer.material = tokenMat;
			}

			foreach (Button button in m_MageSpecials)
			{
				button.renderer.material = tokenMat;
			}
			
			foreach (Button button in m_HealerSpecials)
			{
				button.renderer.material = tokenMat;
			}
			
			foreach (Button button in m_ArcherSpecials)
			{
				button.renderer.material = tokenMat;
			}
		}
		else
		{
			GameObject tokenPrefab = (GameObject)Resources.Load("GenericToken");
			Token tokenScript = (Token)tokenPrefab.GetComponent(typeof(Token));
			Material tokenMat = tokenScript.m_renderer.renderer.sharedMaterial;	
			
			foreach (Button button in m_FighterSpecials)
			{
				button.renderer.material = tokenMat;
			}

			foreach (Button button in m_MageSpecials)
			{
				button.renderer.material = tokenMat;
			}
			
			foreach (Button button in m_HealerSpecials)
			{
				button.renderer.material = tokenMat;
			}
			
			foreach (Button button in m_ArcherSpecials)
			{
				button.renderer.material = tokenMat;
			}
		}
	}
}
