using UnityEngine;
using System;
using System.Collections.Generic;

public class PartyManager : MonoBehaviour
{
	public GameObject[] m_partyGO;
	public GameObject m_shield;
	public GameObject m_wall;
	
	private Character[] m_partyList;
	
	private float m_fighterArmor = 0;
	private float m_fighterGuts = 0;
	private float m_fighterStamina = 0;
	
	private float m_mageWillpower = 0;
	private float m_mageMeditation = 0;
	
	private float m_healerBlessing = 0;
	private float m_healerSynergy = 0;
	private float m_healerKarma = 0;
	
	private float m_archerVenom = 0;
	private float m_archerWard = 0;
	private float m_archerClairvoyance = 0;
	
	
	public PuzzleManager m_puzzleManager;
	public GameManager m_gameManager;
	public Transform[] m_charSpawn;
	private UIManager m_uiManager;
	
	public ParticleToggle[] m_runParticles;
	public GameObject m_hitParticle;
	public GameObject m_validWindowParticle;
	public GameObject m_criticalHitParticle;
	public GameObject m_reviveParticle;
	public GameObject m_healParticle;
	public GameObject m_shieldCreateParticle;
	public GameObject m_shieldChargeParticle;
	public GameObject m_shieldShatterParticle;
	public GameObject m_poisonDOTParticle;
	public GameObject m_lifeStealDOTParticle;
	
	public AudioClip m_audioRevive;
	public AudioClip m_audioHeal;
	public AudioClip m_audioShieldCreate;
	public AudioClip m_audioShieldCharge;
	public AudioClip m_audioRunning;
	public AudioClip m_audioKO;
	public AudioClip m_audioPoisonHit;
	public AudioClip m_audioLifeStealHit;
	
	public Animation m_LVLUP_Fighter;
	public Animation m_LVLUP_Archer;
	public Animation m_LVLUP_Healer;
	public Animation m_LVLUP_Mage;
	
	
	public static PartyManager m_partyManager;
	
	private List<Character> m_alivePartyList = new List<Character>();
	
	private List<Character> m_koPartyList = new List<Character>();
	
	[SerializeThis] private bool m_charKO = false;
	
	public List<Character> livingPartyList
	{
		get { return m_alivePartyList; }
	}
	
	public List<Character> koPartyList
	{
		get { return m_koPartyList; }
	}
	
	public Character[] partyList
	{
		get { return m_partyList; }
	}
	
	public bool charKO
	{
		get { return m_charKO; }
		set { m_charKO = value; }
	}
	
	//---------------- accessors and mutators ------------------
	public float fighterStamina
	{
		get { return m_fighterStamina; }
	}
	
	public float fighterGuts
	{
		get { return m_fighterGuts; }
	}
	
	public float fighterArmor
	{
		get { return m_fighterArmor; }
	}
	
	
	
	public float mageMeditation
	{
		get { return m_mageMeditation; }
	}
	
	public float mageWillpower
	{
		get { return m_mageWillpower; }
	}
	
	
	
	public float healerBlessing
	{
		get { return m_healerBlessing; }
	}
	
	public float healerSynergy
	{
		get { return m_healerSynergy; }
	}
	
	public float healerKarma
	{
		get { return m_healerKarma; }
	}
	
	
	
	public float archerVenom
	{
		get { return m_archerVenom; }
	}
	
	public float archerWard
	{
		get { return m_archerWard; }
	}
	
	public float archerClairvoyance
	{
		get { return m_archerClairvoyance; }
	}
	//---------------- END accessors and mutators ------------------
	
	
	void Awake ()
	{
		m_partyManager = this;
	}
	
	public void Initialize()
	{
		// Every spawn point, damage roll and party prefab is indexed by the same i, so m_charSpawn
		// and m_charDamageRoll need at least as many entries as m_partyGO.
		m_partyList = new Character[m_partyGO.Length];
		
		m_uiManager =(UIManager) this.GetComponent("UIManager");
		
		int[] xp = SettingsLoader.m_settingsLoader.progress;
		
		// Progress slots 1 to 12 hold the class stat bonuses, with slot 6 not read; slot 0 holds
		// overall progress.
		m_fighterStamina = xp[1];
		m_fighterGuts = xp[2];
		m_fighterArmor = xp[3];
		
		m_mageMeditation = xp[4];
		m_mageWillpower= xp[5];
		
		m_healerBlessing = xp[7];
		m_healerSynergy = xp[8];
		m_healerKarma = xp[9];
		
		m_archerVenom= xp[10];
		m_archerWard= xp[11];
		m_archerClairvoyance= xp[12];
		
		for( int i =0; i < m_partyGO.Length; i++)
		{
			Vector3 spawnPoint = m_charSpawn[i].position;
			
			Character tempChar = (Character)((GameObject)Instantiate( m_partyGO[i], spawnPoint, m_partyGO[i].transform.rotation )).GetComponent("Character");
			
			tempChar.transform.parent = m_charSpawn[i].transform;
			
			m_partyList[i] = tempChar;
			
			//set up our list of live party members as well.
			m_alivePartyList.Add( tempChar );
			
			tempChar.Initialize( m_gameManager.GetEntityNum(), m_puzzleManager, m_gameManager, m_uiManager.m_charDamageRoll[i]);
		}
	}
	
