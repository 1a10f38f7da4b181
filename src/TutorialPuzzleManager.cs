/*
 * Runs the tutorial's puzzle board. It pools token objects and spawns a column of pattern-driven
 * tokens each time the scrolling spacer has moved more than one unit from the first spawn point.
 * It scrolls those tokens left and recycles them once they pass the board end, where a token may
 * instead pause the board for a tutorial prompt, launch an enemy combo or play an end animation.
 * Player and enemy combos are found by chaining tokens that share rows and columns, which yields a
 * damage modifier. Animation events then draw the combo lines, roll the modifier text and execute
 * the attacks, reading the modTokens, attackersTokens, atkToken and modifier fields that the
 * Start…Combo call filled, so those events must come after that call. Many of these steps also
 * advance TutorialManager's tutorial phase and switch its input flags.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;


public class TutorialPuzzleManager:MonoBehaviour
{

	#region Members

	//constants
	public static readonly uint MAGIC_NUMBER = 0x000567C4;

	/// <summary>
	/// LoadLevel rejects any level file whose 4-byte field after the header bytes differs from this
	/// value.
	/// </summary>
	public static readonly uint VERSION_NUMBER;

	//public
	public GameObject m_token = null;

	public Token m_blankToken = null;

	public Token m_pauseScrolling = null;

	public Token m_garbageToken = null;

	public Token m_garbageStaticToken = null;

	public Transform m_tokenSpacer = null;

	public Transform m_boardEnd = null;

	public Transform[] m_tokenSpawns = null;

	public Transform[] m_enemySpawns = null;

	public Transform[] m_tokenEndAnims = null;

	public Material m_tokenEndMaterial = null;

	public Material m_glowLines_Dark = null;

	public PartyManager m_partyManager;

	public EncounterManager m_encounterManager = null;

	//used for puzzle related updates
	public TutorialManager m_gameManager = null;

	public AudioManager m_audioManager = null;

	public TokenManager m_tokenManager = null;

	public GameObject m_attackComboBar = null;

	public GameObject m_tokenRing = null;

	public GameObject m_tokenRingDiamond = null;

	public GameObject m_tokenDestroyCollider = null;

	public AttackModText m_modText = null;

	public GameObject[] m_strikerParticles = null;

	public GameObject[] m_shatterParticles = null;

	public AudioClip m_audioAttackCombo = null;

	public AudioClip m_audioAttackComboLarge = null;

	public AudioClip m_audioStatusEffect = null;

	public AudioClip[] m_audioSwapToken = null;

	public AudioClip[] m_audioCombo = null;

	public AudioClip[] m_audioEnemyStrike = null;

	public AudioClip[] m_audioElectric = null;

	/// <summary>
	/// Encounter objects configured in the inspector; nothing in this class reads the list.
	/// </summary>
	public List<GameObject> m_encounterList = new List<GameObject>();

	public float m_minScrollSpeed = 1;

	public float m_maxScrollSpeed = 5;

	public float m_bonusModeLength = 5;




	//private
	private List<Token> m_tokenPool = new List<Token>();

	private List<GameObject> m_playerTokens;

	private List<GameObject> m_enemyTokens;

	private List<GameObject> m_enemySpecialTokens;

	/// <summary>
	/// Enemy attacks waiting to be sent to TutorialManager.EnemyAttack; enemy combos append to it
	/// and UpdateBoard takes one from the front at a time.
	/// </summary>
	private List<Attack> m_attackQ = new List<Attack>();

	private List<GameObject> m_dungeonRun = new List<GameObject>();

	/// <summary>
	/// Seconds of bonus mode left in which UpdateBoard may still spawn new columns; set from
	/// m_bonusModeLength on entering bonus mode and counted down to zero, never below.
	/// </summary>
	private float m_bonusModeTimer = 0;

	/// <summary>
	/// World units per second that tokens and the spacer move left; UpdateBoard scales this per
	/// frame for the tutorial phase, the hold state and one mage special, and bonus mode overwrites
	/// it.
	/// </summary>
	private float m_currentScrollSpeed = 6;

	private float m_attackQTimer;

	/// <summary>
	/// Spacing in seconds between queued enemy attacks; m_attackQTimer rests at this value when an
	/// attack may be sent.
	/// </summary>
	private float m_attackQTime = 1;

	/// <summary>
	/// Base shake strength passed to the destroy collider; player combos scale it by tier (×0.25,
	/// ×0.75, ×1 or ×2), enemy combos use it unscaled.
	/// </summary>
	private float m_attackComboJiggle = 1000;

	/// <summary>
	/// Id handed to the next spawned token, raised by one per token and never reset in this class,
	/// so ids stay distinct for the id comparisons used throughout the combo and pooling code.
	/// </summary>
	private int m_currentID = 0;

	/// <summary>
	/// Board column given to the next spawned column of tokens; grows by one per SpawnTokens call.
	/// </summary>
	private int m_currentColumn = 0;

	/// <summary>
	/// Enemy strikes counted during the Skulls01 phase; the fourth moves the tutorial on to
	/// CrossAlignment01.
	/// </summary>
	private int m_skullsSpawned = 0;

	private SpecialAbility m_currentSpecial;

	/// <summary>
	/// Holds the live tokens in spawn order; every scan, scroll and combo search walks its Tokens
	/// collection.
	/// </summary>
	private PuzzleBoard m_puzzleTokenBoard = new PuzzleBoard();

	/// <summary>
	/// Set by Awake, so code that reaches the manager statically gets whichever instance woke last.
	/// </summary>
	public static TutorialPuzzleManager m_puzzleManager;

	/// <summary>
	/// Static, so the state is shared by every instance and read through the puzzleState accessor.
	/// </summary>
	public static PuzzleState m_puzzleState;

	public Pattern m_currentPattern;

	private float m_density;

	private float m_sameness;

	private float m_enemyFreq;

	private int m_enemyFreqBounds = 0;

	private float m_enemySpecialFreq;

	private int m_enemySpecialFreqBounds = 0;



	/// <summary>
	/// Player combos counted during the Chargers01 phase; the fourth switches the tutorial to
	/// Chargers02.
	/// </summary>
	private int m_strikersTouched = 0;

	/// <summary>
	/// Origin of the destroy collider for player combos; set only by StartAttackCombo.
	/// </summary>
	private Token m_attackToken;

	/// <summary>
	/// Set by both player and enemy combos; used as the enemy destroy-collider origin and as the
	/// position of the modifier text.
	/// </summary>
	private Token atkToken;

	/// <summary>
	/// Work queue of the player combo search: attack tokens still to be scanned for row and column
	/// neighbours.
	/// </summary>
	private List<Token> uncheckedTokens = new List<Token> ();

	/// <summary>
	/// Attack tokens already scanned; after the search it becomes attackersTokens, so it lists
	/// every chained striker including the starting token.
	/// </summary>
	private List<Token> checkedTokens = new List<Token> ();

	/// <summary>
	/// Same-character tokens that are not live attack tokens (player combo) or enemy base tokens
	/// (enemy combo); they raise the modifier and are destroyed with the combo.
	/// </summary>
	private List<Token> modTokens = new List<Token> ();

	private List<Token> attackersTokens = new List<Token> ();

	/// <summary>
	/// Enemy tokens whose attacks are queued when the enemy combo executes, one Attack per token
	/// aimed at its row.
	/// </summary>
	private List<Token> extraAttackersTokens = new List<Token> ();

	/// <summary>
	/// Public combo list that the code in this class neither fills nor reads.
	/// </summary>
	public List<Token> m_comboTokens = new List<Token> ();

	/// <summary>
	/// Combo line objects created by AnimEventDrawAttackComboLines and destroyed by
	/// AnimEventRemoveAttackComboLines.
	/// </summary>
	private List<GameObject> bars = new List<GameObject> ();

	private List<GameObject> rings = new List<GameObject> ();

	/// <summary>
	/// XP token entries filled when bonus mode starts and emptied when it ends.
	/// </summary>
	private List<Token> m_xpTokens = new List<Token>();

	/// <summary>
	/// Damage multiplier of the current combo, shared by the attack execution, the modifier text
	/// and the line thickness.
	/// </summary>
	private float modifier;

	/// <summary>
	/// Pattern cursor read by GetPatternValue: column index, wrapped at the pattern length.
	/// </summary>
	private int m_currentPatternCol;

	/// <summary>
	/// Pattern cursor row, cycling 0 to 3 before the column advances.
	/// </summary>
	private int m_currentPatternRow;

	#endregion


	#region Public Accessors

	public PuzzleBoard puzzleBoard {
		get { return m_puzzleTokenBoard; }
	}

	public SpecialAbility currentSpecial {
		get { return m_currentSpecial; }
	}

	public PuzzleState puzzleState {
		get { return m_puzzleState; }
	}

	/// <summary>
	/// Returns the live bar list, not a copy, so callers see bars appear and disappear.
	/// </summary>
	public List<GameObject> comboBars {
		get { return bars; }
	}

	public float scrollSpeed {
		get { return m_currentScrollSpeed; }
		set { m_currentScrollSpeed = value; }
	}

	#endregion


	#region Structs

	/// <summary>
	/// One enemy attack waiting in m_attackQ until UpdateBoard hands it to TutorialManager.
	/// </summary>
	private struct Attack
	{
		public bool enemyAttack;

		public bool specialAttack;

		public Actor m_attacker;

		/// <summary>
		/// Board row of the token that made the attack, passed to EnemyAttack as the target.
		/// </summary>
		public int m_target;
	}

	#endregion


	#region Methods

	/// <summary>
	/// Publishes this instance through the static field before any Start or Initialize call can use
	/// it.
	/// </summary>
	public void Awake ()
	{
		m_puzzleManager = this;
	}

	/// <summary>
	/// Must run before tokens spawn, since it fetches the managers the rest of the class calls and
	/// fills the token pool.
	/// </summary>
	public void Initialize ()
	{

		m_gameManager = TutorialManager.m_gameManager;

		m_tokenManager = (TokenManager)FindObjectOfType (typeof(TokenManager));

		// Starting at m_attackQTime puts the attack queue in its ready state, so the first queued
		// attack is sent at once.
		m_attackQTimer = m_attackQTime;

		//adjust volume to suit options settings
		audio.volume = SettingsLoader.m_settingsLoader.m_masterVolume;

		// Pre-creates 60 tokens; GetTokenFromPool adds more if all of them are active at once.
		CreatePool (60);


	}

	/// <summary>
	/// returns a created pool of tokens
	/// </summary>
	/// <param name="numTokens"> number of tokens to create that the pool will contain </param>
	/// <returns> pool containing the desired number of tokens </returns>

	private void CreatePool (int numTokens)
	{


		//load the appropriate token prefab
		if (PlayerPrefs.GetInt ("ColorBlind") == 0) {
			// The ColorBlind player preference selects which prefab every pooled token, and any
			// token created later, is cloned from.
			m_token = (GameObject)Resources.Load ("GenericToken");
		} else {
			m_token = (GameObject)Resources.Load ("GenericToken_ColorBlind");
		}



		// Pooled tokens are parked at (20, 20, 20) and deactivated; an inactive GameObject is what
		// marks a token as free.
		for (int i = 0; i < numTokens; i++) {
			Token newToken = ((GameObject)Instantiate (m_token, (Vector3.one * 20), m_token.transform.rotation)).GetComponent ("Token") as Token;

			newToken.tutorial = true;
			m_tokenPool.Add (newToken);
			newToken.gameObject.active = false;

		}
		return;
	}

	/// <summary>
	/// Gets the token from pool. This method should only be called when a new token is needed.
	/// </summary>
	/// <returns>An open token from the pool</returns>

	private Token GetTokenFromPool ()
	{
		// Hands out the first inactive token in pool order and activates it; when every pooled
		// token is active, it clones a new one and keeps it in the pool.
		for (int i = 0; i < m_tokenPool.Count; i++) {
			Token tok = m_tokenPool [i];
			
			if (!tok.gameObject.active) {
				tok.gameObject.active = true;
				return tok;
			}
		}
		Token newToken = ((GameObject)Instantiate (m_token, (Vector3.one * 20), m_token.transform.rotation)).GetComponent ("Token") as Token;
		m_tokenPool.Add (newToken);
		return newToken;
	}

	//called by tokens after been destroyed and taken back to blank
	public void BlankifyTokens (List<Token> deadTokens)
	{
		// Turns each given token back into a blank token without removing it from the board.
		for (int i = 0; i < deadTokens.Count; i++) {
			Token thisToken = deadTokens [i];
			thisToken.SetBlank ();
		}
	}

	/// <summary>
	/// Runs from the player combo animation, or directly when the combo had no bonus, to destroy
	/// the combo tokens, deal damage and advance the tutorial.
	/// </summary>
	public void AnimEventExecuteAttack ()
	{
		// In Chargers02 the first executed attack closes the message, slows scrolling to 1.5 and
		// blocks puzzle input.
		if (TutorialManager.m_gameManager.tutorialPhase == TutorialManager.TutorialPhase.Chargers02) {
			TutorialManager.m_gameManager.AnimEvent_NoTouch ();
			TutorialManager.m_gameManager.acceptPuzzleInput = false;
			m_currentScrollSpeed = 1.5f;
			TutorialManager.m_gameManager.AnimEvent_DestroyMessage ();
			TutorialManager.m_gameManager.AnimEvent_ResumeAnimTime ();

		}

		// Electric sound from a modifier of 2 upward; note the time-scale change below needs
		// strictly more than 2.
		if (modifier >= 2) {
			//do electric sfx any time the combo does over 200% damage
			int index = Random.Range (0, m_audioElectric.Length);
			AudioClip clip = m_audioElectric [index];

			AudioManager.m_audioManager.PlaySFX (clip);
		}

		// Ids of everything the combo consumed: bonus tokens plus every chained striker.
		List<int> deadTokenIds = new List<int>(); 
		foreach (Token token in modTokens) {
			deadTokenIds.Add (token.id);
		}

		foreach (Token token in attackersTokens) {
			deadTokenIds.Add (token.id);
		}

		float jiggle = m_attackComboJiggle;

		float timeScaleMin = 0.25f;

		float timeScaleMax = 1;

		float timeScale = 1;

		// Mathf.Lerp clamps its factor, so from a modifier of 7 upward the time scale stays at
		// 0.25.
		if (modifier > 2) {
			// Bigger combos slow time further. For example, a modifier of 3.5 gives
			// Lerp(1, 0.25, 0.5) = 0.625.
			timeScale = Mathf.Lerp (timeScaleMax, timeScaleMin, modifier/7);
		}
		
		// Tiers: above 6 doubles the shake, above 4 up to 6 keeps the base, above 2 up to 4 uses
		// 75 percent, and 2 or less uses 25 percent.
		if (modifier > 6) {
			jiggle = m_attackComboJiggle * 2;
			
		} else if (modifier > 4) {

		} else if (modifier > 2) {

			jiggle = m_attackComboJiggle * 0.75f;
			
		} else { jiggle = m_attackComboJiggle * 0.25f; }

				
		// The collider spawns at the starting attack token and receives the ids to destroy, the
		// shake and the time scale.
		GameObject destroyCollider = ((GameObject)Instantiate (m_tokenDestroyCollider, m_attackToken.transform.position, m_tokenDestroyCollider.transform.rotation));
		TokenDestroyCollider dColl = destroyCollider.GetComponent<TokenDestroyCollider>();
		dColl.Initiate(deadTokenIds, false, jiggle, timeScale);

		dColl.isTutorial = true;

		destroyCollider.animation.Play();


		// Each character attacks at most once per combo, however many of its tokens were chained,
		// and only while the enemy is not dead.
		if(attackersTokens.Count>0){

			List<Token> charsAttacked = new List<Token>();
			for(int i =0;i<attackersTokens.Count;i++){
				Token attacker = attackersTokens[i];

				// The first striker attacks without a duplicate check because no character has
				// attacked yet.
				if(charsAttacked.Count == 0 && m_gameManager.enemy.myState != Actor.State.Dead){

					m_gameManager.CharAttack(attacker.myChar, modifier);
					
					charsAttacked.Add(attacker);

					// Chargers01 progress counts attacking characters, not tokens, so a combo with
					// three characters adds three.
					if(TutorialManager.m_gameManager.tutorialPhase == TutorialManager.TutorialPhase.Chargers01){

						m_strikersTouched++;

						if(m_strikersTouched >=4){
							
							TutorialManager.m_gameManager.AnimEvent_NoTouch();
							TutorialManager.m_gameManager.acceptPuzzleInput = false;
							TutorialManager.m_gameManager.tutorialPhase = TutorialManager.TutorialPhase.Chargers02;
							
							TutorialManager.m_gameManager.AnimEvent_DestroyMessage();
							TutorialManager.m_gameManager.AnimEvent_ResumeAnimTime();


							InteractionButton.m_interactionButton.ChangeState(InteractionButton.ButtonState.Wait);
						}

					}

				} else {

					// A later striker attacks only if its character is not already in
					// charsAttacked.
					bool isMatch = false;

					foreach(Token att in charsAttacked){
						if(attacker.myChar == att.myChar){
							isMatch  = true;
						}
					}

					if(!isMatch && m_gameManager.enemy.myState != Actor.State.Dead)
					{

						if(TutorialManager.m_gameManager.tutorialPhase == TutorialManager.TutorialPhase.Chargers01){
							
							m_strikersTouched++;
							
							if(m_strikersTouched >=4){
								
								TutorialManager.m_gameManager.AnimEvent_NoTouch();
								TutorialManager.m_gameManager.acceptPuzzleInput = false;
								TutorialManager.m_gameManager.tutorialPhase = TutorialManager.TutorialPhase.Chargers02;
								
								TutorialManager.m_gameManager.AnimEvent_DestroyMessage();
								TutorialManager.m_gameManager.AnimEvent_ResumeAnimTime();

								InteractionButton.m_interactionButton.ChangeState(InteractionButton.ButtonState.Wait);
							}
							
						}

						m_gameManager.CharAttack(attacker.myChar, modifier);
						charsAttacked.Add(attacker);
					} 
				}
			}
		}
		// Emptied so the next combo starts from fresh lists.
		modTokens.Clear ();
		attackersTokens.Clear ();



		// Any executed player attack completes CrossAlignment01.
		if (TutorialManager.m_gameManager.tutorialPhase == TutorialManager.TutorialPhase.CrossAlignment01) {
			TutorialManager.m_gameManager.tutorialPhase = TutorialManager.TutorialPhase.CrossAlignment02;
			TutorialManager.m_gameManager.acceptPuzzleInput = false;
			TutorialManager.m_gameManager.AnimEvent_DestroyMessage();
			TutorialManager.m_gameManager.AnimEvent_ResumeAnimTime();
			TutorialManager.m_gameManager.AnimEvent_NoTouch();
		}
	}

	/// <summary>
	/// Runs from the enemy combo animation to queue the enemy attacks and destroy the chained
	/// tokens.
	/// </summary>
	public void AnimEventExecuteEnemyAttack ()
	{

		// One queued attack per extra token; UpdateBoard then sends them m_attackQTime seconds
		// apart.
		foreach (Token token in extraAttackersTokens) {
			Attack thisAttack = new Attack();
			thisAttack.m_attacker = token.myChar;
			thisAttack.m_target = token.row;
			thisAttack.enemyAttack = true;
			thisAttack.specialAttack = false;
			m_attackQ.Add(thisAttack);
		}

		List<int> deadTokenIds = new List<int>(); 
		foreach (Token token in modTokens) {
			deadTokenIds.Add (token.id);
		}

		foreach (Token token in attackersTokens) {
			deadTokenIds.Add (token.id);
		}

		float jiggle = m_attackComboJiggle;
		float timeScale = 1;

		// Enemy combos destroy at the striking token with the unscaled shake and normal time
		// scale.
		GameObject destroyCollider = ((GameObject)Instantiate (m_tokenDestroyCollider, atkToken.transform.position, m_tokenDestroyCollider.transform.rotation));
		TokenDestroyCollider dColl = destroyCollider.GetComponent<TokenDestroyCollider>();
		dColl.isTutorial = true;
		dColl.Initiate(deadTokenIds, false, jiggle, timeScale);
		destroyCollider.animation.Play();

		modTokens.Clear ();
		attackersTokens.Clear ();
		extraAttackersTokens.Clear ();
	}

	/// <summary>
	/// Breadth-first search from the tapped attack token: every live attack token in the same row
	/// or column as a checked token joins the chain and is itself scanned, while same-character
	/// non-attack tokens become bonus tokens. The chain size and the number of characters set the
	/// modifier.
	/// </summary>
	public void StartAttackCombo (int listPlace, Token attackToken, Character thisChar)
	{
		AudioManager.m_audioManager.PlaySFX (m_audioAttackCombo);

		m_attackToken = attackToken;

		atkToken = attackToken;

		// Fresh lists rather than Clear, so lists handed out earlier keep their contents.
		uncheckedTokens = new List<Token> ();
		checkedTokens = new List<Token> ();
		modTokens = new List<Token> ();
		attackersTokens = new List<Token> ();

		//entity numbers of the characters in the combo
		List<int> charsUsed = new List<int>();

		modifier = 0;

		uncheckedTokens.Add (attackToken);

		charsUsed.Add (attackToken.myChar.entityNum);

		// Takes tokens from the front, so the chain grows in breadth-first order; each token is
		// scanned once because checked and queued ids are refused.
		while (uncheckedTokens.Count > 0) {

			Token checkMe = uncheckedTokens [0];

			uncheckedTokens.Remove (checkMe);

			checkedTokens.Add (checkMe);

			int currRow = checkMe.row;
			int currCol = checkMe.col;

			ReadOnlyCollection<Token> puzzleTokens = m_puzzleTokenBoard.Tokens;

			for (int i = 0; i < puzzleTokens.Count; i++) {
				Token thisToken = puzzleTokens [i];

				// Blank tokens never join a combo or take a hit.
				if (thisToken.type != Token.TokenType.Blank) {

					if (thisToken.col == currCol || thisToken.row == currRow) {

						// Enemy tokens crossed by any chained token's row or column take a hit,
						// once per chained token that crosses them.
						if (thisToken.type == Token.TokenType.Enemy || thisToken.type == Token.TokenType.EnemySpecial || thisToken.type == Token.TokenType.EnemyBase) {
							thisToken.GetHit();
						} else if( thisToken.type == Token.TokenType.ArcherSkull ||
							thisToken.type == Token.TokenType.FighterSkull ||
							thisToken.type == Token.TokenType.HealerSkull ||
							thisToken.type == Token.TokenType.MageSkull ){

							if(checkMe.myChar == thisToken.myChar){
								thisToken.PlayDestroyFX();
							}
						}
						//check if currToken is both in the same row or column and the same char
						if (thisToken.myChar == checkMe.myChar && thisToken.id != checkMe.id && thisToken.myState != Token.TokenState.Shattered && !thisToken.isPlayerBaseSkull) {
							// A frozen character's attack tokens do not chain; with the
							// same-character test above they fall to the else branch and count as
							// bonus tokens instead.
							if (thisToken.isAttackToken==true && thisToken.myChar.currentStatus!=Actor.StatusEffect.Freeze) {
								bool contains = false;

								for (int k = 0; k < checkedTokens.Count; k++) {
									Token checkedToken = checkedTokens [k];

									if (checkedToken.id == thisToken.id) {
										contains = true;
									}
								}

								for (int l = 0; l < uncheckedTokens.Count; l++) {
									Token uncheckedToken = uncheckedTokens [l];
									if (uncheckedToken.id == thisToken.id) {
										contains = true;
									}
								}

								if (!contains)
									uncheckedTokens.Add (thisToken);

							} else {

								// Bonus tokens are kept by id without duplicates.
								bool contains = false;

								for (int j = 0; j < modTokens.Count; j++) {
									Token currentToken = modTokens [j];
									if (currentToken.id == thisToken.id) {
										contains = true;
									}
								}

								if (!contains)
									modTokens.Add (thisToken);

							}
						} 
						//check if the current token is an attack tokens, in the same row or column, and not the same char
						else if (thisToken.isAttackToken && thisToken.id != checkMe.id && thisToken.myState != Token.TokenState.Shattered && thisToken.myChar.currentStatus!=Actor.StatusEffect.Freeze) {

							//for the potential uncheckedList
							bool contains = false;

							// if this checkedToken is in our checkedList, refuse it's entry to the uncheckedList

							for (int k = 0; k < checkedTokens.Count; k++) {
								Token checkedToken = checkedTokens [k];
								if (checkedToken.id == thisToken.id) {
									contains = true;
								}
							}

							// if this checkedToken is in our uncheckedList, refuse it's entry to the uncheckedList
							for (int l = 0; l < uncheckedTokens.Count; l++) {
								Token uncheckedToken = uncheckedTokens [l];
								if (uncheckedToken.id == thisToken.id) {
									contains = true;
								}
							}

							// A different character's attack token joins the chain and its
							// character is recorded once in charsUsed.
							if (!contains) {
								uncheckedTokens.Add (thisToken);

								bool entryFound = false;
								foreach(int num in charsUsed){
									
									if (num == thisToken.myChar.entityNum){
										entryFound = true;

										break;
									}
								}
								
								if(!entryFound){
									charsUsed.Add (thisToken.myChar.entityNum);
								}
							}
						}
					}
				}
			}
		}

		// Each distinct character in the chain adds 0.1 per extra token, e.g. 2 characters give
		// 0.2.
		float sameIncrement = charsUsed.Count * 0.1f;

		// Example: 3 chained strikers, 2 bonus tokens and 2 characters give 1 + (2 + 3 - 1) × 0.2
		// = 1.8; a lone token with no bonus gives exactly 1.
		modifier = 1 + (modTokens.Count + checkedTokens.Count - 1) * sameIncrement;

		// attackersTokens now refers to the same list as checkedTokens.
		attackersTokens = checkedTokens;

		// With no bonus the attack runs at once; otherwise the game is held while the AttackCombo
		// animation calls the drawing and execution events.
		if (modifier == 1f) {
			AnimEventExecuteAttack ();
		} else {
			m_gameManager.AnimEventHold (0);
			animation.Play ("AttackCombo");
		}
	}

	/// <summary>
	/// Called when an enemy-side token reaches the board end. It chains enemy-side tokens through
	/// rows and columns starting from that token, collects crossed enemy bases, and then either
	/// queues a single attack or starts the EnemyAttackCombo animation.
	/// </summary>
	public void StartEnemyAttackCombo (Token attackToken)
	{


		List<Token> enemiesRowCol = new List<Token> ();

		List<Token> enemyBaseTokens = new List<Token> ();

		List<Token> extras = new List<Token>();

		List<Token> enemiesToCheck = new List<Token> ();

		List<Token> enemiesChecked = new List<Token> ();

		// Local copy that shadows the field until it is stored below.
		float modifier = 0;

		//add the attack token to our to check list
		enemiesToCheck.Add (attackToken);

		while (enemiesToCheck.Count > 0) {
			Token checkMe = enemiesToCheck [0];
			enemiesToCheck.Remove (checkMe);
			enemiesChecked.Add (checkMe);

			int currRow = checkMe.row;
			int currCol = checkMe.col;
			
			ReadOnlyCollection<Token> puzzleTokens = m_puzzleTokenBoard.Tokens;

			//for each of this token's surrounding tokens
			for (int i = 0; i < puzzleTokens.Count; i++) {
				
				Token thisToken = puzzleTokens [i];

				bool isEnemyEnabled = false;

				// Enemy-side tokens are plain enemies, skulls and player base tokens flagged as
				// skulls; EnemySpecial and EnemyBase are not among them.
				if(thisToken.type == Token.TokenType.Enemy || 
				   ( thisToken.type == Token.TokenType.ArcherBase && thisToken.isPlayerBaseSkull )|| 
				   ( thisToken.type == Token.TokenType.FighterBase && thisToken.isPlayerBaseSkull )|| 
				   ( thisToken.type == Token.TokenType.HealerBase && thisToken.isPlayerBaseSkull )|| 
				   ( thisToken.type == Token.TokenType.MageBase && thisToken.isPlayerBaseSkull )||
				   thisToken.type == Token.TokenType.ArcherSkull ||
				   thisToken.type == Token.TokenType.FighterSkull ||
				   thisToken.type == Token.TokenType.HealerSkull ||
				   thisToken.type == Token.TokenType.MageSkull
				 ){
					isEnemyEnabled = true;
				}
				if(isEnemyEnabled){

					//here we do the  column calcs
					if (thisToken.col == attackToken.col && thisToken.row != attackToken.row) {
						
						bool contains = false;
						
						foreach (Token  enemyToken in enemiesRowCol) {
							if (thisToken.id == enemyToken.id) {
								contains = true;
							}
						}
						
						// Enemy tokens in the starting token's column, outside its row, also
						// become extras, so each adds its own attack; the starting token is
						// excluded by id.
						if (!contains && thisToken.id!=attackToken.id){ 
							enemiesToCheck.Add (thisToken);
							extras.Add(thisToken);

							enemiesRowCol.Add(thisToken);
						}
					}
					//here we do row calcs
					else if (thisToken.col == currCol || thisToken.row == currRow) {
						bool contains = false;

						foreach (Token  enemyToken in enemiesRowCol) {
							if (thisToken.id == enemyToken.id) {
								contains = true;
							}
						}
						
						// Other enemy tokens crossing the scanned token's row or column only join
						// the chain and add to the modifier.
						if (!contains && thisToken.id!=attackToken.id){ 
							enemiesToCheck.Add (thisToken);
							enemiesRowCol.Add(thisToken);
						}

					}
				}
				//do the others calculations
				else if (thisToken.col == currCol || thisToken.row == currRow) {

					// Enemy bases crossed by any scanned token are collected once each as bonus
					// tokens.
					if(thisToken.type == Token.TokenType.EnemyBase)
					{	
						bool contains = false;

						foreach (Token enemyToken  in enemyBaseTokens) {
							if (thisToken.id == enemyToken.id) {
								contains = true;
							}
						}

						if (!contains){ 
							enemyBaseTokens.Add (thisToken);
						}
					} 
				}

			}
		}

		// Example: 2 chained enemies and 1 base give 3 intersects × (1 + 2) × 0.1 = 0.9, so the
		// modifier is 1.9, clamped to 1..10.
		float numIntersects = enemiesRowCol.Count +  enemyBaseTokens.Count;
		
		float colIncrement = (1+enemiesRowCol.Count)  * 0.1f;

		modifier = Mathf.Clamp(1 + numIntersects * colIncrement, 1, 10);

		this.modifier = modifier;

		// Nothing chained: the strike is queued directly, the row's end animation plays with the
		// token's own mesh and material, and the token is blanked.
		if (modifier == 1) {
			
			Attack thisAttack = new Attack();
			thisAttack.m_attacker = attackToken.myChar;
			thisAttack.m_target = attackToken.row;
			thisAttack.enemyAttack = true;
			thisAttack.specialAttack = false;
			m_attackQ.Add(thisAttack);
			
			int index = attackToken.row;
			
			Transform tokenEndAnim = m_tokenEndAnims[index];
			
			MeshFilter meshFilter = tokenEndAnim.GetComponent<MeshFilter>();
			
			meshFilter.mesh = attackToken.m_renderer.mesh;
			
			meshFilter.renderer.material = attackToken.m_renderer.renderer.material;
			
			tokenEndAnim.animation.Stop();
			
			tokenEndAnim.animation.Play("TokenEnd_Enemy");
			
			attackToken.SetBlank ();

		} else {

			// Holds the game while the enemy combo animation runs its events.
			m_gameManager.AnimEventHold (0);


			// These fields now alias the local lists, so adding the starting token also adds it to
			// enemiesRowCol and extras.
			modTokens = enemyBaseTokens;
			attackersTokens = enemiesRowCol;
			attackersTokens.Add (attackToken);

			atkToken = attackToken;
			extraAttackersTokens = extras;

			extraAttackersTokens.Add (attackToken);

			animation.Play ("EnemyAttackCombo");

		}
	}

	/// <summary>
	/// Only a value of 0 does anything: the modifier text is moved to the striking token at height
	/// 1 and rolls the current modifier.
	/// </summary>
	public void AnimEventToggleModText (float isOn)
	{
		if (isOn == 0f) {

			Vector3 pos = atkToken.transform.position;

			pos.y = 1;

			m_modText.transform.position = pos;
			m_modText.StartRoll (modifier);
		}
	}

	/// <summary>
	/// Destroys every combo ring and bar and empties both lists so the next combo draws from
	/// scratch.
	/// </summary>
	public void AnimEventRemoveAttackComboLines ()
	{
		foreach(GameObject temp in bars){
			Destroy(temp.gameObject);
		}
		
		bars.Clear ();
		
		foreach(GameObject temp in rings){
			Destroy(temp.gameObject);
		}
		
		rings.Clear ();
	}

	/// <summary>
	/// Draws the combo visuals: rings on bonus tokens, diamonds on strikers, and bars through the
	/// strikers' rows and columns, thicker for larger modifiers.
	/// </summary>
	public void AnimEventDrawAttackComboLines ()
	{

		bool isEnemyCombo = false;
		
		// Enemy combos are told apart only by the EnemyAttackCombo animation playing, so this must
		// be called from that animation for the dark material to apply.
		if (animation.IsPlaying ("EnemyAttackCombo")) {
			isEnemyCombo = true;
		}
		
		
		List<Token> matchingTokens = attackersTokens;

		// Bonus tokens get the plain ring.
		foreach(Token current in modTokens){

			GameObject ring = ((GameObject)MonoBehaviour.Instantiate (m_tokenRing, current.transform.position, m_tokenRing.transform.rotation));
			
			rings.Add(ring);
		}

		float scaleMin = 0.05f;
		
		float scaleMax = 1.04f;
		
		
		
		
		// Bar thickness grows with the modifier, e.g. 1.8 gives 0.05 + 0.99 × 1.8 / 7 ≈ 0.30, and
		// reaches 1.04 from 7 upward.
		float scaleLerp = Mathf.Lerp (scaleMin, scaleMax, (modifier/7));
		
		foreach (Token current in matchingTokens) {

			GameObject ring = ((GameObject)MonoBehaviour.Instantiate (m_tokenRingDiamond, current.transform.position, m_tokenRing.transform.rotation));
			
			rings.Add(ring);


			// Length and x position of the straight bars; the Standalone platform uses 16.7 and
			// 2.35 instead.
			float barSizeX = 12.78f;
			float barXPos = 1.61f;

			if(SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.Standalone)
			{

				barSizeX = 16.7f;
				barXPos = 2.35f;
			}
			


			// The first striker always gets both bars: one turned 90° about Y at z 4.85, and one
			// unturned bar centred at barXPos.
			if(bars.Count == 0){
				Vector3 pos = current.transform.position;
				pos.y -= 0.25f;
				
				pos.z = 4.85f;
				
				GameObject currBar = ((GameObject)MonoBehaviour.Instantiate (m_attackComboBar, pos, Quaternion.Euler (0f, 90f, 0f)));
				
				
				// Cuts the texture repeat to a quarter along x on the turned bar.
				Vector2 texScale = currBar.renderer.material.mainTextureScale;
				texScale.x *= 0.25f;
				currBar.renderer.material.mainTextureScale = texScale;
				
				bars.Add (currBar);
				
				Vector3 scale = currBar.transform.localScale;
				
				scale.x = 3.14f;
				
				scale.z = scaleLerp;
				
				currBar.transform.localScale = scale;
				
				
				
				pos = current.transform.position;
				pos.y -= 0.25f;
				
				pos.x = barXPos;
				
				GameObject currBar2 = ((GameObject)MonoBehaviour.Instantiate (m_attackComboBar, pos, Quaternion.identity));
				
				bars.Add (currBar2);
				
				scale = currBar2.transform.localScale;
				
				scale.x = barSizeX;
				
				scale.z = scaleLerp;
				
				currBar2.transform.localScale = scale;
				
				//this is to make the combos constant lengths
			} else {
				
				// Later strikers add a turned bar only when no existing bar shares their x
				// position.
				Vector3 pos = current.transform.position;
				pos.y -= 0.25f;
				bool barExists = false;
				foreach(GameObject bar in bars){
					if(bar.transform.position.x == pos.x){
						barExists = true;
					
					}
				}
				
				if(!barExists){
					pos.z = 4.85f;
					
					GameObject currBar = ((GameObject)MonoBehaviour.Instantiate (m_attackComboBar, pos, Quaternion.Euler (0f, 90f, 0f)));
					
					
					Vector2 texScale = currBar.renderer.material.mainTextureScale;
					texScale.x *= 0.25f;
					currBar.renderer.material.mainTextureScale = texScale;
					
					bars.Add (currBar);
					
					Vector3 scale = currBar.transform.localScale;
					
					scale.x = 3.14f;
					
					scale.z = scaleLerp;
					
					currBar.transform.localScale = scale;
				}
				
				pos = current.transform.position;
				pos.y -= 0.25f;
				
				barExists = false;
				foreach(GameObject bar in bars){
					// …and an unturned bar only when no existing bar shares their z position, so
					// each row and column line is drawn once.
					if(bar.transform.position.z == pos.z){
						barExists = true;
					}
				}
				
				if(!barExists){
					pos.x = barXPos;
					
					GameObject currBar2 = ((GameObject)MonoBehaviour.Instantiate (m_attackComboBar, pos, Quaternion.identity));
					
					bars.Add (currBar2);
					
					Vector3 scale = currBar2.transform.localScale;
					
					scale.x = barSizeX;
					
					scale.z = scaleLerp;
					
					currBar2.transform.localScale = scale;
				}
			}
		}
		
		// Dark glow lines mark an enemy combo.
		if (isEnemyCombo) {
			foreach(GameObject bar in bars){
				bar.renderer.material = m_glowLines_Dark;
			}
		}
	}


	public void AnimEventAttackCombo ()
	{
	}

	/// <summary>
	/// Turns the player's selection into an attack token: the last selected token is retyped into
	/// the character's attack token and dropped from the selection, and every earlier one plays its
	/// level-up effect and is blanked.
	/// </summary>
	public void CreateAttackToken (Actor thisChar)
	{
		Token attackToken = thisChar.attackToken;
		
		List<Token> tokens =  m_gameManager.selectedTokens;
		
		for (int i = 0; i < tokens.Count; i++) {
			Token currToken = tokens [i];
			
			// Removing the last entry here also ends the loop, because i then equals the shortened
			// count.
			if (i == (tokens.Count - 1)) {
				currToken.ReType (attackToken, thisChar);
				tokens.RemoveAt (tokens.Count - 1);
			} else {
				currToken.PlayLevelUpFX ();
				
				currToken.SetBlank ();
			}
		}

		// Picks a random combo sound; the array must not be empty.
		int index = Random.Range(0, m_audioCombo.Length);

		AudioClip combo = m_audioCombo[index];

		AudioManager.m_audioManager.PlaySFX (combo);



	}

	/// <summary>
	/// Returns tokens to the pool by id. Each one is dropped from the player's selection if
	/// present, with the line redrawn, then removed from the board, deactivated and parked
	/// off-screen.
	/// </summary>
	public void SendTokensToPool (List<Token> deadTokens)
	{
		
		for (int i = 0; i < deadTokens.Count; i++) {
			
			int id = deadTokens [i].id;
			
			ReadOnlyCollection<Token> list = m_puzzleTokenBoard.Tokens;
			
			for (int j = 0; j < list.Count; j++) {
				
				if (id == list [j].id) {
					
					Token token = list [j];

					// Blank tokens skip the selection scan.
					if(token.type!=Token.TokenType.Blank){

						List<Token> tokens = m_gameManager.selectedTokens;
						for (int k =0; k < tokens.Count; k ++){
							Token currToken = tokens[k];
							if(currToken.id == token.id){
								tokens.RemoveAt(k);
								m_gameManager.ClearLine();
								m_gameManager.DrawLine();
								break;
							}
						}
					}
					// Removing the token changes the board list, so the inner loop is forced to
					// end below.
					m_puzzleTokenBoard.RemoveToken (token);
					
					token.Deactivate ();
					
					token.gameObject.transform.position = (Vector3.one * 20);
					
					// An inactive GameObject marks the token as free for GetTokenFromPool.
					token.gameObject.active = false;
					
					j = m_puzzleTokenBoard.Tokens.Count;
				
				}
			}
		}
	}


	public void SpawnEnemies ()
	{
		

	}

	/// <summary>
	/// Reads a level from a Resources binary: four header bytes that must match fixed characters, a
	/// 4-byte version that must equal VERSION_NUMBER, then one token type per byte. It returns null
	/// for a missing file or a bad header.
	/// </summary>
	public Queue<EditorTokenType> LoadLevel (string filename)
	{

		TextAsset file = (TextAsset)Resources.Load (filename);
		
		
		if (file == null) {
			return null;
		}
		
		Queue<EditorTokenType> tokens = null;

		using (MemoryStream stream = new MemoryStream(file.bytes)) {
			using (BinaryReader reader = new BinaryReader(stream)) {
			
				byte[] magic = reader.ReadBytes(4);
				// The file must start with the ASCII bytes D, H, C and R in that order.
				if (magic [0] != 'D' || magic [1] != 'H' || magic [2] != 'C' || magic [3] != 'R') {
					return null;
				}
				
				uint version = reader.ReadUInt32 ();
				if (version != VERSION_NUMBER) {
					return null;
				}

				tokens = new Queue<EditorTokenType>();

			// We're removing the magic number, version number, and token type look
			// up, because we don't need that for the non-editor version of this game.
			// We just have a stream of EditorTokenTypes.
				for ( int i = 8; i < stream.Length; ++i ) {
					// The reader advances by itself; i only counts the bytes left after the 8-byte
					// header, so each remaining byte becomes one queued token type in file order.
					EditorTokenType tokenType = (EditorTokenType) reader.ReadByte();
					tokens.Enqueue ( tokenType );
				}
				reader.Close();
			}
		}


		// Frees the loaded TextAsset and any other unreferenced assets.
		Resources.UnloadUnusedAssets ();



		return tokens;
	}


	/// <summary>
	/// Spawns a first column only if m_dungeonRun has entries.
	/// </summary>
	public	void StartEncounter ()
	{



		if (m_dungeonRun.Count > 0) {

			SpawnTokens (0);
		}
	}

	public void EndEncounter ()
	{
		
	}

	/// <summary>
	/// Applies a state change with side effects for entering bonus mode and for going back from
	/// bonus to normal; every other change only stores the new state.
	/// </summary>
	public void ChangePuzzleState (PuzzleState newState)
	{
		
		PuzzleState oldState = m_puzzleState;
		
		m_puzzleState = newState;
		
		if (m_puzzleState == PuzzleState.BonusMode) {


			// Ending the special with true stops EndSpecial from switching back to NormalMode in
			// the middle of this change.
			if(oldState == PuzzleState.SpecialMode){

				//if we skip over the clearing of the board, make sure the board has no tokens left
				EndSpecial(true);

			}

			// With the default 1 and 5 this gives a bonus speed of 3.4.
			m_currentScrollSpeed = Mathf.Lerp(m_minScrollSpeed, m_maxScrollSpeed, 0.6f);
			
			ManageXPTokens (true);

			// Spawns a column at once so the board refills without waiting for the spacer.
			SpawnTokens (0);
			
			m_bonusModeTimer = m_bonusModeLength;
			
		} else if (m_puzzleState == PuzzleState.NormalMode && oldState == PuzzleState.BonusMode) {

			// Leaving bonus mode drops the selection, empties the XP list, parks the board without
			// effects and restarts the encounter.
			m_gameManager.ClearSelection ();
			
			ManageXPTokens (false);
			
			ClearBoard (false);

			StartEncounter ();
		}

	}

	/// <summary>
	/// Asks every board token owned by the given actor, matched by entity number, to re-check that
	/// actor's state; tokens without an owner are skipped.
	/// </summary>
	public void ChangeTokenState (Actor thisChar)
	{
		
		foreach (Token token in m_puzzleTokenBoard.Tokens) {
			if(token.myChar!=null){
				if (token.myChar.entityNum == thisChar.entityNum) {
					token.CheckCharState ();
				}
			}
			
		}
	}

	/// <summary>
	/// Per-frame board step: sends queued enemy attacks, scrolls tokens, handles tokens that pass
	/// the board end, moves the spacer, spawns new columns and counts down bonus time.
	/// </summary>
	public void UpdateBoard ()
	{
		
		// The queue pops one attack only while the timer rests at m_attackQTime. Each pop pushes
		// the timer up by that value; it counts back down and is snapped back to it, so queued
		// attacks are sent m_attackQTime apart.
		if (m_attackQ.Count > 0 && m_attackQTimer == m_attackQTime) {

			Attack attack = m_attackQ [0];
			
			m_attackQ.RemoveAt (0);
			m_attackQTimer += m_attackQTime;
			
			if (attack.enemyAttack && !attack.specialAttack) {

				m_gameManager.EnemyAttack (attack.m_attacker, attack.m_target);
				
				
			} else if (attack.enemyAttack && attack.specialAttack) {
			}
		} else if (m_attackQTimer != m_attackQTime) {
			
			m_attackQTimer -= Time.deltaTime;
			
			if (m_attackQTimer < m_attackQTime) {
				m_attackQTimer = m_attackQTime;
			}
		}
		
		List<Token> deadTokens = new List<Token> ();
		
		ReadOnlyCollection<Token> tokenList = m_puzzleTokenBoard.Tokens;
		
		// Frame distance that every token and the spacer move this frame.
		float scrollSpeed  = m_currentScrollSpeed * Time.deltaTime;

		//if this is our special fairy force do half scroll speed
		if(m_puzzleState == PuzzleState.SpecialMode && m_currentSpecial.tag == "MageSpecial01"){
			scrollSpeed *= 0.4f;
		}

		// In the Hold state nothing scrolls and the token loop below is skipped.
		if(TutorialManager.m_gameManager.gameState == TutorialManager.GameState.Hold){

			scrollSpeed = 0;
		}

		//reduce scroll speed if we're on puzzle 1
		if(TutorialManager.m_gameManager.tutorialPhase == TutorialManager.TutorialPhase.Battle01){
			scrollSpeed *= 0.75f;
		}

		if (tokenList.Count > 0 && TutorialManager.m_gameManager.gameState != TutorialManager.GameState.Hold) {
			foreach (Token token in tokenList) {

				
				// Scroll moves the token and returns its new x, which is compared against the
				// board end.
				float currentX = token.Scroll (scrollSpeed);
				
				if (currentX <= (m_boardEnd.position.x)) {

					// A token that cannot move pauses the pattern; in the listed tutorial phases
					// it reopens input for the player, in other phases the tutorial animation
					// resumes.
					if (!token.m_canMove) {
						TutorialManager.m_gameManager.AnimEvent_PausePattern ();

						if(TutorialManager.m_gameManager.tutorialPhase == TutorialManager.TutorialPhase.CrossAlignment01 ||
						   TutorialManager.m_gameManager.tutorialPhase == TutorialManager.TutorialPhase.CrossAlignment02 ||
						   TutorialManager.m_gameManager.tutorialPhase == TutorialManager.TutorialPhase.Chargers01 || 
						   TutorialManager.m_gameManager.tutorialPhase == TutorialManager.TutorialPhase.Chargers02 ||
						   TutorialManager.m_gameManager.tutorialPhase == TutorialManager.TutorialPhase.XP01 ||
						   TutorialManager.m_gameManager.tutorialPhase == TutorialManager.TutorialPhase.AdvancedTokens){

							if(TutorialManager.m_gameManager.tutorialPhase == TutorialManager.TutorialPhase.AdvancedTokens)
							{
								TutorialManager.m_gameManager.AnimEvent_AcceptInput();
								TutorialManager.m_gameManager.AnimEvent_CanTouch();

							} else {
							//suspend scrolling animation if we're in certain tutorial phases
							TutorialManager.m_gameManager.AnimEvent_AcceptPuzzleInput();
							TutorialManager.m_gameManager.AnimEvent_CanTouch();
							}
						} else {
							TutorialManager.m_gameManager.AnimEvent_ResumeAnimTime ();
						}

						//for combat tutorial 0, make sure our tokens can move
						if(TutorialManager.m_gameManager.tutorialPhase == TutorialManager.TutorialPhase.Chargers01){
							TutorialManager.m_gameManager.canMoveTokens = true;
						}
					} else if (token.type == Token.TokenType.Enemy || 
					           token.type == Token.TokenType.EnemySpecial ||
					           ( token.type == Token.TokenType.ArcherBase && token.isPlayerBaseSkull )|| 
					           ( token.type == Token.TokenType.FighterBase && token.isPlayerBaseSkull )|| 
					           ( token.type == Token.TokenType.HealerBase && token.isPlayerBaseSkull )|| 
					           ( token.type == Token.TokenType.MageBase && token.isPlayerBaseSkull )||
					           token.type == Token.TokenType.ArcherSkull ||
					           token.type == Token.TokenType.FighterSkull ||
					           token.type == Token.TokenType.HealerSkull ||
					           token.type == Token.TokenType.MageSkull
					           ) {


						// Enemy-side tokens reaching the end play a random strike sound.
						int index = Random.Range (0, m_audioEnemyStrike.Length);
						
						AudioClip strikeSfx = m_audioEnemyStrike [index];
						
						AudioManager.m_audioManager.PlaySFX (strikeSfx);


						if(token.type!= Token.TokenType.EnemySpecial)
						{
							// Starts the enemy combo and returns, so tokens that passed the end
							// earlier in this loop wait for a later frame to be pooled, and this
							// frame neither moves the spacer nor spawns.
							StartEnemyAttackCombo (token);

							//we need this one for the skul tutorials, so they can move onto the next phase
							if(TutorialManager.m_gameManager.tutorialPhase == TutorialManager.TutorialPhase.Skulls01){

								m_skullsSpawned++;

								if(m_skullsSpawned >= 4){
									TutorialManager.m_gameManager.acceptPuzzleInput = false;
									TutorialManager.m_gameManager.tutorialPhase = TutorialManager.TutorialPhase.CrossAlignment01;
									TutorialManager.m_gameManager.AnimEvent_DestroyMessage();
									TutorialManager.m_gameManager.AnimEvent_ResumeAnimTime();

								}
							}

							return;
						} else if (token.type == Token.TokenType.EnemySpecial){


							// An enemy special runs haste only for the Haste type; it falls
							// through and is pooled like the others.
							if(token.m_specialType == Token.SpecialType.Haste){
								DoHaste(true);
							} else if(token.m_specialType == Token.SpecialType.CriticalStrike || token.m_specialType == Token.SpecialType.Bomb){
								//do nothing
							}


						} 



					} else if (token.type != Token.TokenType.Blank) {
						//only play the splat fx when token is not blank when it goes off the board
						//this prevents odd splat effects from appearing when a blank goes off the board too
						int row = token.row;
						
						// Other non-blank tokens play the end animation of their row with the
						// token's mesh and the shared end material.
						Transform tokenEndAnim = m_tokenEndAnims [row];
						
						MeshFilter meshFilter = tokenEndAnim.GetComponent<MeshFilter>();
						
						meshFilter.mesh = token.m_renderer.mesh;
						
						if (meshFilter.renderer.material != m_tokenEndMaterial) {
							meshFilter.renderer.material = m_tokenEndMaterial;
						}
						
						tokenEndAnim.animation.Stop ();
						
						tokenEndAnim.animation.Play ("TokenEnd");
					}
					
					
					// Every token past the end is pooled after the loop, not inside it, so the
					// collection being iterated is not changed during the foreach.
					deadTokens.Add (token);
				}
			}
			
			if (deadTokens.Count > 0) {
				SendTokensToPool (deadTokens);
			}
		}
		
		// The spacer tracks scroll distance since the last column spawned.
		Vector3 dPos = m_tokenSpacer.position;
		
		dPos.x -= scrollSpeed;
		
		m_tokenSpacer.position = dPos;
		
		Vector3 newPosDist = (m_tokenSpawns [0].position - dPos);

		float sqrMag = newPosDist.sqrMagnitude;

		// Once the spacer is more than one unit from the first spawn point, a new column spawns in
		// normal mode or in bonus mode with time left; SpawnTokens puts the spacer back.
		if (sqrMag > 1f) {
			
			if (m_puzzleState == PuzzleState.NormalMode || 
			   (m_puzzleState == PuzzleState.BonusMode && m_bonusModeTimer > 0)) {

				SpawnTokens (newPosDist.magnitude - 1f);
			}
		}
		
		if (m_puzzleState == PuzzleState.BonusMode) {
			if (m_bonusModeTimer != 0) {
				m_bonusModeTimer -= Time.deltaTime;
			}
			
			if (m_bonusModeTimer < 0) {
				m_bonusModeTimer = 0;
			}
		}
	}

	/// <summary>
	/// With false, tokens are parked and the board emptied at once; with true a destroy collider at
	/// the board end plays the destruction effect for non-blank tokens.
	/// </summary>
	public void ClearBoard (bool playDestroy)
	{
		
		if (!playDestroy) {
			foreach (Token token in m_puzzleTokenBoard.Tokens) {
				token.Deactivate ();
				token.gameObject.transform.position = (Vector3.one * 20);
				token.gameObject.active = false;
			}
			
			
			m_puzzleTokenBoard.Clear ();
		} else {


			//call destroy with id again, because this will make them go explode and go back to pool, as opposed to return to a pool

			List<int> destroyedIds = new List<int>();

			foreach(Token token in m_puzzleTokenBoard.Tokens){
				if(token.type!=Token.TokenType.Blank){
					destroyedIds.Add (token.id);
				}
			}
			GameObject destroyCollider =((GameObject) Instantiate (m_tokenDestroyCollider, m_boardEnd.transform.position, m_tokenDestroyCollider.transform.rotation));
			TokenDestroyCollider dColl = destroyCollider.GetComponent<TokenDestroyCollider>();
			// Full-board destroy with no shake and normal time scale.
			dColl.Initiate(destroyedIds, true, 0, 1);
			dColl.isTutorial = true;
			destroyCollider.animation.Play();

		}
	}


	/// <summary>
	/// Creates one token per spawn point, giving each a new id, its spawn index as row and the
	/// current column, then resets the spacer and advances the column.
	/// </summary>
	private void SpawnTokens (float spawnOffset)
	{
		
		//move spawner back to centre ready to re-spawn when we hit the magic number

		m_tokenSpacer.position = m_tokenSpawns [0].position;
		
		
		
		// Collects the new column; nothing reads the list after this method.
		List<Token> tokens = new List<Token> ();
		
		for (int j = 0; j < m_tokenSpawns.Length; j++) {
			
			Vector3 tokenSpawn = m_tokenSpawns [j].position;

			tokenSpawn.x += (spawnOffset);
			
			// Each token spawns at its spawn point's own position.
			Token token = NewToken (m_tokenSpawns [j].position, m_currentID, j, m_currentColumn);
			
			tokens.Add (token);
			m_puzzleTokenBoard.AddToken (token);

			
			m_currentID++;
		}
		
		m_currentColumn++;

	}
	
	/// <summary>
	/// Builds one pooled token whose type comes from the next pattern value: 99 gives a pause
	/// token, 0 or any state other than NormalMode gives a blank token with no owner, and other
	/// values go to TutorialManager.GetToken.
	/// </summary>
	private Token NewToken (Vector3 position, int id, int row, int col)
	{
		Actor activeChar = null;
		
		Token typeOfToken = m_blankToken;
		
		int tokenType = -1;
		
			
		// The pattern advances even outside NormalMode, so the pattern stays aligned with the
		// columns.
		tokenType = GetPatternValue ();

			if (m_puzzleState == PuzzleState.NormalMode) {
				
				if (tokenType == 99) {
					
					typeOfToken = m_pauseScrolling;
					
				} else if (tokenType != 0) {
					
					typeOfToken = TutorialManager.m_gameManager.GetToken (tokenType);
				
					//set the character for the token
					
					if (tokenType == 2 || tokenType == 22 || tokenType == 222 || tokenType == 2222 || tokenType == 2220 || tokenType == 2221) {
						// Values built from 2 (2, 22, 222, 2222, 2220, 2221) belong to the first
						// party member; the 3, 4 and 5 families map to the second, third and
						// fourth.
						List<Character> party = TutorialManager.m_gameManager.party;
						activeChar = party [0];
					} else if (tokenType == 3 || tokenType == 33 || tokenType == 333 || tokenType == 3333 || tokenType == 3330 || tokenType == 3331) {
						List<Character> party = TutorialManager.m_gameManager.party;
						activeChar = party [1];
						
					} else if (tokenType == 4 || tokenType == 44 || tokenType == 444 || tokenType == 4444 || tokenType == 4440 || tokenType == 4441) {
						List<Character> party = TutorialManager.m_gameManager.party;
						activeChar = party [2];
					} else if (tokenType == 5 || tokenType == 55 || tokenType == 555 || tokenType == 5555 || tokenType == 5550 || tokenType == 5551) {
						List<Character> party = TutorialManager.m_gameManager.party;
						activeChar = party [3];
					} else if (tokenType == 1) {
						// Value 1 is owned by the enemy.
						activeChar = TutorialManager.m_gameManager.enemy;
					} else { //if we're sending a special character just use the front character, since it does not have a tag (we also don't use it)
						// Any other non-zero value also uses the first party member.
						List<Character> party = TutorialManager.m_gameManager.party;
						activeChar = party [0];
					}
				}
				
			}

		// A pooled token is reused and reinitialised, so leftover state from its earlier use is
		// replaced here.
		Token token = GetTokenFromPool();
		
		token.tutorial = true;

		token.Initialize (typeOfToken, position, id, row, col, activeChar);
		
		m_puzzleTokenBoard.AddToken (token);
		
		return token;
	}



	/// <summary>
	/// Moves the pattern cursor back to its first column and row.
	/// </summary>
	public void ResetPattern(){
		m_currentPatternCol = 0;
		m_currentPatternRow = 0;
	}

	/// <summary>
	/// Returns the pattern value at the cursor, then advances row-first: after (column 2, row 3)
	/// comes (column 3, row 0), and the column wraps to 0 at the pattern length.
	/// </summary>
	public int GetPatternValue ()
	{
		int returnValue = m_currentPattern.GetValue (m_currentPatternCol, m_currentPatternRow);

		m_currentPatternRow++;
		
		if (m_currentPatternRow > 3) {
			m_currentPatternRow = 0;

			m_currentPatternCol++;

			if(m_currentPatternCol == m_currentPattern.m_pattern.Length){
				m_currentPatternCol = 0;
			}
		}

		return returnValue;
	}
	
	/// <summary>
	/// Starting adds 24 rounds of the four party members' XP tokens, 96 entries in all, each tagged
	/// with its owner; this needs at least four party members. Stopping empties the list.
	/// </summary>
	private void ManageXPTokens (bool start)
	{
		if(start){
			
			int numToAdd = 8;
			
			for(int i = 0; i < (numToAdd*3); i++){
				Token token1 = m_partyManager.partyList[0].XPToken;
				token1.myChar = m_partyManager.partyList[0];
				m_xpTokens.Add (token1);
				
				Token token2 = m_partyManager.partyList[1].XPToken;
				token2.myChar = m_partyManager.partyList[1];
				m_xpTokens.Add (token2);
				
				Token token3 = m_partyManager.partyList[2].XPToken;
				token3.myChar = m_partyManager.partyList[2];
				m_xpTokens.Add (token3);
				
				Token token4 = m_partyManager.partyList[3].XPToken;
				token4.myChar = m_partyManager.partyList[3];
				m_xpTokens.Add (token4);
			}

		} else {
			m_xpTokens.Clear();
		}
	}
	
	/// <summary>
	/// Passes the two tokens and a fixed third argument of 3 to the board's PathExists.
	/// </summary>
	public bool PathCheck (Token startToken, Token endToken)
	{
		return m_puzzleTokenBoard.PathExists (startToken, endToken, 3);
	}
	
	/// <summary>
	/// Enters special mode and instantiates the button's special ability, then starts the matching
	/// special animation on living party members of the button's class, chosen by the ability's
	/// tag.
	/// </summary>
	public void InitializeSpecial (Button thisButton)
	{
		// State changes first, so UpdateBoard's special-mode speed rule can see the new ability
		// from the next frame.
		m_puzzleManager.ChangePuzzleState (PuzzleState.SpecialMode);
		
		GameObject specialPrefab = ((GameObject)MonoBehaviour.Instantiate (thisButton.m_specialAbility, Vector3.zero, Quaternion.identity));
		
		m_currentSpecial = specialPrefab.GetComponent<SpecialAbility> ();
		
		m_currentSpecial.Initialize ();
		
		//set the appropriate animation for the character;  
		Character.Class classType = thisButton.m_class;
		
		List<Character> aliveChars = m_partyManager.livingPartyList;
		
		foreach (Character ch in aliveChars) {
			if (ch.myClass == classType) {
				
				if (classType == Character.Class.Fighter) {
					
					Fighter fighter = (Fighter)ch;
					
					if (m_currentSpecial.tag == "FighterSpecial01") {
						fighter.Special01 (true);
					} else if (m_currentSpecial.tag == "FighterSpecial02" || m_currentSpecial.tag == "FighterSpecial03") {
						fighter.Special02 (true);
					}
					
					// Only the first living fighter is started; archers, mages and healers of the
					// class are all started.
					break;
					
				} else if (classType == Character.Class.Archer) {
					
					Archer archer = (Archer)ch;
					
					archer.Special (true);
					
				} else if (classType == Character.Class.Mage) {
					Mage mage = (Mage)ch;
					
					if (m_currentSpecial.tag == "MageSpecial01") {
						mage.Special01 (true);
					} else if (m_currentSpecial.tag == "MageSpecial02") {
						mage.Special02 (true);
					} else if (m_currentSpecial.tag == "MageSpecial03") {
						mage.Special03 (true);
					}
				} else if (classType == Character.Class.Healer) {
					Healer healer = (Healer)ch;
					
					if (m_currentSpecial.tag == "HealerSpecial01") {
						healer.Special01 (true);
					} else if (m_currentSpecial.tag == "HealerSpecial02") {
						healer.Special02 (true);
					} else if (m_currentSpecial.tag == "HealerSpecial03") {
						healer.Special03 (true);
					}
				}
			}
		}
		
		// Abilities flagged to clear the board destroy its tokens with the full effect.
		if (m_currentSpecial.m_clearBoard) {
			
			m_puzzleManager.ClearBoard (true);
			
		}
	}
	
	/// <summary>
	/// Stops the special animations started by InitializeSpecial, ends and destroys the ability,
	/// and returns to NormalMode unless enemyDead is true.
	/// </summary>
	public void EndSpecial (bool enemyDead)
	{
		
		Character.Class classType = m_currentSpecial.m_class;

		List<Character> aliveChars = m_partyManager.livingPartyList;

		foreach (Character ch in aliveChars) {
			if (ch.myClass == classType) {
				
				if (classType == Character.Class.Fighter) {
					
					Fighter fighter = (Fighter)ch;
					
					if (m_currentSpecial.tag == "FighterSpecial01") {
						
						fighter.Special01 (false);
						
					} else if (m_currentSpecial.tag == "FighterSpecial02" || m_currentSpecial.tag == "FighterSpecial03") {
						
						fighter.Special02 (false);
						
					}
					
					
					break;
					
				} else if (classType == Character.Class.Archer) {
					
					
					Archer archer = (Archer)ch;
					
					archer.Special (false);
					
				} else if (classType == Character.Class.Mage) {
					Mage mage = (Mage)ch;
					
					if (m_currentSpecial.tag == "MageSpecial01") {
						mage.Special01 (false);
					} else if (m_currentSpecial.tag == "MageSpecial02") {
						mage.Special02 (false);
					} else if (m_currentSpecial.tag == "MageSpecial03") {
						mage.Special03 (false);
					}
				} else if (classType == Character.Class.Healer) {
					Healer healer = (Healer)ch;
					
					if (m_currentSpecial.tag == "HealerSpecial01") {
						healer.Special01 (false);
					} else if (m_currentSpecial.tag == "HealerSpecial02") {
						healer.Special02 (false);
					} else if (m_currentSpecial.tag == "HealerSpecial03") {
						healer.Special03 (false);
						
					}
				}
			}
		}


		// The ability is ended and destroyed only after the character animations are stopped,
		// because the tag checks above read it.
		m_currentSpecial.EndSpecial ();
		
		Destroy (m_currentSpecial.gameObject);
		
		m_currentSpecial = null;
		
		
		
		if (!enemyDead) {
			
			ChangePuzzleState (PuzzleState.NormalMode);
		} 
	}
	
	/// <summary>
	/// Reverses the selection's positions on the board by swapping pairs from both ends: [A, B, C,
	/// D] swaps A with D and B with C; the middle token of an odd list stays put.
	/// </summary>
	public void SwapTokens (List<Token> selectedTokens)
	{
		
		for (int i = 0, j = selectedTokens.Count - 1; i < j; i++, j--) {
			m_puzzleTokenBoard.SwapTokens (selectedTokens [i], selectedTokens [j]);
		}

		int index = UnityEngine.Random.Range (0, m_audioSwapToken.Length);
		
		AudioClip clip = m_audioSwapToken [index];
		
		AudioManager.m_audioManager.PlaySFX (clip);
	}
	
	public void DoHaste (bool startHaste)
	{
	}
	
	#endregion


	#region NestedClasses
	public enum PuzzleState
	{
		NormalMode = 0,
		BonusMode = 1,
		SpecialMode = 2,
		NoTokens = 3
	}

	#endregion
}
