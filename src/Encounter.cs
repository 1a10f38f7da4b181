/*
 * Spawns one enemy per prefab at matching spawn points and tracks every enemy by slot, alongside a
 * shrinking list of the living ones. It routes attacks, damage, healing and restores to those
 * enemies by slot index, by entity number or at random. It also serves difficulty parameters by
 * integer id, each from either a fixed field or a curve evaluated at a time in seconds, and scaled
 * by the global difficulty setting. Initialize must run before the enemy methods, and in Endless
 * mode it calls RandomizeValues to reroll the fixed fields. GetPatternValue steps through the
 * pattern list one cell per call.
 */
using UnityEngine;
using System.Collections.Generic;

public class Encounter : MonoBehaviour 
{
 
	//these will be edited to create an animationcurve describing how the difficulty changes
	public AnimationCurve m_tokenSpeed1 = AnimationCurve.Linear(0f, 1.4f, 1f, 1.4f);
	public AnimationCurve m_density1 = AnimationCurve.Linear(0f, 0.5f, 1f, 0.5f);
	public AnimationCurve m_sameness1 = AnimationCurve.Linear(0f, 0.25f, 1f, 0.25f);
	public AnimationCurve m_enemyFreq1 = AnimationCurve.Linear(0f, 0.02f, 1f, 0.02f);
	public AnimationCurve m_enemyFreqBounds1 = AnimationCurve.Linear(0f, 20f, 1f, 20f);
	public AnimationCurve m_enemySpecialFreq1 = AnimationCurve.Linear(0f, 0.01f, 1f, 0.01f);
	public AnimationCurve m_enemySpecialFreqBounds1 = AnimationCurve.Linear(0f, 60f, 1f, 60f);
	public AnimationCurve m_playerSkullBaseFreq1 = AnimationCurve.Linear(0f, 0f, 1f, 0f);
	public AnimationCurve m_playerSkullFreq1 = AnimationCurve.Linear(0f, 0f, 1f, 0f);
	public AnimationCurve m_skullBaseFreq1 = AnimationCurve.Linear(0f, 0f, 1f, 0f);
	public AnimationCurve m_staticSkullBaseFreq1 = AnimationCurve.Linear(0f, 0f, 1f, 0f);
	public AnimationCurve m_charAttackFreq1 = AnimationCurve.Linear(0f, 0f, 1f, 0f);
	public AnimationCurve m_staticPlayerBaseFreq1 = AnimationCurve.Linear(0f, 0f, 1f, 0f);
	public AnimationCurve m_staticSkullFreq1 = AnimationCurve.Linear(0f, 0f, 1f, 0f);
	
	public int      m_difficulty;
	public string   m_bossFightLevel;
	public float    m_tokenSpeed = 0.1f;
	public bool     m_useTokenSpeedCurve;
	//the token speed at which difficulty modifiers end min, 0
	public float    m_endTokenSpeed;
	
	public float    m_speedUpTime;
	//the relative amount that nonspecial tokens are more common 0 - 1 current average is 0.4
	public float    m_density = 0.5f;
	public bool     m_useDensityCurve;
	//percent number valid repeats current ave is 0.3
	public float    m_sameness = 0.25f;
	public bool     m_useSamenessCurve;
	//the percentage damage on spawn token seq % out of 100
	public float    m_enemyFreq = 0.25f;
	public bool     m_useEFCurve;
	//how long for no takedamage tokens 0-200
	public int      m_enemyFreqBounds = 20;
	public bool     m_useEFBCurve;
	//percentage of level after which an enemy with a special ability may appear,may be out of order
	public float    m_enemySpecialFreq = 0.25f;
	public bool     m_useESFCurve;
	//how many tokens must appear between special tokens
	public int      m_enemySpecialFreqBounds = 4;
	public bool     m_useESFBCurve;
	
	//minimum time between str & player attack tokens
	public bool     m_useCharAttackCurve;
	public float    m_charAttackFreq;
	
	//skull fail mode
	public bool     m_doSkullBase;
	public bool     m_useSkullBaseCurve;
	public float    m_skullBaseFreq;
	
	//yarickmode
	public bool     m_doStaticSkull;
	public bool     m_useStaticSkullCurve;
	public float    m_staticSkullFreq;
	public bool     m_doStaticSkullBase;
	public bool     m_useStaticSkullBaseCurve;
	public float    m_staticSkullBaseFreq;
	public bool     m_doStaticPlayerBase;
	public bool     m_useStaticPlayerBaseCurve;
	public float    m_staticPlayerBaseFreq;