	//do an attack / set up the attacks. - fighter / fighters depending on the party.
	public void DoAttack(int charNum, float modifier)
	{
		// charNum is an index into the living list, not an entity number; an out-of-range index
		// throws before the null check.
		if( m_alivePartyList[charNum] != null)
		{
			m_alivePartyList[charNum].Attack(modifier);
		}
	}
	
	public int GetLevel(int charNum)
	{
		// charNum here is an index into the full party list, which keeps knocked-out members.
		Character tempChar = m_partyList[charNum];
		int lvl = tempChar.level;
		return lvl;
	}
	
	public int GetHealth(int charNum)
	{
		Character tempChar = m_partyList[charNum];
		int life = tempChar.health;
		return life;
	}
	
	public void LevelUp( Character thisChar )
	{
		thisChar.LevelUp();
		
		m_uiManager.UpdateLevel( thisChar);
		m_uiManager.CheckButtonLevel( thisChar );
		if( thisChar.myClass == Character.Class.Fighter)
		{
			m_LVLUP_Fighter.Play();
		}
		else if( thisChar.myClass == Character.Class.Mage )
		{
			m_LVLUP_Mage.Play();
		}
		else if( thisChar.myClass == Character.Class.Healer )
		{
			m_LVLUP_Healer.Play();
		}
		else if( thisChar.myClass == Character.Class.Archer )
		{
			m_LVLUP_Archer.Play();
		}
	}

	//called if the user hits the button to revive everyone, this should not be the same as the revive ability.
	public void ReviveParty()
	{
		if( m_koPartyList.Count > 0)
		{
			AudioManager.m_audioManager.PlaySFX(m_audioRevive);
			
			// Every knocked-out member goes back to the living list, so the living list order
			// changes after each revive.
			for( int i = 0; i< m_koPartyList.Count; i++)
			{
				
				Character tempChar = m_koPartyList[i];
				
				tempChar.Revive();
				m_alivePartyList.Add( tempChar );
				
				//update the UI to reflect heal.
				m_uiManager.UpdateHealth(tempChar);
				
				Vector3 particlePos = tempChar.transform.position;
				particlePos.z +=2f;
				particlePos.x -=0.5f;
				
				Instantiate( m_reviveParticle, particlePos, m_reviveParticle.transform.rotation);
			}
			
			m_koPartyList.Clear();
		}
	}
	
	//revive a specific character - using the healer party member armor ability.
	public void ReviveCharacter(Character deadChar)
	{
		if( m_koPartyList.Count > 0)
		{
			for( int i = 0; i< m_koPartyList.Count; i++)
			{
				
				Character tempChar = m_koPartyList[i];
				
				if( tempChar == deadChar )
				{
					tempChar.Revive();
					m_alivePartyList.Add( tempChar );
					
					//update the UI to reflect heal.
					m_uiManager.UpdateHealth(tempChar);
					
					// Removing inside the loop is allowed only because the method returns right
					// after.
					m_koPartyList.RemoveAt(i);
					
					Vector3 particlePos = tempChar.transform.position;
					particlePos.z +=2f;
					particlePos.x -=0.5f;
					
					Instantiate( m_reviveParticle, particlePos, m_reviveParticle.transform.rotation);
					
					if( m_puzzleManager.currentSpecial != null)
					{
						// The shared audio timer stops several revives in one special from
						// stacking the sound.
						if( m_puzzleManager.currentSpecial.m_reviveAudioTimer == 0)
						{
							m_puzzleManager.currentSpecial.m_reviveAudioTimer = 1;
							AudioManager.m_audioManager.PlaySFX(m_audioRevive);
						}
					}
					
					return;
				}
			}
		}
	}
	
	//gets list spot of character based on their number within the entire list of characters - used by the UI Manager.
	public int GetListPlace( int charNum)
	{
		int placeToReturn = -1;
		
		for( int i = 0; i < m_partyList.Length; i++)
		{
			Character tempChar = m_partyList[i];
			if(tempChar.entityNum == charNum)
			{
				return i;
				
			}
		}
		return placeToReturn;
	}
	
