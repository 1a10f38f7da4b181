/*
 * Runs the scrolling token board of a puzzle battle, from spawning tokens to resolving the attacks
 * they trigger. Initialize fills a pool of token objects. Each frame UpdateBoard scrolls every
 * live token left, spawns a new column once the spacer has moved one unit, and returns tokens that
 * pass the board end to the pool. Player attack tokens start StartAttackCombo, and enemy or skull
 * tokens reaching the end start StartEnemyAttackCombo; both walk rows and columns to gather linked
 * tokens and compute a modifier in class fields. Animation events then draw lines, roll the
 * modifier text and execute the attacks, so a combo must be started before those events run, and
 * the execute events clear the shared lists. NewToken picks each spawned cell from encounter
 * frequency values and counters kept across calls, while ChangePuzzleState, InitializeSpecial,
 * EndSpecial and EndEncounter move the board between normal, bonus and special modes and through
 * the run of encounters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using System.IO;

public class PuzzleManager : MonoBehaviour
{ 
    public static readonly uint MAGIC_NUMBER = 0x000567C4;
	/// <summary>
	/// LoadLevel compares the version read from a level file with this value and returns null when
	/// they differ.
	/// </summary>
	public static readonly uint VERSION_NUMBER;

	/// <summary>
	/// Prefab cloned for every pooled token; CreatePool first replaces it with the normal or
	/// color-blind prefab from Resources.
	/// </summary>
	public GameObject m_token;
	/// <summary>
	/// Its Token component is the template that CreateSuperStriker retypes the last selected token
	/// into.
	/// </summary>
	public GameObject m_superStriker;
	
	/// <summary>
	/// Template NewToken falls back to when no branch picks another, so an unfilled cell is spawned
	/// as a blank.
	/// </summary>
	public Token m_blankToken;
	/// <summary>
	/// Garbage templates used by pattern 2 and the garbage branch; the static one is picked when
	/// the chance roll is at or below chargerPlayerFrequency.
	/// </summary>
	public Token m_garbageToken;
	public Token m_garbageStaticToken;
	
	/// <summary>
	/// Moves left with the scroll each frame; when it is more than one unit from the first spawn
	/// point a column is spawned and SpawnTokens moves it back.
	/// </summary>
	public Transform m_tokenSpacer;
	/// <summary>
	/// Tokens and move barriers whose x reaches or passes this x are treated as having left the
	/// board.
	/// </summary>
	public Transform m_boardEnd;
	/// <summary>
	/// One entry per board row; the index becomes the row of the token spawned there and also
	/// selects the matching m_tokenEndAnims entry.
	/// </summary>
	public Transform[] m_tokenSpawns;
	public Transform[] m_enemySpawns;
	public Transform[] m_tokenEndAnims;
	public Material m_tokenEndMaterial;
	
	/// <summary>
	/// Encounter prefabs set in the editor; when empty, Initialize takes the encounter manager's
	/// dungeonRush list instead.
	/// </summary>
	public List<GameObject> m_encounterList = new List<GameObject>();
	
	private PuzzleBoard m_puzzleTokenBoard = new PuzzleBoard();
	
	public float m_minScrollSpeed = 1f;
	public float m_maxScrollSpeed = 5f;

	public Material m_glowLines_Dark;
	
	public Material m_tokenRing_Dark;
	public Material m_tokenRing_Diamond_Dark;
	public Material m_tokenRing_Square_Dark;

	public PartyManager m_partyManager;
	public EncounterManager m_encounterManager;
	public GameManager m_gameManager;
	public AudioManager m_audioManager;
	public TokenManager m_tokenManager;

	public GameObject m_attackComboBar;

	public GameObject m_tokenRing;
	public GameObject m_tokenRingDiamond;
	public GameObject m_tokenRingSquare;
	
	public GameObject m_tokenDestroyCollider;
	public GameObject m_tokenMoveBarrier;
	
	public AttackModText m_modText;
	public Mesh m_frozenMesh;
	
	/// <summary>
	/// Indices 0 to 11 hold the per-class special overlays chosen by tag in InitializeSpecial and
	/// EndSpecial; index 12 is a shared overlay shown for any special except NetherBreath.
	/// </summary>
	public GameObject[] m_specialsUI;

	public GameObject[] m_strikerParticles;
	public GameObject[] m_shatterParticles;

	private List<GameObject> m_playerTokens = null;
	private List<GameObject> m_enemyTokens = null;
	private List<GameObject> m_enemySpecialTokens = null;

	/// <summary>
	/// Barriers spawned by SpawnTokenMoveBarrier; UpdateBoard scrolls them and destroys each one
	/// that passes the board end.
	/// </summary>
	private List<GameObject> m_tokenMoveBarriers = new List<GameObject>();

	/// <summary>
	/// Every token instance ever created; a token counts as free while its GameObject is inactive.
	/// </summary>
	private List<Token> m_tokenPool = new List<Token> ();
	/// <summary>
	/// Attacks waiting their turn; UpdateBoard takes the first one each time the timer is back at
	/// m_attackQTime.
	/// </summary>
	private List<PuzzleManager.Attack> m_attackQ = new List<PuzzleManager.Attack>();
 
	private float m_scrollSpeed;
	/// <summary>
	/// Comes from the encounter speed scaled by mage concentration in normal and special modes, and
	/// is fixed at 1.3 when bonus mode starts.
	/// </summary>
	private float m_currentScrollSpeed;
	
	/// <summary>
	/// Counts down to zero during bonus mode; while it is above zero bonus columns keep spawning.
	/// </summary>
	private float m_bonusModeTimer;
	public float m_bonusModeLength = 5;
	
	/// <summary>
	/// Haste doubles the scroll until this timer reaches m_hasteTime, then DoHaste(false) ends it.
	/// </summary>
	private float m_hasteTimer;
	private float m_hasteTime = 6f;
	
	private float m_attackQTimer;
	private float m_attackQTime = 1f;
	
	/// <summary>
	/// Index into m_dungeonRun; EndEncounter advances it, and values 7, 8, 9, 15, 16 and 23 are
	/// singled out for music and achievements.
	/// </summary>
	[SerializeThis]
	private int m_currentEncounterNum;
	
	/// <summary>
	/// Next token id; SpawnTokens increments it once per token, so ids are unique across columns.
	/// </summary>
	private int m_currentID;
	/// <summary>
	/// Column number given to the next spawned column.
	/// </summary>
	private int m_currentColumn;
	
	private bool m_doHaste;
	
	private bool m_doScrollSpacer;
	
	private Encounter m_currentEncounter;
	
	private SpecialAbility m_currentSpecial;
	
	public AudioClip m_audioAttackCombo;
	public AudioClip m_audioAttackComboLarge;
	public AudioClip m_audioStatusEffect;
	public AudioClip m_audioArmorHit;
	public AudioClip m_superStrikerCreate;
	public AudioClip[] m_audioSwapToken;
	public AudioClip[] m_audioCombo;
	public AudioClip[] m_audioEnemyStrike;
	public AudioClip[] m_audioElectric;

	/// <summary>
	/// Static reference to the active instance, set in Awake.
	/// </summary>
	public static PuzzleManager m_puzzleManager;
	
	[SerializeThis]
	public PuzzleState m_puzzleState;

	/// <summary>
	/// Both fields point to the player attack token after StartAttackCombo, but only atkToken is
	/// also set by enemy combos, so the mod text and line drawing read atkToken.
	/// </summary>
	private Token m_attackToken;
	private Token atkToken;
	
	/// <summary>
	/// Base force for destroy colliders; AnimEventExecuteAttack scales it by the modifier.
	/// </summary>
	private float m_attackComboJiggle = 1000f;

	/// <summary>
	/// Publishes the instance during Awake so other objects can reach it through m_puzzleManager
	/// before Initialize runs.
	/// </summary>
	public void Awake()
	{
		m_puzzleManager = this;
	}
	
	/// <summary>
	/// Must run before UpdateBoard, since it builds the pool and picks the encounter list that
	/// SpawnEnemies and EndEncounter index. Mage concentration reads progress entry 6 as a
	/// percentage: 20 gives a scroll multiplier of 1 - 0.2 = 0.8, and 0 leaves it at 1.
	/// </summary>
	public void Initialize()
	{
		m_audioManager = FindObjectOfType (typeof(AudioManager)) as AudioManager;
		m_tokenManager = FindObjectOfType (typeof(TokenManager)) as TokenManager;
		
		m_attackQTimer = m_attackQTime;
		
		// Prebuilds 60 tokens; GetTokenFromPool creates more only when all of them are in use.
		CreatePool (60);

        if (m_encounterList.Count == 0)
        {
            m_dungeonRun = m_encounterManager.dungeonRush;
        }
        else
        {
            m_dungeonRun = m_encounterList;
        }

		float concentrate = SettingsLoader.m_settingsLoader.progress[6];
		if( concentrate >0 )
			m_mageConcentration = 1-(concentrate*.01f);
	}
	
	/// <summary>
	/// A ColorBlind preference of 0 selects the normal prefab, any other value the color-blind one.
	/// New tokens are parked at (20, 20, 20) and deactivated so GetTokenFromPool sees them as free.
	/// </summary>
	private void CreatePool(int numTokens)
	{
		if( PlayerPrefs.GetInt("ColorBlind") == 0 )
			m_token = Resources.Load("GenericToken") as GameObject;
		else
			m_token = Resources.Load("GenericToken_ColorBlind") as GameObject;

		for( int i = 0; i < numTokens; i++ )
		{
			Token newToken = (Instantiate(m_token, Vector3.one*20, m_token.transform.rotation) as GameObject).GetComponent("Token") as Token;
			m_tokenPool.Add(newToken);
			newToken.gameObject.active = false;
		}
	}
	
	/// <summary>
	/// Returns the first inactive pooled token after activating it; when every token is in use it
	/// instantiates one more and adds it to the pool, so the pool only grows.
	/// </summary>
	private Token GetTokenFromPool()
	{
		foreach( Token token in m_tokenPool )
		{
			if( !token.gameObject.active )
			{
				token.gameObject.active = true;
				return token;
			}
		}
		
        Token newToken = (Instantiate(m_token, Vector3.one * 20, m_token.transform.rotation) as GameObject).GetComponent("Token") as Token;
		m_tokenPool.Add(newToken);
		
		return newToken;
	}

    //Changes a list of tokens into Blank tokens
    public void BlankifyTokens(List<Token> deadTokens)
    {
        for (int i = 0; i < deadTokens.Count; i++)			//loop through each token slated to die
        {
            Token deadToken = deadTokens[i];

            deadToken.SetBlank();
        }
    }
	
	/// <summary>
	/// Combo modifier shared by the combo starters, the animation events and the attack queue; each
	/// new combo overwrites it.
	/// </summary>
	private float modifier;
	/// <summary>
	/// How many times in a row the last party member's token has been repeated; capped by
	/// charaSameLimit.
	/// </summary>
	private int currentCharaSame;
	/// <summary>
	/// Player tokens spawned since the last enemy token; reaching enemyFreqBounds forces the next
	/// default-branch cell to be an enemy.
	/// </summary>
	private int currentEnemyFreqBounds;
	/// <summary>
	/// Regular enemy tokens since the last special one; reaching enemySpecialFreq forces a special
	/// pick.
	/// </summary>
	private int currentEnemySpecialFreq;
	
	/// <summary>
	/// Resolves a player combo after its animation has played, or at once from StartAttackCombo for
	/// a lone token: destroys every mod and attacker token through one collider, then launches
	/// character attacks.
	/// </summary>
	public void AnimEventExecuteAttack()
	{
		// Modifiers of 2 and up add a random electric sound.
		if( modifier >= 2 )
		{
		int index = UnityEngine.Random.Range(0, m_audioElectric.Length);
                AudioClip clip = m_audioElectric[index];
                m_audioManager.PlaySFX(clip);
		}
		
		// Ids of all combo tokens go to the collider, which destroys them together.
		List<int> deadTokens = new List<int>();
		foreach( Token token in modTokens )
		{
			deadTokens.Add(token.id);
		}
		
		foreach( Token token in attackersTokens )
		{
			deadTokens.Add(token.id);
		}
		
		// Worked example: modifier 3.5 gives time scale Lerp(1, 0.25, 0.5) = 0.625 and force 0.75
		// × 1000 = 750; Mathf.Lerp clamps, so modifier 7 or more gives 0.25.
		float force = m_attackComboJiggle;
		float timeScaleMin = 0.25f;
		float timeScaleMax = 1f;
		float timeScale = 1;
		
		// The time scale falls from 1 toward 0.25 as the modifier approaches 7. The force steps up
		// at modifiers above 2, 4 and 6.
		if( modifier > 2 )
			timeScale = Mathf.Lerp(timeScaleMax, timeScaleMin, modifier/7);
		if( modifier > 6 )
			force = m_attackComboJiggle*2;
		else if( modifier > 4 )
			force = m_attackComboJiggle;
		else if( modifier > 2 )
			force = m_attackComboJiggle*0.75f;
		else
			force = m_attackComboJiggle*0.25f;
		
		GameObject destroyCollider = Instantiate(m_tokenDestroyCollider, m_attackToken.transform.position, m_tokenDestroyCollider.transform.rotation) as GameObject;
		TokenDestroyCollider thisDestroyCol = destroyCollider.GetComponent<TokenDestroyCollider>();
		thisDestroyCol.Initiate(deadTokens, false, force, timeScale);
		destroyCollider.animation.Play();
		
		if( attackersTokens.Count > 0 )
		{
			List<Token> tokensUsed = new List<Token>();
			
			for( int i = 0; i < attackersTokens.Count; i++ )
			{
				Token token = attackersTokens[i];
				// The first attacker token attacks whenever an enemy is alive, in any puzzle
				// state; each later token attacks only if its character has not attacked yet and
				// the board is in normal mode.
				if( tokensUsed.Count == 0 && m_currentEncounter.aliveEnemyList.Count > 0 )
				{
					// The party's alive-list position of the token's character is what CharAttack
					// expects.
					int whichChar = m_partyManager.GetAliveListPlace(token.myChar.entityNum);
					m_gameManager.CharAttack(whichChar, modifier);
					tokensUsed.Add(token);
				}
				else
				{
					bool skipChar = false;
					foreach( Token usedToken in tokensUsed )
					{
						if( token.myChar == usedToken.myChar )
							skipChar = true;
					}
					
					if( !skipChar && m_currentEncounter.aliveEnemyList.Count > 0 && m_puzzleState == PuzzleState.NormalMode )
					{
						int whichChar = m_partyManager.GetAliveListPlace(token.myChar.entityNum);
						m_gameManager.CharAttack(whichChar, modifier);
						tokensUsed.Add(token);
					}
				}
			}
		}
		
		// Emptied so a later animation event cannot act on this combo again.
		modTokens.Clear();
		attackersTokens.Clear();
	}
	
	/// <summary>
	/// Resolves an enemy combo after EnemyAttackCombo has played: every extra attacker hits from
	/// the first alive enemy at that token's row, then every token the combo gathered is destroyed.
	/// </summary>
	public void AnimEventExecuteEnemyAttack()
	{
		foreach( Token token in extraAttackersTokens )
		{
			// Rechecked per token, since an attack can leave no alive enemy or party member.
			if( m_currentEncounter.aliveEnemyList.Count > 0 && m_partyManager.livingPartyList.Count > 0 )
				m_gameManager.EnemyAttack(m_currentEncounter.aliveEnemyList[0].entityNum, token.row, modifier);
		}
		
		List<int> deadTokens = new List<int>();
		foreach( Token token in modTokens )
		{
			deadTokens.Add(token.id);
		}
		
		foreach( Token token in attackersTokens )
		{
			deadTokens.Add(token.id);
		}
		
		// Player tokens caught in the combo's lines are destroyed together with the enemy side.
		foreach( Token token in playerTokens )
		{
			deadTokens.Add(token.id);
		}
		
		// Enemy combos always use the full base force and time scale 1, whatever the modifier.
		float force = m_attackComboJiggle;

		float timeScale = 1;
		
		GameObject destroyCollider = Instantiate(m_tokenDestroyCollider, atkToken.transform.position, m_tokenDestroyCollider.transform.rotation) as GameObject;
		TokenDestroyCollider thisDestroyCol = destroyCollider.GetComponent<TokenDestroyCollider>();
		thisDestroyCol.Initiate(deadTokens, false, force, timeScale);
		destroyCollider.animation.Play();
		
		// Required because StartEnemyAttackCombo appends to playerTokens without resetting it;
		// without the clear, tokens from this combo would carry into the next.
		playerTokens.Clear();
		modTokens.Clear();
		attackersTokens.Clear();
		extraAttackersTokens.Clear();
	}
	
	/// <summary>
	/// Gathers every token linked to the triggering attack token, computes the modifier, grants
	/// energy and starts the combo animation, or resolves at once when no other token joins. The
	/// results stay in fields for the animation events to use.
	/// </summary>
	public void StartAttackCombo(int listPlace, Token attackToken, Character thisChar)
	{
		m_audioManager.PlaySFX(m_audioAttackCombo);
		
		m_attackToken = attackToken;
		atkToken = attackToken;
		
		// New lists are created instead of cleared, so a list still referenced as attackersTokens
		// or modTokens from an earlier combo is left untouched.
		uncheckedTokens = new List<Token>();
		checkedTokens = new List<Token> ();
		
		modTokens = new List<Token>();
		attackersTokens = new List<Token>();
		
		List<Character> charsUsed = new List<Character>();
		List<Token> skullBaseTokens = new List<Token>();
		modifier = 0;
		
		uncheckedTokens.Add(attackToken);
		charsUsed.Add(attackToken.myChar as Character);
		
		// A player special links every usable attack and base token on the board, whatever its row
		// or column, and destroys every enemy and skull token instead of hitting them.
		if( attackToken.type == Token.TokenType.PlayerSpecial )
		{
			uncheckedTokens.Clear();
			checkedTokens.Add (attackToken);
			
			foreach( Token token in m_puzzleTokenBoard.Tokens )
			{
				if( token.type == Token.TokenType.Enemy || token.type == Token.TokenType.EnemySpecial || token.type == Token.TokenType.EnemyBase )
				{
					token.PlayDestroyFX();
				}
				else if( token.type == Token.TokenType.ArcherSkull
				        || token.type == Token.TokenType.FighterSkull
				        || token.type == Token.TokenType.HealerSkull
				        || token.type == Token.TokenType.MageSkull )
				{
					token.PlayDestroyFX();
				}
				else if( token.isAttackToken && token.id != attackToken.id && token.myState != Token.TokenState.Shattered && token.myChar.currentStatus != Actor.StatusEffect.Freeze )
				{
					bool alreadyUsed = false;
					foreach( Character usedChar in charsUsed )
					{
						if( usedChar == token.myChar )
						{
							alreadyUsed = true;
							break;
						}
					}
					
					if( !alreadyUsed )
						charsUsed.Add (token.myChar as Character);
					
					checkedTokens.Add(token);
				}
				else if( token.isBaseToken && token.myState != Token.TokenState.Shattered && token.myChar.currentStatus != Actor.StatusEffect.Freeze )
				{
					// Base tokens become modifiers, added once by id.
					bool isNew = true;
					for( int i = 0; i < modTokens.Count; i++ )
					{
						Token thisToken = modTokens[i];
						
						if( thisToken.id == token.id )
						{
							isNew = false;
						}
					}
					
					if( isNew )
					{
						modTokens.Add(token);
					}
				}
			}
		}
		else
		{
			// Breadth-first walk: each token taken from the front is marked checked, then every
			// token sharing its row or column is examined.
			while( uncheckedTokens.Count > 0 )
			{
				Token thisToken = uncheckedTokens[0];
				uncheckedTokens.RemoveAt(0);
				checkedTokens.Add(thisToken);
				
				int row = thisToken.row;
				int col = thisToken.col;
	
				// Blank tokens never link or get hit.
				foreach( Token token in m_puzzleTokenBoard.Tokens )
				{
					if( token.type != Token.TokenType.Blank )
					{
						if( token.col == col || token.row == row )
						{
							// Enemy tokens in line take a hit and are kept to decide the armor
							// sound.
							if( token.type == Token.TokenType.Enemy || token.type == Token.TokenType.EnemySpecial || token.type == Token.TokenType.EnemyBase )
							{
								token.GetHit();
								skullBaseTokens.Add(token);
							}
							else if( token.type == Token.TokenType.ArcherSkull
							        || token.type == Token.TokenType.FighterSkull
							        || token.type == Token.TokenType.HealerSkull
							        || token.type == Token.TokenType.MageSkull )
							{
								// A skull is destroyed only when it belongs to the same character
								// as the token being expanded.
								if( thisToken.myChar == token.myChar )
								token.PlayDestroyFX();
							}
							
							// Same-character tokens link unless shattered or a player-base skull.
							if (token.myChar == thisToken.myChar && token.id != thisToken.id 
								&& token.myState != Token.TokenState.Shattered && !token.isPlayerBaseSkull)
							{
									if( token.isAttackToken && token.myChar.currentStatus != Actor.StatusEffect.Freeze )
									{
										// Finding a player special restarts the combo from that
										// token; the return keeps this call from also computing a
										// modifier, since the nested call does all of it.
										if( token.type == Token.TokenType.PlayerSpecial )
										{
											int specialListPlace = PartyManager.m_partyManager.GetListPlace(token.myChar.entityNum);
											StartAttackCombo(specialListPlace, token, token.myChar as Character);
											return;
										}
										
										// Queued only if not already checked or waiting, so each
										// attack token is expanded once.
										bool skipToken = false;
										
										for( int i = 0; i < checkedTokens.Count; i++ )
										{
											Token checkedToken = checkedTokens[i];
											if( checkedToken.id == token.id )
												skipToken = true;
										}
										
										for( int i = 0; i < uncheckedTokens.Count; i++ )
										{
											Token uncheckedToken = uncheckedTokens[i];
											if( uncheckedToken.id == token.id )
												skipToken = true;
										}
										
										if( !skipToken )
											uncheckedTokens.Add(token);
									}
									else
									{
										// Same-character tokens that are not usable attack tokens
										// become modifiers, added once by id.
										bool skipToken = false;
										
										for( int i = 0; i < modTokens.Count; i++ )
										{
											Token modToken = modTokens[i];
											if( modToken.id == token.id )
												skipToken = true;
										}
										
										if( !skipToken )
											modTokens.Add(token);
									}
							}
							else if( token.isAttackToken && token.id != thisToken.id && token.myState != Token.TokenState.Shattered && token.myChar.currentStatus != Actor.StatusEffect.Freeze)
							{
								// Attack tokens of other characters also join the chain, which is
								// how several characters share one combo.
								if( token.type == Token.TokenType.PlayerSpecial )
								{
									int specialListPlace = PartyManager.m_partyManager.GetListPlace(token.myChar.entityNum);
									StartAttackCombo(specialListPlace, token, token.myChar as Character);
									return;
								}
								
								bool skipToken = false;
										
								for( int i = 0; i < checkedTokens.Count; i++ )
								{
									Token checkedToken = checkedTokens[i];
									if( checkedToken.id == token.id )
										skipToken = true;
								}
								
								for( int i = 0; i < uncheckedTokens.Count; i++ )
								{
									Token uncheckedToken = uncheckedTokens[i];
									if( uncheckedToken.id == token.id )
										skipToken = true;
								}
								
								if( !skipToken )
								{
									uncheckedTokens.Add(token);
	
									// The other character counts toward charsUsed once, raising
									// the per-token bonus.
									bool alreadyUsed = false;
									foreach( Character charUsed in charsUsed )
									{
										if( charUsed == token.myChar )
										{
											alreadyUsed = true;
											break;
										}
									}
									
									if( !alreadyUsed )
										charsUsed.Add (token.myChar as Character);
								}
							}
						}
					}
				}
			}
		}
		
		// The armor sound plays when any enemy token that was hit still has HP left.
		bool playSound = false;
		foreach( Token token in skullBaseTokens )
		{
			if( token.currentHP > 0 )
			{
				playSound = true;
				break;
			}
		}
		
		if( playSound )
		{
			m_audioManager.PlaySFX(m_audioArmorHit);
		}
		
		// Each character involved adds 0.1 per extra token. Example: 2 characters, 4 checked and 3
		// mod tokens give 1 + (3 + 4 - 1) × 0.2 = 2.2; a lone token gives 1.
		float comboModifier = charsUsed.Count*0.1f;

		modifier = Mathf.Clamp( 1+((modTokens.Count+checkedTokens.Count-1)*comboModifier), 1, 10);

		// attackersTokens now refers to the same list object as checkedTokens.
		attackersTokens = checkedTokens;

		// Only the whole part of the modifier is added, so 2.2 adds 2 combo points.
		int currentModifier = m_gameManager.totalComboPoints;
		currentModifier += (int)modifier;
		m_gameManager.totalComboPoints = currentModifier;

		// With a special every character involved gains energy equal to the combo size; otherwise
		// only the triggering token's character does.
		if( atkToken.type == Token.TokenType.PlayerSpecial )
		{
			foreach( Character charUsed in charsUsed )
			{
				m_partyManager.GainEnergy(charUsed.charNum, modTokens.Count+checkedTokens.Count);
			}
		}
		else
		{
			Character tempChar = atkToken.myChar as Character;
			m_partyManager.GainEnergy(tempChar.charNum, modTokens.Count+checkedTokens.Count);
		}
		
		// A lone token resolves at once without the combo animation.
		if( modTokens.Count+checkedTokens.Count-1 == 0 )
			AnimEventExecuteAttack();
		else
		{
			// Fighter guts raises the modifier by one percent per point, after the clamp: 2.2 with
			// 10 guts becomes 2.42.
			if( PartyManager.m_partyManager.fighterGuts > 0 )
				modifier*=(1+(PartyManager.m_partyManager.fighterGuts*0.01f));
			// Stopping first lets the AttackCombo clip restart even if it is already playing;
			// AnimEventHold(0) is called before it plays.
			animation.Stop();
			m_gameManager.AnimEventHold(0);
			animation.Play("AttackCombo");
		}
		
		// Portrait effects by tier: screen shake from 2 to below 3, slash from 3 to below 5, full
		// combo from 5 up.
		if( modifier >= 2 && modifier < 3 )
		{
			AttackComboPortraits.m_attackComboPortraits.ScreenShake();
		}
		else if( modifier >= 3 && modifier < 5 )
		{
			AttackComboPortraits.m_attackComboPortraits.PlaySlashCombo(charsUsed);
		}
		else if( modifier >= 5 )
		{
			AttackComboPortraits.m_attackComboPortraits.PlayCombo(charsUsed);
		}
		
		if( modifier >= 7 )
		{
			m_gameManager.ReportAchievement(DHAchievements.CRITICALHIT);
		}
		
		// All four characters linked in one combo earns the QUADTECH achievement.
		if( charsUsed.Count == 4 )
		{
			m_gameManager.ReportAchievement(DHAchievements.QUADTECH);
		}
	}

	/// <summary>
	/// Starts when a non-special enemy or skull token reaches the board end. Walks row and column
	/// links from it, gathering skull and enemy tokens as attackers, enemy bases as modifiers and
	/// player tokens as tokens to destroy, then attacks at once or starts the EnemyAttackCombo
	/// animation.
	/// </summary>
	public void StartEnemyAttackCombo(Token attackToken)
	{
		List<Token> enemyBaseTokens = new List<Token>();
		List<Token> playerSkullBaseTokens = new List<Token>();
		List<Token> extraEnemyBaseTokens = new List<Token>();
		
		List<Token> uncheckedTokens = new List<Token>();
		
		List<Token> checkedTokens = new List<Token> ();
		
		// This local modifier shadows the field until the result is copied into it.
		float modifier = 0;
		
		uncheckedTokens.Add(attackToken);
		
		while( uncheckedTokens.Count > 0 )
		{
			Token thisToken = uncheckedTokens[0];
			uncheckedTokens.RemoveAt(0);
			checkedTokens.Add(thisToken);
			
			int row = thisToken.row;
			int col = thisToken.col;

			foreach( Token token in m_puzzleTokenBoard.Tokens )
			{
				// Enemy tokens, skulls and player bases flagged as skulls are treated alike as
				// attackers.
				bool skullOrEnemy = false;
				
				if( token.type == Token.TokenType.Enemy
				   || token.type == Token.TokenType.ArcherBase && token.isPlayerBaseSkull
				   || token.type == Token.TokenType.FighterBase && token.isPlayerBaseSkull
				   || token.type == Token.TokenType.HealerBase && token.isPlayerBaseSkull
				   || token.type == Token.TokenType.MageBase && token.isPlayerBaseSkull
				   || token.type == Token.TokenType.ArcherSkull
				   || token.type == Token.TokenType.FighterSkull
				   || token.type == Token.TokenType.HealerSkull
				   || token.type == Token.TokenType.MageSkull )
				{
					skullOrEnemy = true;
				}
				
				if( skullOrEnemy )
				{
					// Attacker tokens in the starting token's column but another row become extra
					// attackers, each of which strikes on its own row in
					// AnimEventExecuteEnemyAttack.
					if( token.col == attackToken.col && token.row != attackToken.row )
					{
						bool skipToken = false;
													
						foreach( Token enemyToken in playerSkullBaseTokens )
						{
							if( token.id == enemyToken.id )
								skipToken = true;
						}
						
						if( !skipToken && token.id != attackToken.id )
						{
							uncheckedTokens.Add(token);
							extraEnemyBaseTokens.Add(token);
							playerSkullBaseTokens.Add(token);
						}
					}
					else if( token.col == col || token.row == row )
					{
						// Other attacker tokens sharing the current token's row or column join the
						// chain but strike no extra blow.
						bool skipToken = false;
										
						foreach( Token enemyToken in playerSkullBaseTokens )
						{
							if( token.id == enemyToken.id )
								skipToken = true;
						}
						
						if( !skipToken && token.id != attackToken.id )
						{
							uncheckedTokens.Add(token);
						
							playerSkullBaseTokens.Add(token);
						}
					}
				}
				else
				{
					//token is not player skull, checking enemyToken skull
					if( token.col == col || token.row == row )
					{
						//token is the right one
						if( token.type == Token.TokenType.EnemyBase )
						{
							// Enemy bases in line become modifiers, added once by id.
							bool skipToken = false;
						
							foreach( Token enemyToken in enemyBaseTokens )
							{
								if( token.id == enemyToken.id )
								{
									skipToken = true;
								}
							}
							
							if( !skipToken )
							{
								enemyBaseTokens.Add(token);
							}
						
						}
					}
					
					if( token.col == col || token.row == row )
					{
						if( token.type == Token.TokenType.ArcherBase
						  || token.type == Token.TokenType.FighterBase
						  || token.type == Token.TokenType.MageBase
						  || token.type == Token.TokenType.HealerBase
						  || token.type == Token.TokenType.Archer
						  || token.type == Token.TokenType.Fighter
						  || token.type == Token.TokenType.Mage
						  || token.type == Token.TokenType.Healer )
						{
							// Player tokens in line are gathered into the playerTokens field,
							// deduplicated by id, for destruction and dark highlighting.
							bool skipToken = false;
							
							foreach( Token tokenID in playerTokens )
							{
								if( token.id == tokenID.id )
								{
									skipToken = true;
								}
							}
							
							if( !skipToken )
							{
								playerTokens.Add(token);
							    
							}
						}
					}
				}
			}
		}
		// Every skull attacker raises the per-token weight by 0.1. Example: 2 skull tokens and 1
		// enemy base give 1 + 3 × 0.3 = 1.9; none of either gives exactly 1.
		float totalTokens = playerSkullBaseTokens.Count+enemyBaseTokens.Count;
		float singlemod = (1+playerSkullBaseTokens.Count)*0.1f;
		
		modifier = Mathf.Clamp( 1+(totalTokens*singlemod), 1, 10);
		
		
		this.modifier = modifier;
		
		// A lone enemy token with nothing linked strikes at once, plays the row's end animation
		// with its own mesh and material, and turns blank.
		if( modifier == 1 && playerTokens.Count == 0 && m_currentEncounter.aliveEnemyList.Count > 0 && m_partyManager.livingPartyList.Count > 0)
		{
			m_gameManager.EnemyAttack(m_currentEncounter.aliveEnemyList[0].entityNum, attackToken.row, modifier);
			
			int row = attackToken.row;
			Transform tokenEndAnim = m_tokenEndAnims[row];

			MeshFilter tokenEndMesh = tokenEndAnim.GetComponent<MeshFilter>();
			
			tokenEndMesh.mesh = attackToken.m_renderer.mesh;
			tokenEndMesh.renderer.material = attackToken.m_renderer.renderer.material;
			
			tokenEndAnim.animation.Stop();
			tokenEndAnim.animation.Play("TokenEnd_Enemy");
			
			attackToken.SetBlank();
		}
		else
		{
			// The combo runs only while both sides have someone alive; otherwise nothing is stored
			// and no animation plays.
			if( m_currentEncounter.aliveEnemyList.Count > 0 && m_partyManager.livingPartyList.Count > 0 )
			{
				m_gameManager.AnimEventHold(0);
			
				// The starting token is added both as an attacker and as an extra attacker, so it
				// is destroyed and strikes its own row.
				this.modTokens = enemyBaseTokens;
				this.attackersTokens = playerSkullBaseTokens;
				this.attackersTokens.Add(attackToken);
				this.atkToken = attackToken;
			
				this.extraAttackersTokens = extraEnemyBaseTokens;
				this.extraAttackersTokens.Add(attackToken);
			
				animation.Play("EnemyAttackCombo");
			}
		}
	}
	
	/// <summary>
	/// Animation events pass a float; only 0 acts, placing the roll over the attack token at height
	/// 1 and starting it with the current modifier.
	/// </summary>
	public void AnimEventToggleModText(float isOn)
	{
		if( isOn == 0 )
		{
			Vector3 modTextPos = atkToken.transform.position;
			modTextPos.y = 1;
			m_modText.transform.position = modTextPos;
			
				m_modText.StartRoll(modifier);
		}
	}
	
	/// <summary>
	/// Destroys every combo line drawn by AnimEventDrawAttackComboLines and empties the list.
	/// </summary>
	public void AnimEventRemoveAttackComboLines()
	{
		foreach( GameObject bar in bars )
		{
			Destroy(bar.gameObject);
		}
		
		bars.Clear();
	}
	
	/// <summary>
	/// Highlights the combo's tokens and draws glowing bars along the rows and columns they link
	/// through. Bar thickness grows with the modifier, and enemy combos switch to dark materials.
	/// </summary>
	public void AnimEventDrawAttackComboLines()
	{
		bool isEnemyCombo = false;
		
		// An enemy combo is recognized only by its clip playing, so this must be called from
		// within that animation.
		if( animation.IsPlaying("EnemyAttackCombo") )
		{
			isEnemyCombo = true;
		}
	
		// Fixed mod tokens get the square ring, movable ones the round ring; a null material keeps
		// the ring's default look.
		foreach( Token token in modTokens )
		{
			if( !token.m_canMove )
			{
				Material highlightMat = null;
				
				if( isEnemyCombo )
					highlightMat = m_tokenRing_Square_Dark;
				
				token.SetHighlight(m_tokenRingSquare, highlightMat);
			}
			else
			{
				Material highlightMat = null;
				
				if( isEnemyCombo )
					highlightMat = m_tokenRing_Dark;
				
				token.SetHighlight(m_tokenRing, highlightMat);
			}
		}
		
		// Player tokens caught in an enemy combo always get dark rings.
		foreach( Token token in playerTokens )
		{
			if( !token.m_canMove )
			{
				token.SetHighlight(m_tokenRingSquare, m_tokenRing_Square_Dark);
			}
			else if( token.isAttackToken )
			{
				token.SetHighlight(m_tokenRingDiamond, m_tokenRing_Diamond_Dark);
			}
			else
			{
				token.SetHighlight(m_tokenRing, m_tokenRing_Dark);
			}
		}
		
		float scaleMin = 0.05f;
		float scaleMax = 1.04f;
		
		// Bar thickness: modifier 1 gives 0.05 + 0.99 / 7 ≈ 0.19, and modifier 7 or more reaches
		// 1.04 because Mathf.Lerp clamps.
		float scaleLerp = Mathf.Lerp(scaleMin, scaleMax, modifier/7);

		// A special draws one full-width bar on each of the four spawn rows instead of following
		// the tokens.
		if( atkToken.type == Token.TokenType.PlayerSpecial )
		{
			for( int i = 0; i < 4; i++ )
			{
				float width = 12.78f;
				float xLoc = 1.61f;
				
				// The standalone platform uses a wider, further-right bar.
				if( SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.Standalone )
				{
					width = 16.7f;
					xLoc = 2.35f;
				}
				
				Vector3 pos = m_tokenSpawns[i].position;
				pos.y -= 0.25f;
				pos.x = xLoc;
				GameObject jiggleBar = Instantiate(m_attackComboBar, pos, Quaternion.identity) as GameObject;
				
				bars.Add(jiggleBar);
				
				Vector3 finalScale = jiggleBar.transform.localScale;
				finalScale.x = width;
				finalScale.z = scaleLerp;
				jiggleBar.transform.localScale = finalScale;
				
				// Attacker rings are set once for each of the four bars; the result is the same
				// each time.
				foreach( Token token in attackersTokens )
				{
					if( token.m_isPlayerBaseSkull)
					{
						Material highlightMat = null;
							
						if( isEnemyCombo )
							highlightMat = m_tokenRing_Dark;
								
						token.SetHighlight(m_tokenRing, highlightMat);
					}
					else if( !token.m_canMove )
					{
						Material highlightMat = null;
						
						if( isEnemyCombo )
							highlightMat = m_tokenRing_Square_Dark;
						
						token.SetHighlight(m_tokenRingSquare, highlightMat);
					}
					else
					{
						Material highlightMat = null;
						
						if( isEnemyCombo )
							highlightMat = m_tokenRing_Diamond_Dark;
						
						token.SetHighlight(m_tokenRingDiamond, highlightMat);
					}
				}
			}
		}
		else
		{
			// Each attacker gets a ring by kind: player-base skulls round, fixed tokens square,
			// others diamond.
			foreach( Token token in attackersTokens )
			{
				if( token.m_isPlayerBaseSkull)
				{
					Material highlightMat = null;
							
					if( isEnemyCombo )
						highlightMat = m_tokenRing_Dark;
								
					token.SetHighlight(m_tokenRing, highlightMat);
				}
				else if( !token.m_canMove )
				{
					Material highlightMat = null;
					
					if( isEnemyCombo )
						highlightMat = m_tokenRing_Square_Dark;
					
					token.SetHighlight(m_tokenRingSquare, highlightMat);
				}
				else
				{
					Material highlightMat = null;
					
					if( isEnemyCombo )
						highlightMat = m_tokenRing_Diamond_Dark;
					
					token.SetHighlight(m_tokenRingDiamond, highlightMat);
				}
			
				float width = 12.78f;
				float xLoc = 1.61f;
				
				if( SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.Standalone )
				{
					width = 16.7f;
					xLoc = 2.35f;
				}
				
				// The first attacker gets both a column bar and a row bar through its position.
				if( bars.Count == 0 )
				{
					Vector3 pos = token.transform.position;
					pos.y -= 0.25f;
					
					pos.z = 4.85f;
					// Turned 90 degrees so it runs along the column, at a fixed depth of 4.85; its
					// texture is scaled to a quarter in x to suit the shorter 3.14 length.
					GameObject jiggleBar = Instantiate(m_attackComboBar, pos, Quaternion.Euler(0,90,0)) as GameObject;
					Vector2 texScale = jiggleBar.renderer.material.mainTextureScale;
					texScale.x*=0.25f;
					jiggleBar.renderer.material.mainTextureScale = texScale;
					
					bars.Add(jiggleBar);
					
					Vector3 finalScale = jiggleBar.transform.localScale;
					finalScale.x = 3.14f;
					finalScale.z = scaleLerp;
					jiggleBar.transform.localScale = finalScale;

					pos	= token.transform.position;
					pos.y -= 0.25f;
					pos.x = xLoc;
					GameObject jiggleBarVert = Instantiate(m_attackComboBar, pos, Quaternion.identity) as GameObject;
					bars.Add(jiggleBarVert);
					finalScale = jiggleBarVert.transform.localScale;
					finalScale.x = width;
					finalScale.z = scaleLerp;
					jiggleBarVert.transform.localScale = finalScale;
				}
				else
				{
					Vector3 pos	= token.transform.position;
					pos.y -= 0.25f;
					bool barExists = false;
					// A column bar is drawn only if no bar already sits at this token's x.
					foreach( GameObject bar in bars )
					{
						if( bar.transform.position.x == pos.x )
						{
							barExists = true;
						}
					}
					
					if( !barExists )
					{
						pos.z = 4.85f;
						GameObject jiggleBar = Instantiate(m_attackComboBar, pos, Quaternion.Euler(0,90,0)) as GameObject;
						Vector2 texScale = jiggleBar.renderer.material.mainTextureScale;
						texScale.x*=0.25f;
						jiggleBar.renderer.material.mainTextureScale = texScale;
						
						bars.Add(jiggleBar);
					
						Vector3 finalScale = jiggleBar.transform.localScale;
						finalScale.x = 3.14f;
						finalScale.z = scaleLerp;
						jiggleBar.transform.localScale = finalScale;
					}
					
					
					pos	= token.transform.position;
					pos.y -= 0.25f;
					barExists = false;
					// A row bar is drawn only if no bar already sits at this token's z.
					foreach( GameObject bar in bars )
					{
						if( bar.transform.position.z == pos.z )
						{
							barExists = true;
						}
					}
					
					if( !barExists )
					{
						pos.x = xLoc;
						GameObject jiggleBarVert = Instantiate(m_attackComboBar, pos, Quaternion.identity) as GameObject;
						bars.Add(jiggleBarVert);
						Vector3 finalScale = jiggleBarVert.transform.localScale;
						finalScale.x = width;
						finalScale.z = scaleLerp;
						jiggleBarVert.transform.localScale = finalScale;
					}
				}
			}
		}
		
		// Enemy combos use the dark glow, and a player selection holding any token in the combo is
		// cancelled, its animations stopped and its line cleared.
		if( isEnemyCombo )
		{
			foreach( GameObject bar in bars )
			{
				bar.renderer.material = m_glowLines_Dark;
			}
		
			bool comboTokenSelected = false;
			foreach( Token token in m_gameManager.selectedTokens )
			{
				if( token.partOfCombo )
				{
					comboTokenSelected = true;
					break;
				}
			}
						
			if( comboTokenSelected )
			{
				foreach( Token token in m_gameManager.selectedTokens )
				{
					if( token.gameObject.animation.isPlaying )
						token.gameObject.animation.Stop();
					token.ChangeSelectState(Token.SelectState.Unselected);
				}
				
				m_gameManager.ClearSelection();
				m_gameManager.ClearLine();
			}
		}
	}
	
	public void AnimEventAttackCombo()
	{
	}
	
	/// <summary>
	/// Breadth-first queue of tokens still to expand during a combo walk.
	/// </summary>
	private List<Token> uncheckedTokens = new List<Token>();
	
	/// <summary>
	/// Tokens already expanded; after a player combo this same list is the attacker list.
	/// </summary>
	private List<Token> checkedTokens = new List<Token> ();
	
	/// <summary>
	/// Non-attacking tokens that only raise the modifier; attackersTokens strike,
	/// extraAttackersTokens strike once more on their own row in enemy combos.
	/// </summary>
	private List<Token> modTokens = new List<Token>();
	private List<Token> attackersTokens = new List<Token>();
	private List<Token> extraAttackersTokens = new List<Token>();
	
	/// <summary>
	/// Player tokens caught in an enemy combo; emptied only in AnimEventExecuteEnemyAttack.
	/// </summary>
	private List<Token> playerTokens = new List<Token>();
	
	/// <summary>
	/// Most consecutive tokens NewToken will repeat for the same party member before picking
	/// another.
	/// </summary>
	private int charaSameLimit = 3;
	
	/// <summary>
	/// Combo line objects; UpdateBoard jitters their textures until AnimEventRemoveAttackComboLines
	/// destroys them.
	/// </summary>
	private List<GameObject> bars = new List<GameObject>();
	
	/// <summary>
	/// Merges the player's selected chain into one attack token: the last selected token is retyped
	/// to the actor's attack token and every other one blanks with a level-up effect.
	/// </summary>
	public void CreateAttackToken(Actor thisChar)
	{
		Token token = thisChar.attackToken;
		
		List<Token> selectedTokens = m_gameManager.selectedTokens;
		// Read before the loop, because the loop removes the last entry from the selection list.
		Token attackToken = selectedTokens[selectedTokens.Count-1];
		
		for( int i = 0; i < selectedTokens.Count; i++ )
		{
			Token thisToken = selectedTokens[i];
			
			if( i == selectedTokens.Count-1 )
			{
				thisToken.ReType(token, thisChar);
				// Unlike CreateSuperStriker, the retyped token is taken out of the selection
				// before ClearSelection runs.
				selectedTokens.RemoveAt(selectedTokens.Count-1);
			}
			else
			{
				thisToken.PlayLevelUpFX();
				thisToken.SetBlank();
			}
		}
		
		float force = 175f;
		float timeScale = 1f;
		
		// The collider gets an empty id list, so it is started with a force of 175 but no token
		// ids.
		List<int> deadTokens = new List<int>();
		
		GameObject destroyCollider = Instantiate(m_tokenDestroyCollider, attackToken.transform.position, m_tokenDestroyCollider.transform.rotation) as GameObject;
		TokenDestroyCollider thisDestroyCol = destroyCollider.GetComponent<TokenDestroyCollider>();
		thisDestroyCol.Initiate(deadTokens, false, force, timeScale);
		destroyCollider.animation.Play();
		
		int index = UnityEngine.Random.Range(0, m_audioCombo.Length);
        AudioClip clip = m_audioCombo[index];
        m_audioManager.PlaySFX(clip);
		
		m_gameManager.ClearSelection();
	}
	
	/// <summary>
	/// Same merge as CreateAttackToken, but the last token becomes the super striker and keeps its
	/// place in the selection until ClearSelection.
	/// </summary>
	public void CreateSuperStriker(Character thisChar)
	{
		Token token = m_superStriker.GetComponent("Token") as Token;
		
		List<Token> selectedTokens = m_gameManager.selectedTokens;
		
		for( int i = 0; i < selectedTokens.Count; i++ )
		{
			Token thisToken = selectedTokens[i];
			
			if( i == selectedTokens.Count-1 )
			{
				thisToken.ReType(token, thisChar);
			}
			else
			{
				thisToken.PlayLevelUpFX();
				thisToken.SetBlank();
			}
		}
		
		float force = 600f;
		float timeScale = 1f;
		
		List<int> deadTokens = new List<int>();
		
		// Still valid here because this method does not remove the last selected token.
		GameObject destroyCollider = Instantiate(m_tokenDestroyCollider, selectedTokens[selectedTokens.Count-1].transform.position, m_tokenDestroyCollider.transform.rotation) as GameObject;
		TokenDestroyCollider thisDestroyCol = destroyCollider.GetComponent<TokenDestroyCollider>();
		thisDestroyCol.Initiate(deadTokens, false, force, timeScale);
		destroyCollider.animation.Play();
		
		m_audioManager.PlaySFX(m_superStrikerCreate);
		
		m_gameManager.ClearSelection();
	}
	
	public void SendTokensToPool( List<Token> deadTokens )					//sends previously live tokens to the token pool
	{
		for( int i = 0; i < deadTokens.Count; i++ )			//loop through each token slated to die
		{
			int thisTokenID = deadTokens[i].id;
			
			foreach( Token token in m_puzzleTokenBoard.Tokens )		//search all tokens for the matching token id
			{
				if( thisTokenID == token.id )					//if token ids match...
				{
					Token deadToken = token;
					
					// A dying token that is part of the player's selection is taken out of it and
					// the selection line is redrawn.
					List<Token> selectedTokens = m_gameManager.selectedTokens;
					
					for( int j = 0; j < selectedTokens.Count; j++ )
					{
						Token checkToken = selectedTokens[j];
						
						if( checkToken.id == deadToken.id )
						{
							selectedTokens.RemoveAt(j);
							m_gameManager.ClearLine();
							m_gameManager.DrawLine();
							break;
						}
					}
					
					m_puzzleTokenBoard.RemoveToken(deadToken);
					//remove dead token from puzzle board list

					deadToken.Deactivate();
					// Parked away from the board and deactivated, so GetTokenFromPool can reuse
					// it.
					deadToken.gameObject.transform.position = Vector3.one*20;
					deadToken.gameObject.active = false;

					break;
				}
			
			}

		
		}
	}

	/// <summary>
	/// Without effects, every token returns to the pool at once and the board is emptied; with
	/// effects, all non-blank token ids go to one collider at the board end with zero force. Either
	/// way all move barriers are destroyed.
	/// </summary>
	public void ClearBoard(bool playDestroy)
	{
		if( !playDestroy )
		{
			foreach( Token token in m_puzzleTokenBoard.Tokens )
			{
				token.Deactivate();
			
				token.gameObject.transform.position = Vector3.one*20;
				token.gameObject.active = false;
			}
			
			m_puzzleTokenBoard.Clear();
		}
		else
		{
		
			List<int> deadTokens = new List<int>();
		
			foreach( Token token in m_puzzleTokenBoard.Tokens )
			{
				if( token.type != Token.TokenType.Blank )
				{
					deadTokens.Add(token.id);
				}
			}
		
		float force = 0f;
		float timeScale = 1;
		
		GameObject destroyCollider = Instantiate(m_tokenDestroyCollider, m_boardEnd.transform.position, m_tokenDestroyCollider.transform.rotation) as GameObject;
		TokenDestroyCollider thisDestroyCol = destroyCollider.GetComponent<TokenDestroyCollider>();
		thisDestroyCol.Initiate(deadTokens, true, force, timeScale);
		destroyCollider.animation.Play();
		}
		
		if( m_tokenMoveBarriers.Count > 0 )
		{
			foreach( GameObject tokenMove in m_tokenMoveBarriers )
			{
				Destroy(tokenMove.gameObject);
			}
			
			m_tokenMoveBarriers.Clear();
		}	
	}
	
	/// <summary>
	/// Spawns one token per spawn point into the next column, giving each the spawn index as row, a
	/// sequential id and the current column number.
	/// </summary>
	private void SpawnTokens(float spawnOffset)
	{
		// Resetting the spacer here starts the distance count for the next column.
		m_tokenSpacer.position = m_tokenSpawns[0].position;
		
		List<float> encounterValues = null;
		
		// Encounter values are fetched only outside bonus mode; NewToken does not read them in
		// bonus mode.
		if( m_puzzleState != PuzzleState.BonusMode )
		{
			encounterValues = m_encounterManager.GetEncounterValues();
		}
		
		List<Token> lastTokens = new List<Token>();
		
		for( int i = 0; i < m_tokenSpawns.Length; i++ )
		{
			Vector3 newPos = m_tokenSpawns[i].position;
			
			newPos.x+=spawnOffset;
			
			Token newToken = NewToken(m_tokenSpawns[i].position, m_currentID, i, m_currentColumn, encounterValues);
			
			lastTokens.Add(newToken);
			
			m_puzzleTokenBoard.AddToken(newToken);
			
			m_currentID++;
		}
		
		m_currentColumn++;
	}
	
	public bool doScrollSpacer
	{
		get { return m_doScrollSpacer; }
		set { m_doScrollSpacer = value; }
	}
	
	/// <summary>
	/// Decides what a new cell becomes, takes a token from the pool and initializes it with that
	/// template, position, id, row, column and owner. In normal mode, and in special mode under
	/// MageSpecial01, it rolls against the encounter's frequency values and pattern; in bonus mode
	/// it draws XP tokens.
	/// </summary>
	private Token NewToken(Vector3 position, int id, int row, int col, List<float> encounterValues)
	{
		int pattern = -1;
		Actor myChar = null;
		
		Token newToken = m_blankToken;
		
		if( m_puzzleState == PuzzleState.NormalMode || (m_puzzleState == PuzzleState.SpecialMode && m_currentSpecial.tag == "MageSpecial01") )
		{
			// Encounter values are read by fixed index from 1 to 13, so the list must hold at
			// least 14 entries.
			float enemyFrequency = encounterValues[1];
			float playerFrequency = encounterValues[2];
			float enemyBoundsFrequency = encounterValues[3];
			// The count limits are truncated to whole numbers before comparison.
			float enemyFreqBounds = (int)encounterValues[4];
			float enemySpecialFrequency = encounterValues[5];
			float enemySpecialFreq = (int)encounterValues[6];
			float enemyStaticFrequency = encounterValues[7];
			
			float chargerPlayerFrequency = encounterValues[8];
			float charger2PlayerFrequency = encounterValues[9];
			float chargerGarbageFrequency = encounterValues[10];
			float differentCharFrequency = encounterValues[11];
			
			float enemyBaseAttackRate = encounterValues[12];
			float playerBaseAttackRate = encounterValues[13];
			
			// Patterned encounters supply a pattern value per cell; otherwise pattern stays at -1
			// and the default branch runs.
			if( m_currentEncounter.m_doPattern )
			{
				pattern = m_currentEncounter.GetPatternValue();
			}
			
			if( pattern == 2 )			//ENEMY +2 STATIC
			{
				myChar = m_currentEncounter.aliveEnemyList[0];
				
				// The owner is the first alive enemy and the token is static garbage when the roll
				// is at or below chargerPlayerFrequency.
				float chance = UnityEngine.Random.Range(0f,1f);
				
				if( chance <= chargerPlayerFrequency )
				{
					newToken = m_garbageStaticToken;
				}
				else
				{
					newToken = m_garbageToken;
				}
			}
			//CHARGERMOBS
			else if( pattern == 3 )
			{
				// Pattern 3 sends a random alive enemy's token on an enemy-frequency roll, static
				// when under enemyStaticFrequency; otherwise the cell stays blank.
				float freqChance = UnityEngine.Random.Range(0f, 1f);
				
				if( freqChance <= enemyFrequency )
				{
					bool isStatic = false;
					float staticChance = UnityEngine.Random.Range(0f, 1f);
					
					if( staticChance < enemyStaticFrequency )
					{
						isStatic = true;
					}
					
					List<Enemy> aliveEnemies = m_currentEncounter.aliveEnemyList;
				
					int randomEnemy = UnityEngine.Random.Range(0, aliveEnemies.Count);
				
					Enemy enemy = aliveEnemies[randomEnemy];
				
					//SPAWN ENEMY
				
					myChar = enemy;
				
					if( !isStatic )
					{
						newToken = myChar.attackToken;
					}
					else
					{
						newToken = enemy.staticAttackToken;
					}
					
					// A successful base-attack roll replaces the enemy token with a random living
					// party member's skull base token.
					if( enemyBaseAttackRate > 0 )
					{
						float baseChance = UnityEngine.Random.Range(0f, 1f);
						
						if( baseChance <= enemyBaseAttackRate )
						{
							int randomChar = UnityEngine.Random.Range(0, m_partyManager.livingPartyList.Count);
							
							Character chara = m_partyManager.livingPartyList[randomChar];
						
							myChar = chara;
							
							newToken = chara.m_skullBaseToken;
						}
					}
					
					// Checked after the enemy-base roll, so when both succeed the player skull
					// wins.
					if( playerBaseAttackRate > 0 )
					{
						float baseChance = UnityEngine.Random.Range(0f, 1f);
						
						if( baseChance <= playerBaseAttackRate )
						{
							int randomChar = UnityEngine.Random.Range(0, m_partyManager.livingPartyList.Count);
							
							Character chara = m_partyManager.livingPartyList[randomChar];
						
							myChar = chara;
							
							newToken = chara.m_playerSkull;
						}
					}
				}
			}
			//CHARGERPLAYERS
			else if( pattern == 4 )
			{
				//WHICH PLAYER, PHYSICAL OR STATIC
				bool isStatic = false;
				// Pattern 4 always sends a party member's base token, static when under
				// charger2PlayerFrequency.
				float staticChance = UnityEngine.Random.Range(0f, 1f);
					
				if( staticChance < charger2PlayerFrequency )
				{
					isStatic = true;
				}
				
				float chance = UnityEngine.Random.Range(0f, 1f);
				
				//ARE WE REPEATING ANOTHER CHAR
				if( chance <= playerFrequency && currentCharaSame < charaSameLimit )
				{
					// Repeats the last party member while the roll allows and fewer than
					// charaSameLimit repeats have happened.
					currentCharaSame++;
					
					myChar = m_partyManager.partyList[lastPlayerToken];
					
					if( !isStatic )
					{
						newToken = (myChar as Character).baseToken;
					}
					else
					{
						newToken = (myChar as Character).staticBaseToken;
					}
				}
				else
				{
					currentCharaSame = 0;
					
					// Picks any other party member: with 4 members the range is 0 to 2, and
					// indices at or above the last one shift up, so with last = 1 a roll of 0, 1
					// or 2 gives 0, 2 or 3.
					int randomChar = UnityEngine.Random.Range(0,m_partyManager.partyList.Length-1);
					
					if( randomChar >= lastPlayerToken )
					{
						randomChar++;
					}
					
					lastPlayerToken = randomChar;
					
					myChar = m_partyManager.partyList[randomChar];
					
					if( !isStatic )
					{
						newToken = (myChar as Character).baseToken;
					}
					else
					{
						newToken = (myChar as Character).staticBaseToken;
					}
				}
				
				// On a differentCharFrequency roll the chosen member's base token becomes their
				// attack token.
				float specialChance = UnityEngine.Random.Range(0f, 1f);
				
				if( specialChance <= differentCharFrequency )
				{
					newToken = myChar.attackToken;
				}
			}
			//ALWAYS CHARGERPLAYERS
			else if( pattern == 5 )
			{
			}
			else
			{
				// Default branch for unpatterned encounters and patterns other than 2 to 5;
				// pattern 5 matches the empty branch above, leaving the blank template.
				float freqChance = UnityEngine.Random.Range(0f, 1f);
				
				// An enemy goes out on the enemy-frequency roll when unpatterned or under pattern
				// 99, and always under pattern 1.
				if( (freqChance <= enemyFrequency && !m_currentEncounter.m_doPattern) || pattern == 1 || (freqChance <= enemyFrequency && pattern == 99) )				//just send an enemy
				{
					float chance = UnityEngine.Random.Range(0f,1f);
					// Chooses enemy over player either by roll or because enemyFreqBounds player
					// tokens have come since the last enemy.
					if( chance <= enemyBoundsFrequency || currentEnemyFreqBounds >= enemyFreqBounds )		//send the next enemy or a random enemy
					{
						float specialRandomChance = UnityEngine.Random.Range(0f,1f);
						
						// A special enemy token is chosen by roll or once enemySpecialFreq regular
						// enemy tokens have gone out.
						if( specialRandomChance <= enemySpecialFrequency || currentEnemySpecialFreq >= enemySpecialFreq )
						{
							List<Enemy> aliveEnemies = m_currentEncounter.aliveEnemyList;
						
							int randomEnemy = UnityEngine.Random.Range(0, aliveEnemies.Count);
						
							Enemy enemy = aliveEnemies[randomEnemy];
						
							// An enemy with no special tokens sends its normal attack token
							// instead.
							if( enemy.specialTokenCount > 0 )
							{
								Token[] tokenList = enemy.specialTokenList;
								
								int randomToken = UnityEngine.Random.Range(0, enemy.specialTokenCount);		//decide which special token to send
								
								myChar = enemy;
								
								newToken = tokenList[randomToken];
							}
							else
							{
								myChar = enemy;
								
								newToken = myChar.attackToken;
							}
							
							// Both counters restart after a special pick.
							currentEnemyFreqBounds = 0;
							currentEnemySpecialFreq = 0;
						}
						else
						{
							bool isStatic = false;
							float specialIsStaticChance = UnityEngine.Random.Range(0f,1f);
							
							if( specialIsStaticChance < enemyStaticFrequency )
							{
								isStatic = true;
							}
							
							// Picks from all enemies, dead or alive; a dead pick leaves the blank
							// template and no owner, though the counters still advance.
							List<Enemy> enemyList = m_currentEncounter.enemyList;
							
							int randomEnemy = UnityEngine.Random.Range(0, enemyList.Count);
							
							Enemy enemy = enemyList[randomEnemy];
							
							Enemy.State enemyState = enemy.myState;
							
							if( enemyState != Enemy.State.Dead )
							{
							myChar = enemy;
							
							if( !isStatic )
							{
								newToken = myChar.attackToken;
							}
							else
							{
								newToken = enemy.staticAttackToken;
							}
							
							if( enemyBaseAttackRate > 0 )
							{
								float baseChance = UnityEngine.Random.Range(0f, 1f);
								
								if( baseChance <= enemyBaseAttackRate )
								{
									int randomChar = UnityEngine.Random.Range(0, m_partyManager.livingPartyList.Count);
								
									Character chara = m_partyManager.livingPartyList[randomChar];
								
									myChar = chara;
									
									newToken = chara.m_skullBaseToken;
								}
							}
							
							if( playerBaseAttackRate > 0 )
							{
								float baseChance = UnityEngine.Random.Range(0f, 1f);
								
								if( baseChance <= playerBaseAttackRate )
								{
									int randomChar = UnityEngine.Random.Range(0, m_partyManager.livingPartyList.Count);
								
									Character chara = m_partyManager.livingPartyList[randomChar];
								
									myChar = chara;
									
									newToken = chara.m_playerSkull;
								}
							}
							}
							
							currentEnemyFreqBounds = 0;
							currentEnemySpecialFreq++;
						}
					}
					else
					{
						// A player token goes out, bringing a forced enemy one step closer.
						currentEnemyFreqBounds++;
						
						//WHICH PLAYER, PHYSICAL OR STATIC
						bool isStatic = false;
						float staticChance = UnityEngine.Random.Range(0f, 1f);
						
						if( staticChance < charger2PlayerFrequency )
						{
							isStatic = true;
						}
					
						chance = UnityEngine.Random.Range(0f,1f);
						
						//ARE WE REPEATING ANOTHER CHAR
						if( chance <= playerFrequency && currentCharaSame < charaSameLimit)
						{
							currentCharaSame++;
							
							myChar = m_partyManager.partyList[lastPlayerToken];
							
							if( !isStatic )
							{
								newToken = (myChar as Character).baseToken;
							}
							else
							{
								newToken = (myChar as Character).staticBaseToken;
							}
						}
						else
						{
							currentCharaSame = 0;
						
							int randomChar = UnityEngine.Random.Range(0,m_partyManager.partyList.Length-1);
						
							if( randomChar >= lastPlayerToken )
							{
								randomChar++;
							}
							
							lastPlayerToken = randomChar;
							
							myChar = m_partyManager.partyList[randomChar];
						
							if( !isStatic )
							{
								newToken = (myChar as Character).baseToken;
							}
							else
							{
								newToken = (myChar as Character).staticBaseToken;
							}
						}
						
						float specialChance = UnityEngine.Random.Range(0f, 1f);
						
						if( specialChance <= differentCharFrequency )
						{
							newToken = myChar.attackToken;
						}
					}
				}
				else				//charger garbage patterns
				{
					//ENEMY GARBAGE
					
					float chance = UnityEngine.Random.Range(0f,1f);
					
					// Without an enemy pick, a garbage-frequency roll sends garbage owned by the
					// first alive enemy; otherwise the cell stays blank.
					if( chance <= chargerGarbageFrequency )
					{
						myChar = m_currentEncounter.aliveEnemyList[0];
						
						chance = UnityEngine.Random.Range(0f,1f);
					
						if( chance <= chargerPlayerFrequency )
						{
							newToken = m_garbageStaticToken;
						}
						else
						{
							newToken = m_garbageToken;
						}
					}
				}
			}
		}
		else if( m_puzzleState == PuzzleState.BonusMode )
		{
			// Every fifth bonus cell, counting from the first, stays blank; the rest draw from the
			// remaining XP tokens until they run out.
			if( m_xpTokens.Count > 0 && tokensSpawned % 5 != 0 )
			{
				int random = UnityEngine.Random.Range(0, m_xpTokens.Count);
				
				newToken = m_xpTokens[random];
				
				int itr = 0;
				// Redraws up to 10 times to avoid the same template as the previous XP token.
				while( newToken == lastXPToken && itr < 10 )
				{
					itr++;
					random = UnityEngine.Random.Range(0, m_xpTokens.Count);
					
					newToken = m_xpTokens[random];
				}

				lastXPToken = newToken;
				
				myChar = newToken.myChar;
				
				// Each drawn XP template is used once, so the bonus supply is finite.
				m_xpTokens.RemoveAt(random);
			}

			tokensSpawned++;
		}
		
		// The chosen template only configures a pooled token; the template itself never goes on
		// the board.
		Token thisToken = GetTokenFromPool();
		thisToken.Initialize(newToken, position, id, row, col, myChar);
		
		m_puzzleTokenBoard.AddToken(thisToken);
		
		return thisToken;
	}

	/// <summary>
	/// Bonus-mode XP templates, refilled by ManageXPTokens(true) and emptied by
	/// ManageXPTokens(false).
	/// </summary>
	private List<Token> m_xpTokens = new List<Token>();
	
	/// <summary>
	/// Fills the bonus list with 12 rounds of the four party members' XP tokens, 48 entries in all,
	/// tagging each with its owner; needs at least four party members. Passing false empties the
	/// list.
	/// </summary>
	private void ManageXPTokens( bool start )
	{
		if( start )
		{
			for( int j = 0, i = 4; j < i*3; j++ )
			{
				Token xpToken = m_partyManager.partyList[0].XPToken;
				xpToken.myChar = m_partyManager.partyList[0];
				m_xpTokens.Add( xpToken );
				
				xpToken = m_partyManager.partyList[1].XPToken;
				xpToken.myChar = m_partyManager.partyList[1];
				m_xpTokens.Add(xpToken);
				
				xpToken = m_partyManager.partyList[2].XPToken;
				xpToken.myChar = m_partyManager.partyList[2];
				m_xpTokens.Add(xpToken);
				
				xpToken = m_partyManager.partyList[3].XPToken;
				xpToken.myChar = m_partyManager.partyList[3];
				m_xpTokens.Add(xpToken);
			}
		}
		else
		{
			m_xpTokens.Clear();
		}
	}
	
	/// <summary>
	/// Delegates the path check between two tokens to the board.
	/// </summary>
	public bool PathCheck(Token startToken, Token endToken)
	{
		return m_puzzleTokenBoard.PathExists(startToken, endToken, 4);
	}
	
	/// <summary>
	/// Scroll multiplier set in Initialize from a progress percentage; 1 means no slowdown.
	/// </summary>
	private float m_mageConcentration = 1f;
	
	/// <summary>
	/// Enters special mode with a fresh instance of the given special prefab, ends any haste, turns
	/// on the matching overlay and character ability by class and tag, then optionally clears the
	/// board and switches music.
	/// </summary>
	public void InitializeSpecial(GameObject special)
	{
		// The state changes first, so later code and UpdateBoard see special mode while the
		// ability is set up.
		m_puzzleManager.ChangePuzzleState(PuzzleManager.PuzzleState.SpecialMode);
		
		GameObject specialObj = Instantiate(special, Vector3.zero, Quaternion.identity) as GameObject;
		m_currentSpecial = specialObj.GetComponent<SpecialAbility>();
		m_currentSpecial.Initialize();
		
		if( m_doHaste )
		{
			DoHaste(false);
		}
		
		if( special.tag != "NetherBreath" )
		{
			m_specialsUI[12].SetActiveRecursively(true);
		}
		
		Character.Class thisClass = m_currentSpecial.m_class;
		List<Character> aliveChars = m_partyManager.livingPartyList;
		
		foreach( Character thisChar in aliveChars )
		{
			if( thisChar.myClass == thisClass )
			{
				if( thisClass == Character.Class.Fighter )
				{
					Fighter fight = thisChar as Fighter;
					
					if( m_currentSpecial.tag == "FighterSpecial01" )
					{
						fight.Special01(true);
						fight.PlaySkillAudio(1);
						
						m_specialsUI[2].SetActiveRecursively(true);
					}
					else if( m_currentSpecial.tag == "FighterSpecial02" )
					{
						fight.Special02(true);
						fight.PlaySkillAudio(2);
						
						m_specialsUI[0].SetActiveRecursively(true);
					}
					else if( m_currentSpecial.tag == "FighterSpecial03" )
					{
						fight.Special02(true);
						fight.PlaySkillAudio(3);
						
						m_specialsUI[1].SetActiveRecursively(true);
					}
					
					// Only the fighter branch stops the loop, so for other classes every living
					// member of that class is switched on.
					break;
				}
				else if( thisClass == Character.Class.Archer )
				{
					Archer arch = thisChar as Archer;
					
					arch.Special(true);
					
					if( m_currentSpecial.tag == "ArcherSpecial01" )
					{
						arch.PlaySkillAudio(1);
						
						m_specialsUI[9].SetActiveRecursively(true);
					}
					else if( m_currentSpecial.tag == "ArcherSpecial02" )
					{
						arch.PlaySkillAudio(2);
					
						m_specialsUI[10].SetActiveRecursively(true);
					}
					else if( m_currentSpecial.tag == "ArcherSpecial03" )
					{
						arch.PlaySkillAudio(3);
						
						m_specialsUI[11].SetActiveRecursively(true);
					}
				}
				else if( thisClass == Character.Class.Mage )
				{
					Mage mage = thisChar as Mage;
					
					if( m_currentSpecial.tag == "MageSpecial01" )
					{
						mage.Special01(true);
						
						m_specialsUI[3].SetActiveRecursively(true);
					}
					else if( m_currentSpecial.tag == "MageSpecial02" )
					{
						mage.Special02(true);
						
						m_specialsUI[4].SetActiveRecursively(true);
					}
					else if( m_currentSpecial.tag == "MageSpecial03" )
					{
						mage.Special03(true);
						
						m_specialsUI[5].SetActiveRecursively(true);
					}
				}
				else if( thisClass == Character.Class.Healer )
				{
					Healer heal = thisChar as Healer;
				
					if( m_currentSpecial.tag == "HealerSpecial01" )
					{
						heal.Special01(true);
						
						m_specialsUI[6].SetActiveRecursively(true);
					}
					else if( m_currentSpecial.tag == "HealerSpecial02" )
					{
						heal.Special02(true);
						
						m_specialsUI[7].SetActiveRecursively(true);
					}
					else if( m_currentSpecial.tag == "HealerSpecial03" )
					{
						heal.Special03(true);
						
						m_specialsUI[8].SetActiveRecursively(true);
					}
				}
			}
		}
		
		// Specials flagged to clear the board remove every token with destroy effects.
		if( m_currentSpecial.m_clearBoard )
			m_puzzleManager.ClearBoard(true);
		
		// Music is left alone on encounters 7, 15 and 23 and in endless difficulty.
		if( m_currentEncounterNum != 23 && m_currentEncounterNum != 7 && m_currentEncounterNum != 15 && SettingsLoader.m_settingsLoader.m_difficulty != SettingsLoader.Difficulty.Endless)
			m_audioManager.StartBonusMode(m_currentEncounterNum);
	}
	
	/// <summary>
	/// Undoes InitializeSpecial: hides the overlays, switches the class ability off, destroys the
	/// special object and, unless the enemy died, returns to normal mode with battle music.
	/// </summary>
	public void EndSpecial(bool enemyDead)
	{
		m_specialsUI[12].SetActiveRecursively(false);
		
		Character.Class thisClass = m_currentSpecial.m_class;
		List<Character> aliveChars = m_partyManager.livingPartyList;
		
		foreach( Character thisChar in aliveChars )
		{
			if( thisChar.myClass == thisClass )
			{
				if( thisClass == Character.Class.Fighter )
				{
					Fighter fight = thisChar as Fighter;
					
					if( m_currentSpecial.tag == "FighterSpecial01" )
					{
						m_specialsUI[2].SetActiveRecursively(false);
						fight.Special01(false);
					}
					else if( m_currentSpecial.tag == "FighterSpecial02" )
					{
						m_specialsUI[0].SetActiveRecursively(false);
						fight.Special02(false);
					}
					else if( m_currentSpecial.tag == "FighterSpecial03" )
					{
						m_specialsUI[1].SetActiveRecursively(false);
						fight.Special02(false);
					}
					
					break;
				}
				else if( thisClass == Character.Class.Archer )
				{
					if( m_currentSpecial.tag == "ArcherSpecial01" )
					{
						m_specialsUI[9].SetActiveRecursively(false);
					}
					else if( m_currentSpecial.tag == "ArcherSpecial02" )
					{
						m_specialsUI[10].SetActiveRecursively(false);
					}
					else if( m_currentSpecial.tag == "ArcherSpecial03" )
					{
						m_specialsUI[11].SetActiveRecursively(false);
					}
				
					Archer arch = thisChar as Archer;
					arch.Special(false);
				}
				else if( thisClass == Character.Class.Mage )
				{
					Mage mage = thisChar as Mage;
					
					if( m_currentSpecial.tag == "MageSpecial01" )
					{
						m_specialsUI[3].SetActiveRecursively(false);
						mage.Special01(false);
					}
					else if( m_currentSpecial.tag == "MageSpecial02" )
					{
						m_specialsUI[4].SetActiveRecursively(false);
						mage.Special02(false);
					}
					else if( m_currentSpecial.tag == "MageSpecial03" )
					{
						m_specialsUI[5].SetActiveRecursively(false);
						mage.Special03(false);
					}
				}
				else if( thisClass == Character.Class.Healer )
				{
					Healer heal = thisChar as Healer;
				
					if( m_currentSpecial.tag == "HealerSpecial01" )
					{
						m_specialsUI[6].SetActiveRecursively(false);
						heal.Special01(false);
					}
					else if( m_currentSpecial.tag == "HealerSpecial02" )
					{
						m_specialsUI[7].SetActiveRecursively(false);
						heal.Special02(false);
					}
					else if( m_currentSpecial.tag == "HealerSpecial03" )
					{
						m_specialsUI[8].SetActiveRecursively(false);
						heal.Special03(false);
					}
				}
			}
		}
		
		// A move barrier follows any special except a mage one, unless the enemy died.
		if( thisClass != Character.Class.Mage && !enemyDead )
		{
			SpawnTokenMoveBarrier();
		}
		
		m_currentSpecial.EndSpecial();
		Destroy(m_currentSpecial.gameObject);
		m_currentSpecial = null;
		
		// With enemyDead true the state is left to the caller; ChangePuzzleState relies on this
		// when bonus mode interrupts a special.
		if( !enemyDead )
		{
			ChangePuzzleState(PuzzleState.NormalMode);
			
			if( m_currentEncounterNum != 23 && m_currentEncounterNum != 7 && m_currentEncounterNum != 15 && SettingsLoader.m_settingsLoader.m_difficulty != SettingsLoader.Difficulty.Endless)
				m_audioManager.StartBattleMode(m_currentEncounterNum);
		}
	}
	
	public Encounter currentEncounter
	{
		get { return m_currentEncounter; }
	}
	
	public int encounterNum
	{
		get { return m_currentEncounterNum; }
		set { m_currentEncounterNum = value; }
	}
	
	/// <summary>
	/// Instantiates the encounter prefab at the current index and hands it to the game manager;
	/// does nothing once the index passes the end of the run.
	/// </summary>
	public void SpawnEnemies()
	{
		if(m_dungeonRun.Count > 0 && m_currentEncounterNum < m_dungeonRun.Count)
		{
			Encounter enc = (Instantiate(m_dungeonRun[m_currentEncounterNum], this.transform.position, Quaternion.identity) as GameObject).GetComponent("Encounter") as Encounter;
			enc.Initialize(m_enemySpawns, UIManager.m_UIManager.m_enemyDamageRoll, m_gameManager);
		
			m_currentEncounter = enc;
			
			m_gameManager.SetEncounter(m_currentEncounter);
		}
	}
	
	/// <summary>
	/// Reads a level asset: four tag bytes, a four-byte version, then one byte per token type.
	/// Returns null when the asset is missing, the tag differs or the version differs.
	/// </summary>
	public Queue<EditorTokenType> LoadLevel( string filename )
	{
		TextAsset asset = Resources.Load(filename) as TextAsset;
		
		if (asset == null)
		{
			return null;
		}
		
		Queue<EditorTokenType> queue = null;
		using (MemoryStream stream = new MemoryStream(asset.bytes))
		using (BinaryReader reader = new BinaryReader(stream))
		{
			byte[] magicString = reader.ReadBytes(4);
			if (magicString[0] != 'D' || magicString[1] != 'H' || magicString[2] != 'C'
				|| magicString[3] != 'R')
			{
				return null;
			}
			
			uint fileVersion = reader.ReadUInt32();
			if (fileVersion != VERSION_NUMBER)
			{
				return null;
			}
			
			queue = new Queue<EditorTokenType>();
			// Starts at 8 because the header took 8 bytes; each remaining byte becomes one queued
			// token type.
			for (int i = 8; i < stream.Length;++i)
			{
				EditorTokenType token = (EditorTokenType)reader.ReadByte();
				
				queue.Enqueue(token);
			}
			
			reader.Close();
		}
		
		// Unloads assets once the bytes have been copied into the queue.
		Resources.UnloadUnusedAssets();
		return queue;
	}
	
	/// <summary>
	/// Starts the encounter, places a move barrier and turns on column spawning while the index is
	/// within the run; the achievements at encounters 8 and 16 are reported either way.
	/// </summary>
	public void StartEncounter()
	{
		if(m_dungeonRun.Count > 0 && m_currentEncounterNum < m_dungeonRun.Count)
		{
			m_encounterManager.StartEncounter();

			SpawnTokenMoveBarrier();
			
			m_doScrollSpacer = true;
		}
		
		if( m_currentEncounterNum == 8 )
		{
			m_gameManager.ReportAchievement(DHAchievements.MINIBOSS);
		}
		else if( m_currentEncounterNum == 16 )
		{
			m_gameManager.ReportAchievement(DHAchievements.MIDBOSS);
		}
	}
	
	//Check for new token auto unlock when you see it
	public void AnimEvent_CheckForNewTokens()
	{
		// Unlocks any special tokens of the encounter's first enemy and the charger and striker
		// types the encounter uses that were still locked; if any were new, shows them and
		// switches the game to the NewToken state.
		List<GameStats.TokenStats> tokenStats = new List<GameStats.TokenStats>();
		
		Enemy thisEnemy = m_currentEncounter.m_enemyList[0].GetComponent<Enemy>();
		Token[] specialTokenList = thisEnemy.m_specialTokenList;
		
		foreach( Token token in specialTokenList )
		{
			if( !GameStats.IsTokenUnlocked(token.m_tokenStatType) )
			{
				GameStats.UnlockToken(token.m_tokenStatType);
				
				tokenStats.Add(token.m_tokenStatType);
			}
		}
		
		if( !GameStats.IsTokenUnlocked(GameStats.TokenStats.StaticCharger) )
		{
			if( m_currentEncounter.m_doStaticPlayerBase || m_currentEncounter.m_doStaticSkull || m_currentEncounter.m_doStaticSkullBase )
			{
				GameStats.UnlockToken(GameStats.TokenStats.StaticCharger);
				
				tokenStats.Add(GameStats.TokenStats.StaticCharger);
			}
		}
		
		if( !GameStats.IsTokenUnlocked(GameStats.TokenStats.CursedCharger) )
		{
			if( m_currentEncounter.m_doPlayerSkullBase )
			{
				GameStats.UnlockToken(GameStats.TokenStats.CursedCharger);
				
				tokenStats.Add(GameStats.TokenStats.CursedCharger);
			}
		}
		
		if( !GameStats.IsTokenUnlocked(GameStats.TokenStats.CursedStriker) )
		{
			if( m_currentEncounter.m_doPlayerSkull )
			{
				GameStats.UnlockToken(GameStats.TokenStats.CursedStriker);
				
				tokenStats.Add(GameStats.TokenStats.CursedStriker);
			}
		}
		
		if( !GameStats.IsTokenUnlocked(GameStats.TokenStats.EnemyCharger) )
		{
			if( m_currentEncounter.m_doSkullBase )
			{
				GameStats.UnlockToken(GameStats.TokenStats.EnemyCharger);
				
				tokenStats.Add(GameStats.TokenStats.EnemyCharger);
			}
		}
		
		if( !GameStats.IsTokenUnlocked(GameStats.TokenStats.ArmoredStriker) )
		{
			if( m_currentEncounter.UsesArmoredStrikers )
			{
				GameStats.UnlockToken(GameStats.TokenStats.ArmoredStriker);
				
				tokenStats.Add(GameStats.TokenStats.ArmoredStriker);
			}
		}
		
		if( tokenStats.Count > 0 )
		{
			m_gameManager.m_menuManager.UpdateNewTokenPanel(tokenStats);
			
			m_gameManager.ChangeGameState(GameManager.GameState.NewToken);
		}
	}
	
	/// <summary>
	/// Finishes the current encounter: releases a hold, advances the index, unlocks the first
	/// enemy's type, clears character statuses and walls, then enters bonus mode if encounters
	/// remain or ends the game as won.
	/// </summary>
	public void EndEncounter()
	{
		if( m_gameManager.gameState == GameManager.GameState.Hold )
		{
			m_gameManager.gameState = GameManager.GameState.Active;
		}
		
		m_currentEncounterNum++;

		bool unlockedEnemy = false;
		// Only the first enemy of the encounter counts toward unlocks, and stats are saved only
		// when it was new.
		Enemy thisEnemy = m_currentEncounter.enemyList[0].GetComponent<Enemy>();
			if( !GameStats.IsEnemyUnlocked(thisEnemy.m_enemyType) )
			{
				GameStats.UnlockEnemy(thisEnemy.m_enemyType);
				unlockedEnemy = true;
				GameStats.SaveStats();
			}

		m_currentEncounter.EndEncounter();
		m_currentEncounter = null;
		
		foreach( Character thisChar in m_partyManager.partyList )
		{
            thisChar.InflictStatus(Actor.StatusEffect.None);//Just in case there's any lingering status effects.
            thisChar.DoWall(false);
            if (m_currentEncounterNum < m_dungeonRun.Count)
            {
                thisChar.StartBonusMode();
            }
		}
		
		// Compared after the increment, so finishing the last encounter in the run leads to
		// GameOver(true).
		if( m_currentEncounterNum < m_dungeonRun.Count )
		{
			m_gameManager.ResetFinalSkillUse();
		
			ChangePuzzleState(PuzzleState.BonusMode);
			// Unused assets are unloaded after the 5th, 10th and 15th encounters.
			if (m_currentEncounterNum == 5 || m_currentEncounterNum == 10 || m_currentEncounterNum == 15)
			{
				Resources.UnloadUnusedAssets();
				Debug.Log("Unloading Unused Assets");
			}
		}
		else
		{
			m_gameManager.GameOver(true);
		}
		// Achievement thresholds are cumulative: 40 unlocked enemies reports all three.
		if(unlockedEnemy)
		{
			int totalEnemies = GameStats.GetUnlockedEnemyCount();
			if( totalEnemies >= 40 ) { m_gameManager.ReportAchievement( DHAchievements.DEMONSLAYER ); }
			if( totalEnemies >= 20 ) { m_gameManager.ReportAchievement( DHAchievements.BEASTBRUISER ); }
			if( totalEnemies >= 10 ) { m_gameManager.ReportAchievement( DHAchievements.VARMINTHUNTER ); }
		}
	}
    /// <summary>
    /// The encounter prefabs in order; chosen in Initialize and indexed by m_currentEncounterNum.
    /// </summary>
    [SerializeThis]
    private List<GameObject> m_dungeonRun = new List<GameObject>();

	/// <summary>
	/// The setter skips the side effects of ChangePuzzleState.
	/// </summary>
	public PuzzleState puzzleState
	{
		get {return m_puzzleState;}
		set {m_puzzleState = value;}
	}
	
	public PuzzleBoard puzzleBoard
	{
		get {return m_puzzleTokenBoard;}
	}
	
	public SpecialAbility currentSpecial
	{
		get { return m_currentSpecial; }
	}

	/// <summary>
	/// Switches the puzzle state and runs the transition work: entering bonus mode ends any
	/// special, fills XP tokens and starts the bonus timer; returning from bonus to normal resets
	/// spawning, clears the board without effects and starts the next encounter.
	/// </summary>
	public void ChangePuzzleState(PuzzleState newState)
	{
		PuzzleState oldState = m_puzzleState;
		
		m_puzzleState = newState;
		
		if( m_puzzleState == PuzzleState.BonusMode )
		{
			// enemyDead true stops EndSpecial from calling back into this method to return to
			// normal mode.
			if( oldState == PuzzleState.SpecialMode )
				EndSpecial(true);
		
			m_gameManager.EncounterTransition(true);
			m_currentScrollSpeed = 1.3f;
			
			ManageXPTokens(true);
			
			SpawnTokenMoveBarrier();
			
			m_bonusModeTimer = m_bonusModeLength;
			
			// Bonus music restarts unless already playing, and is forced on encounters 8 and 9.
			if( m_audioManager.m_currentMode != AudioManager.MusicMode.BonusMode || m_currentEncounterNum == 8 || m_currentEncounterNum == 9 )
				m_audioManager.StartBonusMode(m_currentEncounterNum);
		}
		else if( m_puzzleState == PuzzleState.NormalMode && oldState == PuzzleState.BonusMode )
		{
			// Resetting the count makes the first bonus cell of the next bonus round blank again.
			tokensSpawned = 0;
			
			m_audioManager.StartBattleMode(m_currentEncounterNum);
			
			m_gameManager.ClearSelection();
			
			ManageXPTokens(false);
			
			ClearBoard(false);
			
			StartEncounter();
		}
	}
	
	/// <summary>
	/// Asks every token owned by the given actor, matched by entityNum, to refresh for its current
	/// state; tokens with no owner are skipped.
	/// </summary>
	public void ChangeTokenState(Actor thisChar)
	{
		foreach( Token token in m_puzzleTokenBoard.Tokens )
		{
			if( token.myChar != null && token.myChar.entityNum == thisChar.entityNum )
			{
				token.CheckCharState();
			}
		}
	}

	/// <summary>
	/// Party index of the member whose token was sent last, for repeats and for picking another
	/// member.
	/// </summary>
	private int lastPlayerToken;
	
	/// <summary>
	/// Bonus cells spawned this round; every fifth one, starting with the first, stays blank.
	/// </summary>
	private int tokensSpawned;
	
	private Token lastXPToken;
	
	/// <summary>
	/// Per-frame board update: jitters combo lines, releases queued attacks, scrolls tokens and
	/// barriers, resolves tokens reaching the board end, spawns columns and counts down bonus mode.
	/// Returns early when an enemy combo starts, skipping the rest of that frame.
	/// </summary>
	public void UpdateBoard()
	{
		// Random texture offsets make the combo lines flicker.
		if( bars.Count > 0 )
		{
			foreach( GameObject bar in bars )
			{
				float offsetX = Time.deltaTime*UnityEngine.Random.Range(-20,20);	
				bar.renderer.material.SetTextureOffset("_MainTex", new Vector2(offsetX ,0));
			}
		}
		
		// A queued attack is processed only while the timer is at its resting value. Each one
		// pushes the timer up by that value, and it counts back down and snaps to the resting
		// value, so queued attacks come m_attackQTime apart.
		if( m_attackQ.Count > 0 && m_attackQTimer == m_attackQTime )
		{
			PuzzleManager.Attack thisAttack = m_attackQ[0];
			m_attackQ.RemoveAt(0);
			m_attackQTimer += m_attackQTime;
			
			// Only enemy attacks that are not special are carried out from the queue.
			if( thisAttack.enemyAttack && !thisAttack.specialAttack )
			{
				m_gameManager.EnemyAttack(thisAttack.m_attacker, thisAttack.m_target, modifier);
			}
		}
		else if( m_attackQTimer != m_attackQTime )
		{
			m_attackQTimer -= Time.deltaTime;
			
			if( m_attackQTimer < m_attackQTime )
				m_attackQTimer = m_attackQTime;
		}
		
		
		//foreach token
		//find out if it is off the screen
		//if so put in list to clean up
		
		List<Token> cleanUpTokens = new List<Token>();
		
		ReadOnlyCollection<Token> allTokens = m_puzzleTokenBoard.Tokens;

		if( m_puzzleState != PuzzleState.BonusMode && m_currentEncounter != null )
		{
			// Outside bonus mode the speed follows the encounter each frame, slowed by mage
			// concentration.
			m_currentScrollSpeed = m_encounterManager.GetSpeed();
			
			m_currentScrollSpeed*=m_mageConcentration;
		}
		
		float scrollModifier = m_currentScrollSpeed*Time.deltaTime;
		
		// A hold freezes scrolling but still lets the rest of the update run.
		if( m_gameManager.gameState == GameManager.GameState.Hold )
		{
			scrollModifier = 0;
		}
		
		if( m_doHaste )
		{
			scrollModifier*=2;
			
			m_hasteTimer+=Time.deltaTime;
			
			if( m_hasteTimer >= m_hasteTime )
			{
				DoHaste(false);
			}
		}
		
		// MageSpecial01 slows the scroll to 40 percent.
		if( m_puzzleState == PuzzleState.SpecialMode && m_currentSpecial.tag == "MageSpecial01" )
		{
			scrollModifier*= 0.4f;
		}
		
		// Tokens neither move nor resolve during a hold or pause.
		if( allTokens.Count > 0 && m_gameManager.gameState != GameManager.GameState.Hold && m_gameManager.gameState != GameManager.GameState.Paused )
		{
			foreach( Token thisToken in allTokens )
			{
				float currentX = thisToken.Scroll(scrollModifier);
			
				// A token at or past the board end is resolved and collected for the pool.
				if( currentX <= m_boardEnd.position.x )
				{
					bool skipTokenEnd = false;
					
					if( thisToken.type == Token.TokenType.Enemy 
					   || thisToken.type == Token.TokenType.EnemySpecial 
					   || thisToken.type == Token.TokenType.ArcherBase && thisToken.isPlayerBaseSkull
					   || thisToken.type == Token.TokenType.FighterBase && thisToken.isPlayerBaseSkull
					   || thisToken.type == Token.TokenType.HealerBase && thisToken.isPlayerBaseSkull
					   || thisToken.type == Token.TokenType.MageBase && thisToken.isPlayerBaseSkull
					   || thisToken.type == Token.TokenType.ArcherSkull
					   || thisToken.type == Token.TokenType.FighterSkull
					   || thisToken.type == Token.TokenType.HealerSkull
					   || thisToken.type == Token.TokenType.MageSkull
					   )
					   {
							// Shattered or frozen attackers reaching the end do nothing beyond the
							// normal token end.
							if( thisToken.myState != Token.TokenState.Shattered && !thisToken.isFrozen )
							{
								int index = UnityEngine.Random.Range(0, m_audioEnemyStrike.Length);
                                AudioClip clip = m_audioEnemyStrike[index];
                                m_audioManager.PlaySFX(clip);
								
								// Any non-special attacker starts an enemy combo and the frame
								// ends here; tokens later in the list are handled on later frames.
								if( thisToken.type != Token.TokenType.EnemySpecial )
								{
									animation.Stop();
									StartEnemyAttackCombo(thisToken);
									return;
								}
								
								if( thisToken.type == Token.TokenType.EnemySpecial )
								{
									// Special tokens play their own end animation, so the plain
									// one is skipped.
									skipTokenEnd = true;

									int row = thisToken.row;
									Transform tokenEndAnim = m_tokenEndAnims[row];
							
									MeshFilter tokenEndMesh = tokenEndAnim.GetComponent<MeshFilter>();
									
									tokenEndMesh.mesh = thisToken.m_renderer.mesh;
									tokenEndMesh.renderer.material = thisToken.m_renderer.renderer.material;
									
									tokenEndAnim.animation.Stop();
									tokenEndAnim.animation.Play("TokenEnd_Enemy");
									
									m_audioManager.PlaySFX(m_audioStatusEffect);

									// The owning enemy uses its hex only while alive.
									Enemy enemyChar = thisToken.myChar as Enemy;
									if( enemyChar.IsAlive() )
									{
										enemyChar.UseHex();
									}

									if( thisToken.m_specialType == Token.SpecialType.Haste )
									{
										DoHaste(true);
									}
									else if( thisToken.m_specialType == Token.SpecialType.NetherBreath )
									{
										// A running special ends first so the breath special can
										// replace it.
										if( m_puzzleState == PuzzleState.SpecialMode )
                                            EndSpecial(false);

                                        GameObject beamObj = m_currentEncounter.aliveEnemyList[0].m_special;

                                        InitializeSpecial(beamObj);
                                        
										m_currentEncounter.aliveEnemyList[0].animation.Play("breath");
									}
									else if( thisToken.m_specialType == Token.SpecialType.CriticalStrike )
									{
										// Critical strike hits the living characters on the
										// token's row and the rows just above and below; row 0
										// hits characters 0 and 1.
										Character[] chars = m_partyManager.partyList;
										
										for( int j = 0; j < 4 ; j++ )
										{
											Character thisChar = chars[j];
											
											if( j == row || j == row-1 || j == row+1)
											{
												if( thisChar.myState != Character.State.Dead )
												{
													m_gameManager.EnemyAttack(m_currentEncounter.aliveEnemyList[0].entityNum, j, 1);
												}
											}
										}
									}
									else if( thisToken.m_specialType == Token.SpecialType.Bomb )
									{
										// The explosion uses the y and z of the token's row spawn
										// point but the x of the board end.
										Vector3 explosionPos = m_tokenSpawns[0].position;
										
										if( thisToken.row == 1 )
										{
											explosionPos = m_tokenSpawns[1].position;
										}
										else if( thisToken.row == 2 )
										{
											explosionPos = m_tokenSpawns[2].position;
										}
										else if( thisToken.row == 3 )
										{
											explosionPos = m_tokenSpawns[3].position;
										}
										
										explosionPos.x = m_boardEnd.position.x;
										GameObject destroyCollider = Instantiate(m_tokenDestroyCollider, explosionPos, m_tokenDestroyCollider.transform.rotation) as GameObject;
										TokenDestroyCollider thisDestroyCol = destroyCollider.GetComponent<TokenDestroyCollider>();
										thisDestroyCol.Bomb(thisToken.row, 1000f);
										destroyCollider.animation.Play();
									}
									else
									{
										// Starting at the character on the token's row, walks
										// forward to the first living one, wrapping from 3 to 0,
										// and applies the effect once. Example: token on row 2,
										// character 2 dead, character 3 alive gives character 3.
										Character[] chars = m_partyManager.partyList;
										int whichChar = thisToken.row;
										
										for( int j = 0; j < 4; j++ )
										{
											Character thisChar = chars[whichChar];
											
											if( thisChar.isAlive )
											{
												if( thisToken.m_specialType == Token.SpecialType.Poison )
												{
													thisChar.InflictStatus(Character.StatusEffect.Poison);
												}
												else if( thisToken.m_specialType == Token.SpecialType.Blind )
												{
													thisChar.InflictStatus(Character.StatusEffect.Blind);
												}
												else if( thisToken.m_specialType == Token.SpecialType.Weaken )
												{
													thisChar.InflictStatus(Character.StatusEffect.Weaken);
												}
												else if( thisToken.m_specialType == Token.SpecialType.Silence )
												{
													thisChar.InflictStatus(Character.StatusEffect.Silence);
												}
												else if( thisToken.m_specialType == Token.SpecialType.ArmorPierce )
												{
													thisChar.InflictStatus(Character.StatusEffect.ArmorPierce);
												}
												else if( thisToken.m_specialType == Token.SpecialType.Freeze )
												{
													thisChar.InflictStatus(Character.StatusEffect.Freeze);
												}
												else if( thisToken.m_specialType == Token.SpecialType.LifeSteal )
												{
													thisChar.InflictStatus(Character.StatusEffect.LifeSteal);
												}
												else if( thisToken.m_specialType == Token.SpecialType.Restore )
												{
													m_puzzleManager.m_currentEncounter.RestoreEnemy();
												}
												else if( thisToken.m_specialType == Token.SpecialType.Wall )
												{
													thisChar.DoWall(true);
												}
												
												break;
											}
											else
											{
												whichChar++;
												
												if( whichChar > 3 )
													whichChar = 0;
											}
										}
									}
								}
							}
						}
				
					// Non-blank tokens get the plain end animation, copying their mesh with the
					// shared end material.
					if( !skipTokenEnd && thisToken.type != Token.TokenType.Blank )
					{
						
						//MAKE HIDDEN TOKEN		
						int row = thisToken.row;
						Transform tokenEndAnim = m_tokenEndAnims[row];
						
						MeshFilter tokenEndMesh = tokenEndAnim.GetComponent<MeshFilter>();
						
						
						tokenEndMesh.mesh = thisToken.m_renderer.mesh;
						if( tokenEndMesh.renderer.material != m_tokenEndMaterial )
						{
							tokenEndMesh.renderer.material = m_tokenEndMaterial;
						}
						
						tokenEndAnim.animation.Stop();
						tokenEndAnim.animation.Play("TokenEnd");
					
					}

					thisToken.SetBlank();
					
					cleanUpTokens.Add(thisToken);
				}
			}
			
			// Tokens go to the pool after the loop, because SendTokensToPool removes them from the
			// collection being enumerated.
			if( cleanUpTokens.Count > 0 )
			{
				SendTokensToPool( cleanUpTokens );
			}
		}
		
		//loop through and scroll tokenMoveBarriers
		
		if( m_tokenMoveBarriers.Count > 0 )
		{
			List<GameObject> cleanUpList = new List<GameObject>();
			
			foreach( GameObject barrier in m_tokenMoveBarriers )
			{
				Vector3 pos = barrier.transform.position;
				pos.x-=scrollModifier;
				barrier.transform.position = pos;
				
				if( pos.x <= m_boardEnd.position.x )
				{
					cleanUpList.Add(barrier);
				}
			}
			
			// Barriers are destroyed after the scroll loop for the same reason, matched by
			// reference.
			while( cleanUpList.Count > 0 )
			{
				GameObject thisGO = cleanUpList[0];
				cleanUpList.RemoveAt(0);
				
				for( int i = 0; i < m_tokenMoveBarriers.Count; i++)
				{
					GameObject thisBarrier = m_tokenMoveBarriers[i];
					
					if( thisBarrier == thisGO )
					{
						m_tokenMoveBarriers.RemoveAt(i);
						Destroy(thisGO);
						break;
					}
				}
			}
		}

		
		if( m_doScrollSpacer )
		{
			Vector3 pos = m_tokenSpacer.position;
			pos.x-=scrollModifier;
			m_tokenSpacer.position = pos;
			
			Vector3 newPosDist = m_tokenSpawns[0].position-pos;
			
			float sqrDist = newPosDist.sqrMagnitude;
			
			if( sqrDist > 1f )									//if we have traveled far enough away before spawning tokens, spawn 'em
			{
				if( m_puzzleState == PuzzleState.NormalMode || (m_puzzleState == PuzzleState.BonusMode && m_bonusModeTimer > 0) || (m_puzzleState == PuzzleState.SpecialMode && m_currentSpecial.tag == "MageSpecial01") )
				{
					// The overshoot past one unit is passed as a spawn offset. Example: a spacer
					// 1.2 units from the spawn point gives an offset of 0.2.
					SpawnTokens(newPosDist.magnitude-1);
				}
				else if( sqrDist > 1f && m_puzzleState == PuzzleState.BonusMode && m_bonusModeTimer == 0 && m_doScrollSpacer )
				{
					// Once the bonus timer is zero, spawning stops and a single barrier marks the
					// end of the bonus columns.
					m_doScrollSpacer = false;
					SpawnTokenMoveBarrier();
				}
			}
		}
		
		// The timer counts down only in bonus mode and is clamped at zero, which the spawn check
		// above relies on.
		if( m_puzzleState == PuzzleState.BonusMode )
		{
			if( m_bonusModeTimer != 0 )
			{
				m_bonusModeTimer-=Time.deltaTime;
			}
			
			if( m_bonusModeTimer < 0 )
				m_bonusModeTimer = 0;
		}
	}
	
	/// <summary>
	/// Resets the spacer to the first spawn point and places a new move barrier at its x, keeping
	/// the prefab's y and z.
	/// </summary>
	public void SpawnTokenMoveBarrier()
	{
		m_tokenSpacer.transform.position = m_tokenSpawns[0].position;
		
		Vector3 newPos = m_tokenMoveBarrier.transform.position;
		
		newPos.x = m_tokenSpawns[0].position.x;
		
		GameObject tokenMove = Instantiate(m_tokenMoveBarrier, newPos, m_tokenMoveBarrier.transform.rotation) as GameObject;
		
		m_tokenMoveBarriers.Add(tokenMove);
	}
	
	/// <summary>
	/// Reverses the selected chain by swapping pairs from both ends: for a, b, c, d it swaps a with
	/// d and b with c; an odd middle token stays put.
	/// </summary>
	public void SwapTokens(List<Token> selectedTokens)
	{
		for( int i = 0, j = selectedTokens.Count-1; i < j; i++, j-- )
		{
			m_puzzleTokenBoard.SwapTokens(selectedTokens[i], selectedTokens[j]);
		}
		
		int index = UnityEngine.Random.Range(0, m_audioSwapToken.Length);
        AudioClip clip = m_audioSwapToken[index];
        m_audioManager.PlaySFX(clip);
	}
	
	/// <summary>
	/// Both starting and stopping reset the haste timer.
	/// </summary>
	public void DoHaste(bool startHaste)
	{
		m_hasteTimer = 0;
	
		if( startHaste )
		{
			m_doHaste = true;
		}
		else
		{
			m_doHaste = false;
		}
	}
	
	/// <summary>
	/// Gives every pooled token, active or not, the shared material of the normal or color-blind
	/// prefab.
	/// </summary>
	public void SetColorBlind(bool colorBlindOn)
	{
		if( colorBlindOn )
		{
			GameObject tokenPrefab = Resources.Load("GenericToken_ColorBlind") as GameObject;
			Token prefabToken = tokenPrefab.GetComponent("Token") as Token;
			Material mat = prefabToken.m_renderer.renderer.sharedMaterial;
			
			foreach( Token token in m_tokenPool )
			{
				token.m_renderer.renderer.material = mat;
			}
		}
		else
		{
			GameObject tokenPrefab = Resources.Load("GenericToken") as GameObject;
			Token prefabToken = tokenPrefab.GetComponent("Token") as Token;
			Material mat = prefabToken.m_renderer.renderer.sharedMaterial;
			
			foreach( Token token in m_tokenPool )
			{
				token.m_renderer.renderer.material = mat;
			}
		}
	}
	
	public enum PuzzleState
	{
		NormalMode = 0,
		BonusMode = 1,
		SpecialMode = 2,
		NoTokens = 3,
	};
	
	/// <summary>
	/// One queued attack: attacker and target indices, and flags that decide whether UpdateBoard
	/// carries it out.
	/// </summary>
	private struct Attack
	{
		public bool enemyAttack;
		public bool specialAttack;
		
		public int m_attacker;
		public int m_target;
	}
}