	//misc
	public bool     m_doPlayerSkullBase;
	public bool     m_usePlayerSkullBaseCurve;
	public float    m_playerSkullBaseFreq;

	public bool     m_doPlayerSkull;
	public bool     m_usePlayerSkullCurve;
	public float    m_playerSkullFreq;

	public bool 	m_doPattern;
	/// <summary>
	/// Patterns are read in list order by GetPatternValue, which wraps back to the first after the
	/// last.
	/// </summary>
	public Pattern[]  m_patternList;
	private Pattern m_pattern;
	/// <summary>
	/// Cursor into the pattern list: the pattern index, the column within that pattern, and the row
	/// from 0 to 3 within that column.
	/// </summary>
	private int     m_currentPattern;
	private int     m_currentPatternCol;
	private int 	m_currentPatternRow;
		
	public GameObject[] m_enemyList;
	
	/// <summary>
	/// These multipliers are applied inside GetValue only when the global difficulty is Hard.
	/// m_hardAdvancedRuneMod scales properties 8, 13 and 14.
	/// </summary>
	public float m_hardTokenSpeedMod       = 1.0f;
	public float m_hardSamenessMod         = 1.0f;
	public float m_hardEnemyFreqMod        = 1.0f;
	public float m_hardEnemyFreqBoundsMod  = 1.0f;
	public float m_hardEnemySpecialFreqMod = 1.0f;
	public float m_hardEnemySpecialFreqBoundsMod = 1.0f;
	public float m_hardAdvancedRuneMod = 1.0f;
	
	/// <summary>
	/// m_enemies keeps every spawned enemy in slot order, dead or not, and slot indices into it are
	/// used by GetHealth, TakeDamage and RestoreEnemy. m_aliveEnemies loses an entry each time a
	/// damage method reports a death.
	/// </summary>
	private List<Enemy> m_enemies = new List<Enemy>();
	private List<Enemy> m_aliveEnemies = new List<Enemy>();
	private Transform[] m_damageRoll;
	private List<GameObject> m_enemyTokenList = new List<GameObject>();
	/// <summary>
	/// Set only by RandomizeValues, as 0.15 per difficulty level.
	/// </summary>
	private float m_endlessSpeedReduction;
	
	private GameManager m_gameManager;
	
	public float endlessSpeedReduction { get { return m_endlessSpeedReduction; } }
	
	public List<Enemy> enemyList { get { return m_enemies; } }
	public List<Enemy> aliveEnemyList { get { return m_aliveEnemies; } }
	/// <summary>
	/// Counts prefabs, not spawned instances, although Initialize creates one instance per prefab.
	/// </summary>
	public int numEnemies { get { return m_enemyList.Length; } }
	
	public float tokenSpeed { get { return m_tokenSpeed; } }
	public float endTokenSpeed { get { return m_endTokenSpeed; } }
	public float density { get { return m_density; } }
	public float speedUpTime { get { return m_speedUpTime; } }
	public float sameness { get { return m_sameness; } }
	public float enemyFreq { get { return m_enemyFreq; } }
	public int enemyFreqBounds { get { return m_enemyFreqBounds; } }
	public float enemySpecialFreq { get { return m_enemySpecialFreq; } }
	public int enemySpecialFreqBounds { get { return m_enemySpecialFreqBounds; } }
	
	public List<GameObject> enemyTokenList { get { return m_enemyTokenList; } }

	public string BossFightLevel { get { return m_bossFightLevel; } }
	/// <summary>
	/// True only when a level name is set and non-empty.
	/// </summary>
	public bool IsBossFight { get { return (m_bossFightLevel != null && !m_bossFightLevel.Equals(string.Empty)); } }
	
	/// <summary>
	/// True when any enemy's attack token can take more than one hit.
	/// </summary>
	public bool UsesArmoredStrikers
	{
		get
		{
			bool usesArmored = false;
			
			for (int i = 0; i < m_enemies.Count; ++i)
			{
				if (m_enemies[i].attackToken.maxHP > 1)
				{
					usesArmored = true;
					// Jumping i to the end stops the loop at the first match.
					i = m_enemies.Count;
				}
			}
			
			return usesArmored;
		}
	}
	