	//gets list spot of character based on their number within the list of ALIVE characters, used for most party member functions.
	public int GetAliveListPlace( int charNum)
	{
		int placeToReturn = -1;
		
		for( int i = 0; i < m_alivePartyList.Count; i++)
		{
			Character tempChar = m_alivePartyList[i];
			if(tempChar.entityNum == charNum)
			{
				return i;
				
			}
		}
		
		return placeToReturn;
	}
	
	public void DamageChar(int damage, int charNum)
	{
		int charToDamage = GetAliveListPlace(charNum);
		
		// A character that is not alive gives -1 here, and indexing with it throws.
		Character tempChar = m_alivePartyList[charToDamage];
		bool shouldLive = tempChar.TakeDamage(damage);
		
		//update the UI to reflect attack.
		m_uiManager.UpdateHealth(tempChar);
		
		if( shouldLive == false)
		{
			//move thisCharacter to the dead list.
			m_charKO = true;
			// A knocked-out member moves from the living list to the KO list, and the game over
			// check runs only when the last living member falls.
			m_alivePartyList.RemoveAt( charToDamage);
			m_koPartyList.Add( tempChar );
			
			if( m_alivePartyList.Count == 0 )
			{
				//trigger our fail state.
				m_gameManager.GameOver(false);
			}
		}
	}
	
	public void DamageRandChar( int damage )
	{
		
		if( m_alivePartyList.Count > 0)
		{
			
			// The upper bound is exclusive for ints, so every living member can be chosen.
			int charToDamage = UnityEngine.Random.Range(0, m_alivePartyList.Count );
			
			Character tempChar = m_alivePartyList[charToDamage];
			bool shouldLive = tempChar.TakeDamage(damage);
			
			//update the UI to reflect attack.
			m_uiManager.UpdateHealth(tempChar);
			
			if( shouldLive == false)
			{
				//move thisCharacter to the dead list.
				m_charKO = true;
				m_alivePartyList.RemoveAt( charToDamage);
				m_koPartyList.Add( tempChar );
				
				if( m_alivePartyList.Count == 0 )
				{
					//trigger our fail state.
					m_gameManager.GameOver(false);
				}
			}
		}
	}
	
	//gets the character based on their class, useful for special attacks that pick out a single character.
	public Character GetCharacter( Character.Class charClass )
	{
		foreach( Character tempChar in m_partyList )
		{
			if( tempChar.myClass == charClass)
			{
				return tempChar;
			}
		}
		
		return null;
	}
	
	public int GetHealValue( int charNum)
	{
		Character tempChar = m_alivePartyList[charNum];
		if( tempChar.myClass == Character.Class.Healer)
		{
			int healAmount = tempChar.baseDamage;
			return healAmount;
		}
		
		return 0;
	}
	
	//needed for the damaged guardian mode, there is a mode that heals random characters on the board.
	public void HealRandomChar( int life)
	{
		// With no living members, Range returns 0 and the index throws.
		int charToHeal = UnityEngine.Random.Range(0, m_alivePartyList.Count );
		Character tempChar = m_alivePartyList[charToHeal] ;
		tempChar.Heal(life);
		
		//update the UI to reflect heal.
		m_uiManager.UpdateHealth(tempChar);
	}
	