	void Awake() 
	{
		// With Clamp, evaluating past the last key holds the last value, so times beyond the
		// curve's range keep the final difficulty. Only these seven curves are changed here; the
		// rest keep their default wrap mode.
		m_tokenSpeed1.postWrapMode = WrapMode.Clamp;
		m_density1.postWrapMode = WrapMode.Clamp;
		m_sameness1.postWrapMode = WrapMode.Clamp;
		m_enemyFreq1.postWrapMode = WrapMode.Clamp;
		m_enemyFreqBounds1.postWrapMode = WrapMode.Clamp;
		m_enemySpecialFreq1.postWrapMode = WrapMode.Clamp;
		m_enemySpecialFreqBounds1.postWrapMode = WrapMode.Clamp;
	}
	
	// Use this for initialization
	public void Initialize(Transform[] spawnPos, Transform[] damageRoll, GameManager gameManager) 
	{
		m_gameManager = gameManager;
		m_damageRoll = damageRoll;
		// spawnPos and damageRoll are indexed by the same i as m_enemyList, so each needs at least
		// as many entries as there are prefabs.
		for (int i = 0; i < m_enemyList.Length; ++i)
		{
			Vector3 pos = spawnPos[i].transform.position;
			// The prefab's own position acts as an offset from the spawn point. For example, a
			// spawn at (2,0,0) and a prefab at (0,1,0) place the enemy at (2,1,0).
			Enemy enemy = (Enemy)((GameObject)Instantiate(m_enemyList[i], pos + m_enemyList[i].transform.position, m_enemyList[i].transform.rotation)).GetComponent("Enemy");
			// Parenting to the spawn point keeps the enemy in that slot's place. Slot order in
			// m_enemies is what DamageRandEnemy relies on.
			enemy.transform.parent = spawnPos[i].transform;
			// Each enemy gets its damage roll slot and a fresh entity number from the game
			// manager. GetDamage and DamageRandEnemy later match enemies on that number.
			enemy.Initialize(m_damageRoll[i], m_gameManager.GetEntityNum());		
			m_enemies.Add(enemy);
			m_aliveEnemies.Add(enemy);
			
		}
		// GetPatternValue reads m_pattern, so it depends on this branch having run.
		if (m_doPattern == true && m_patternList.Length > 0)
		{
			m_pattern = m_patternList[m_currentPattern];
		}
		if (SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Endless)
		{
			// Difficulty 0 rerolls only the basic values; every feature tier in RandomizeValues
			// needs difficulty 1 or more, so the skull and player flags keep their inspector
			// values.
			RandomizeValues(0);
		}
	}
	
	/*
	 * used to create proper difficulty mods
	 * reads in the type of difficulty value, if it is a static value or a curve, and eventually returns the final value
	 * the time is in seconds.
	 */ 
	public float GetValue(int property, float time)
	{
		AnimationCurve thisCurve = null;
		switch (property)
		{
			case 1:
				if (m_useTokenSpeedCurve == false)
				{
					if (SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Hard)
					{
						return m_tokenSpeed * m_hardTokenSpeedMod;
					}
					else
					{
						return m_tokenSpeed;
					}
				}
				thisCurve = m_tokenSpeed1;
				break;
			case 2:
				if (m_useDensityCurve == false)
				{
					return m_density;
				}
				thisCurve = m_density1;
				break;
			case 3:
				if (m_useSamenessCurve == false)
				{
					if (SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Hard)
					{
						return m_sameness * m_hardSamenessMod;
					}
					else 
					{
						return m_sameness;
					}
				}
				thisCurve = m_sameness1;
				break;
			case 4:
				if (m_useEFCurve == false)
				{
					if (SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Hard)
					{
						return m_enemyFreq * m_hardEnemyFreqMod;
					}
					
					return m_enemyFreq;
				}
				thisCurve = m_enemyFreq1;
				break;
			case 5:
				if (m_useEFBCurve == false)
				{
					if (SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Hard)
					{
						// The int bound is multiplied as a float, so a Hard result can be
						// fractional, such as 20 × 1.25 = 25 or 20 × 1.1 = 22.
						return m_enemyFreqBounds * m_hardEnemyFreqBoundsMod;
					}
					return m_enemyFreqBounds;
				}
				thisCurve = m_enemyFreqBounds1;
				break;
			case 6:
				if (m_useESFCurve == false) 
				{
					if (SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Hard)
					{
						return m_enemySpecialFreq * m_hardEnemySpecialFreqMod;
					}
					return m_enemySpecialFreq;
				}
				thisCurve = m_enemySpecialFreq1;
				break;
			case 7:
				if (m_useESFBCurve == false)
				{
					if (SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Hard)
					{
						return m_enemySpecialFreqBounds * m_hardEnemySpecialFreqBoundsMod;
					}
					return m_enemySpecialFreqBounds;
				}
				thisCurve = m_enemySpecialFreqBounds1;
				break;
			case 8:
				// Properties 8 to 11, 13 and 14 return 0 whenever their feature flag is off,
				// whether or not a curve is configured.
				if (m_doStaticSkull == false)
				{
					return 0f;
				}
				if (m_useStaticSkullCurve == false)
				{
					if (SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Hard)
						return m_staticSkullFreq * m_hardAdvancedRuneMod;
					else
						return m_staticSkullFreq;
				}
				thisCurve = m_staticSkullFreq1;
				break;
			case 9:
				if (m_doStaticSkullBase == false)
				{
					return 0f;
				}
				if (m_useStaticSkullBaseCurve == false)
				{
					return m_staticSkullBaseFreq;
				}
				thisCurve = m_staticSkullBaseFreq1;
				break;
			case 10:
				if (m_doStaticPlayerBase == false)
				{
					return 0f;
				}
				if (m_useStaticPlayerBaseCurve == false)
				{
					return m_staticPlayerBaseFreq;
				}
				thisCurve = m_staticPlayerBaseFreq1;
				break;
			case 11:
				if (m_doSkullBase == false)
				{
					return 0f;
				}
				if (m_useSkullBaseCurve == false)
				{
					return m_skullBaseFreq;
				}
				thisCurve = m_skullBaseFreq1;
				break;
			case 12:
				if (m_useCharAttackCurve == false)
				{
					if (SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Hard)
						return m_charAttackFreq * SettingsLoader.m_settingsLoader.HardModeCharAttackMod;
					else if(SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Easy)
						return m_charAttackFreq * SettingsLoader.m_settingsLoader.EasyModeStrikerMod;
					return m_charAttackFreq;
				}
				thisCurve = m_charAttackFreq1;
				break;
			case 13:
				if (m_doPlayerSkullBase == false)
				{
					return 0f;
				}
				if (m_usePlayerSkullBaseCurve == false)
				{
					if (SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Hard)
						return m_playerSkullBaseFreq * m_hardAdvancedRuneMod;
					else 
						return m_playerSkullBaseFreq;
				}
				thisCurve = m_playerSkullBaseFreq1;
				break;
			case 14:
				if (m_doPlayerSkull == false)
				{
					return 0f;
				}
				if (m_usePlayerSkullCurve == false)
				{
					if (SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Hard)
						return m_playerSkullFreq * m_hardAdvancedRuneMod;
					else
						return m_playerSkullFreq;
				}
				thisCurve = m_playerSkullFreq1;
				break;
		}
		// On the curve path the Hard multipliers (and Easy's striker multiplier for property 12) are
		// applied after evaluating. Properties 2, 9, 10 and 11 never receive a difficulty
		// multiplier, whether they come from a fixed value or a curve.
		float value = thisCurve.Evaluate(time);
		// Property 12 enters even when the difficulty is not Hard, so that its Easy multiplier can
		// still apply.
		if (SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Hard || property == 12)
		{
			switch (property)
			{
				case 1:
					value *= m_hardTokenSpeedMod;
					break;
				case 3:
					value *= m_hardSamenessMod;
					break;
				case 4:
					value *= m_hardEnemyFreqMod;
					break;
				case 5:
					value *= m_hardEnemyFreqBoundsMod;
					break;
				case 6:
					value *= m_hardEnemySpecialFreqMod;
					break;
				case 7:
					value *= m_hardEnemySpecialFreqBoundsMod;
					break;
				case 8:
					value *= m_hardAdvancedRuneMod;
					break;	
				case 12:
					if (SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Hard)
						value *= SettingsLoader.m_settingsLoader.HardModeCharAttackMod;
					else if (SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Easy)
						value *= SettingsLoader.m_settingsLoader.EasyModeStrikerMod;
					break;
				case 13:
					value *= m_hardAdvancedRuneMod;
					break;
				case 14:
					value *= m_hardAdvancedRuneMod;
					break;
			}
		}
		return value;
	}
	