	//heal by class
	public void HealChar( Character.Class thisClass )
	{
		int amountToHeal = 0;
		//check if we have a healer
		foreach( Character tempChar in m_alivePartyList )
		{
			if( tempChar.myClass == Character.Class.Healer)
			{
				//found a healer - how powerful are they?
				amountToHeal = 1;
				// Heal power rises by 1 for every 4 internal levels, with rounding up: level 1 to
				// 4 gives 1 and level 5 to 8 gives 2; with no healer alive it stays 0.
				int healerLevel = ((int)tempChar.internalLevel +3) /4;
				amountToHeal*= healerLevel;
				break;
			}
		}
		
		//now go through our characters and pick the one that we want to heal.
		foreach( Character tempChar in m_alivePartyList )
		{
			if( tempChar.myClass == thisClass )
			{
				// Clearing a status uses up this heal, so no health is restored on that call.
				if( tempChar.currentStatus != Character.StatusEffect.None)
				{
					tempChar.InflictStatus(Character.StatusEffect.None);
					break;
				}
				else
				{
					if( tempChar.health < tempChar.maxHealth)
					{
						if( m_puzzleManager.currentSpecial != null)
						{
							if( m_puzzleManager.currentSpecial.m_healFXTimer == 0)
							{
								m_puzzleManager.currentSpecial.m_healFXTimer = 0.5f;
								Vector3 particlePos = tempChar.transform.position;
								particlePos.z +=UnityEngine.Random.Range(0, 0.5f);
								particlePos.x +=UnityEngine.Random.Range(-0.5f,0.5f);
								
								Instantiate( m_healParticle, particlePos+ m_healParticle.transform.position , m_healParticle.transform.rotation);
								
								AudioManager.m_audioManager.PlaySFX(m_audioHeal);
							}
							
						}
						
						
					}
					
					if( m_puzzleManager.currentSpecial != null)
					{
						if(PuzzleManager.m_puzzleManager.currentSpecial.tag == "HealerSpecial01")
						{
							if( m_partyManager.healerBlessing > 0)
							{
								float healPercentageIncrease = amountToHeal;
								// Blessing adds one percent per point, so 2 heal with 50 blessing
								// gives 3 after truncation.
								healPercentageIncrease *= 1+ (m_partyManager.healerBlessing *0.01f);
								
								amountToHeal = (int)healPercentageIncrease;
							}
						}
					}
					
					
					
					tempChar.Heal(amountToHeal);
					//update the UI to reflect heal.
					m_uiManager.UpdateHealth( tempChar );
					break;
				}
			}
		}
	}
	
	//charge shield by class
	public void ChargeShield( Character.Class thisClass )
	{
		int amountToCharge = 0;
		//check if we have a healer
		foreach( Character tempChar in m_alivePartyList )
		{
			if( tempChar.myClass == Character.Class.Healer)
			{
				//found a healer - how powerful are they?
				amountToCharge = 1;
				// Charge uses the same healer scaling as healing, and with no living healer it
				// charges 0.
				int healerLevel = ((int)tempChar.internalLevel +3) /4;
				amountToCharge*= healerLevel;
				break;
			}
		}
		
		//now go through our characters and pick the one that we want to charge.
		foreach( Character tempChar in m_alivePartyList )
		{
			if( tempChar.myClass == thisClass )
			{
				tempChar.ChargeShield(amountToCharge);
				break;
			}
		}
	}
	
	public void StartRunning()
	{
		foreach( ParticleToggle particle in  m_runParticles )
		{
			particle.TogglePfxON(0);
		}
		
		//start running.
		for( int i = 0; i< m_alivePartyList.Count; i++)
		{
			Character tempChar = m_alivePartyList[i];
			
			tempChar.Run();
		}
	}
	
	public void StopRunning()
	{
		//stop running.
		foreach( ParticleToggle particle in  m_runParticles )
		{
			particle.TogglePfxOFF(0);
		}
		
		for( int i = 0; i< m_alivePartyList.Count; i++)
		{
			Character tempChar = m_alivePartyList[i];
			
			tempChar.GetReady();
		}
		
	}
	
	public void BattleVictory()
	{
		foreach( Character tempChar in m_alivePartyList )
		{
			tempChar.Victory();
		}
		
		// The fallen are revived after the victory calls, so they do not play the victory
		// animation.
		m_partyManager.ReviveParty();
	}
	
	public void GainEnergy( int charNum, int xp)
	{
		// charNum indexes the full party list here, unlike the damage and heal methods that use
		// the living list.
		Character tempChar = m_partyList[charNum];
		
		//only award energy while the matching class special is active and not all of its specials are active yet.
		bool special = false;
		if( tempChar.myClass == Character.Class.Fighter )
		{
			if( m_uiManager.activeFighterSpecial && !m_uiManager.allFighterSpecialsActive)
			{
				special = true;
			}
		}
		
		if( tempChar.myClass == Character.Class.Mage )
		{
			if( m_uiManager.activeMageSpecial && !m_uiManager.allMageSpecialsActive)
			{
				special = true;
			}
		}
		
		if( tempChar.myClass == Character.Class.Healer )
		{
			if( m_uiManager.activeHealerSpecial && !m_uiManager.allHealerSpecialsActive)
			{
				special = true;
			}
		}
		
		if( tempChar.myClass == Character.Class.Archer )
		{
			if( m_uiManager.activeArcherSpecial && !m_uiManager.allArcherSpecialsActive)
			{
				special = true;
			}
		}
		
		
		
		if( special == true)
		{
			bool updateSpecial = tempChar.GainEnergy( xp );
			//update the UI.
			m_uiManager.UpdateEnergy( tempChar );
			
			if( updateSpecial )
			{
				//we leveled up - trigger the update special button.
				m_uiManager.ActivateButton( tempChar );
			}
		}
		
	}
}