	//sets randomized value variables between bounds
	//designers will need to know which values mean what, but must be rougly known
	public void RandomizeValues(int difficulty)
	{
		//ENDLESS SPEED PARAMETER
		m_endlessSpeedReduction = 0.15f * difficulty;
		Debug.Log(m_endlessSpeedReduction);
		
		
		m_density              = Random.Range(0.25f, 0.85f);
		// The subtraction tightens with difficulty. At difficulty 0 it adds 0.01, giving 0.01 to
		// 0.31. At difficulty 5 it removes 0.04, giving -0.04 to 0.26, which the clamp turns into
		// 0 to 0.26.
		m_sameness             = Mathf.Clamp(Random.Range(0.0f, 0.3f) - ((difficulty - 1) * 0.01f), 0.0f, 1.0f);
		
		m_enemyFreq            = Random.Range(0.02f, 0.10f);
		// The integer Random.Range excludes its upper bound, so this yields 5 to 19; the similar
		// call below yields 3 to 9.
		m_enemyFreqBounds      = Random.Range(5, 20);
		
		m_enemySpecialFreq     = Random.Range(0.1f, 0.50f);
		m_enemySpecialFreqBounds = Random.Range(3, 10);
		
		m_charAttackFreq       = Mathf.Clamp(Random.Range(0.0f, 0.07f) - ((difficulty - 1) * 0.01f), 0.0f, 1.0f);
		
		// Each tier unlocks at one difficulty level with a threshold of 0.75, about a 25% chance,
		// and each further level lowers the threshold by 0.1. For skull base at difficulty 3, the
		// threshold is 0.55, about a 45% chance. Flags for tiers above the current difficulty are
		// left as they were.
		float rand = Random.Range(0.0f, 1.0f);
		if (difficulty >= 1)
		{
			if (rand >= 0.75f - ((difficulty - 1) * 0.1f))
			{
				m_doSkullBase = true;
				m_skullBaseFreq = Random.Range(0.01f, 0.5f);
			}
			else
				m_doSkullBase = false;
		}
		
		if (difficulty >= 2)
		{
			rand = Random.Range(0.0f, 1.0f);
			if (rand >= 0.75f - ((difficulty - 2) * 0.1f))
			{
				m_doStaticSkull = true;
				m_staticSkullFreq = Random.Range(0.01f, 0.25f);
			}
			else
				m_doStaticSkull = false;
		}
		
		if (difficulty >= 3)
		{
			rand = Random.Range(0.0f, 1.0f);
			if (rand >= 0.75f - ((difficulty - 3) * 0.1f))
			{
				m_doPlayerSkull          = true;
				m_playerSkullFreq        = Random.Range(0.01f, 0.5f);
			}
			else
				m_doPlayerSkull          = false;
			
			rand = Random.Range(0.0f, 1.0f);
			if (rand >= 0.75f - ((difficulty - 3) * 0.1f))
			{
				m_doStaticPlayerBase     = true;
				m_staticPlayerBaseFreq   = Random.Range(0.01f, 0.25f);
			}
			else
				m_doStaticPlayerBase     = false;
		}
		
		if (difficulty >= 4)
		{
			rand = Random.Range(0.0f, 1.0f);
			if (rand >= 0.75f - ((difficulty - 4) * 0.1f))
			{
				m_doStaticSkullBase      = true;
				m_staticSkullBaseFreq    = Random.Range(0.01f, 0.25f);
			}
			else
				m_doStaticSkullBase      = false;
			
			rand = Random.Range(0.0f, 1.0f);
			if (rand >= 0.75f - ((difficulty - 4) * 0.1f))
			{
				m_doPlayerSkullBase      = true;
				m_playerSkullBaseFreq    = Random.Range(0.01f, 0.5f);
			}
			else
				m_doPlayerSkullBase      = false;
		}
		
	}
	
	public void EndEncounter()
	{
		// Destroys each spawned enemy's object and then the encounter's own object. m_aliveEnemies
		// is not cleared here.
		for (int i = 0; i < m_enemies.Count; ++i)
		{
			GameObject gameObj = m_enemies[i].gameObject;
			Destroy(gameObj);
		}
		
		m_enemies.Clear();
		Destroy(this.gameObject);
	}
	
	public int GetHealth(int enemyNum)
	{
		// Looks up by slot index, not by entity number.
		int health = m_enemies[enemyNum].health;
		return health;
	}
	
	public bool AllEnemiesDead()
	{
		if (m_aliveEnemies.Count <= 0)
		{
			return true;
		}
		return false;
	}
	
	public int GetDamage(int enemyNum)
	{
		// Matches by entity number among living enemies only, so a dead or unknown number yields 0
		// damage without calling Attack.
		for (int i = 0; i < m_aliveEnemies.Count; ++i)
		{
			var enemy = m_aliveEnemies[i];
			if (enemy.entityNum == enemyNum)
			{	
				int damage = m_aliveEnemies[i].Attack();
				return damage;
			}
		}
		return 0;
	}
	
	public bool DamageRandEnemy(int damage, Color color)
	{
		if (m_aliveEnemies.Count > 0)
		{
			List<Enemy> targetableEnemies = new List<Enemy>();
			
			// Scans slots from the highest index down and picks the front-most living enemies. If
			// slot 3 is alive, only slot 3 can be hit. Otherwise a living slot 2 is added and the
			// scan goes on to slot 1, where a living enemy is added and the scan stops. If slots 2
			// and 1 are both dead, a living slot 0 is the only target. If slot 2 is alive and slot
			// 1 is dead, the choice is slots 2 and 0. Slots above 3 match no branch and are never
			// targeted.
			for (int i = m_enemies.Count - 1; i >= 0; --i)
			{
				Enemy enemy = m_enemies[i];
				if (i == 3 && enemy.myState != Actor.State.Dead)
				{
					targetableEnemies.Add(enemy);
					break;
				}
				else if (i == 2 || i == 1)
				{
					if (enemy.myState != Actor.State.Dead)
					{
						targetableEnemies.Add(enemy);
						
						if (i == 1)
						break; //only one enemy here, we don't need to check elsewhere
					}
					else //If this is dead, check the next one
						continue;
				}
				if (i == 0 && enemy.myState != Actor.State.Dead)
				{
					targetableEnemies.Add(enemy);
					break;
				}
			}
			
			if (targetableEnemies.Count > 0)
			{
				int whichEnemy = Random.Range(0, targetableEnemies.Count);
				Enemy enemyToDamage = targetableEnemies[whichEnemy];            
				bool lived = enemyToDamage.TakeDamage(damage, color);
				// Returns false only when the chosen enemy died, after that enemy is removed from
				// the living list by entity number. Any other outcome, including finding no
				// target, returns true.
				if (lived == false)
				{
					for (int j = 0; j < m_aliveEnemies.Count; ++j)
					{
						Enemy enemy = m_aliveEnemies[j];
						if (enemy.entityNum == enemyToDamage.entityNum)
						{
							m_aliveEnemies.RemoveAt(j);
							break;
						}
					}
					return false;
				}
				return true;
			}
			return true; //should never hit this, but just in case
		}
		return true; //should never hit this, but just in case
	}
	
	public bool TakeDamage(int damage, int enemyNum, Color color)
	{
		// Indexes by slot and returns whether the enemy survived, removing it from the living list
		// on death.
		bool lived = m_enemies[enemyNum].TakeDamage(damage, color);
		if (!lived)
		{
			m_aliveEnemies.Remove(m_enemies[enemyNum]);
		}
		return lived;
	}
	
	public void HealRandomEnemy(int healthGain)
	{
		// Picks uniformly among living enemies and needs at least one, since an empty list leaves
		// no entry at index 0.
		int random = Random.Range(0, m_aliveEnemies.Count);
		Enemy enemy = m_aliveEnemies[random];
		enemy.Heal(healthGain);
	}
	
	public void RestoreEnemy()
	{
		// Only slot 0 is ever restored, and only while it is still alive.
		Enemy enemy = m_enemies[0];
		if (enemy.IsAlive())
		{
			enemy.Restore();
		}
	}
	
	public int GetPatternValue()
	{
		// The value is read before the cursor advances. A pattern with two columns yields (0,0)
		// through (0,3), then (1,0) through (1,3), and then the next pattern starts at (0,0).
		int patternValue = m_pattern.GetValue(m_currentPatternCol, m_currentPatternRow);
		m_currentPatternRow++;
		if (m_currentPatternRow > 3)
		{
			m_currentPatternRow = 0;
			m_currentPatternCol++;
			
			// m_pattern.m_pattern.Length serves as the column count. After the last column the
			// cursor moves to the next pattern, wrapping to index 0 at the end of the list.
			if (m_currentPatternCol == m_pattern.m_pattern.Length)
			{
				m_currentPatternCol = 0;
				m_currentPattern++;
				if (m_currentPattern == m_patternList.Length)
				{
					m_currentPattern = 0;
				}
				m_pattern = m_patternList[m_currentPattern];
			}
		}
		
		return patternValue;
	}
}
