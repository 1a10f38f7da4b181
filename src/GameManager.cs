/*
 * Runs the per-frame loop of a match-puzzle battle: each Update reads one touch from InputManager,
 * advances the board and encounter, turns drags and taps into token selections, swaps, combos and
 * special-skill activations, and handles pause input. GameManager sits between the party, puzzle,
 * encounter, menu, UI and audio managers, passing damage, healing and level-ups to them and
 * switching GameState, which also sets Time.timeScale and opens the pause and new-token menus.
 * Selection lives in m_selectedTokens and m_selectState, and ChangeSelectState turns a finished
 * gesture into a swap, a shatter, an adjacency search or a ComboManager combo. At the end of a run
 * GameOver stores progress in PlayerPrefs and GameStats and reports achievements through DalreDor
 * when the user is authenticated.
 */
using System.Collections.Generic;
using System;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// This is the main game engine.
/// It is responsible for relaying information and providing outputs.
/// It determines what On-Screen behavior should occur in response to your
/// touches, how much damage you deal, and how much damage you take.
/// 
/// </summary>
public class GameManager : MonoBehaviour {
	/// <summary>
	/// Paused, NewToken and Demo set Time.timeScale to 0 on entry and back to 1 on exit in
	/// ChangeGameState; Hold is set and cleared by animation events through AnimEventHold and
	/// blocks single-tap actions in ChangeSelectState.
	/// </summary>
	public enum GameState {
		Active,
		Paused,
		Hold,
		GameOver,
		Victory,
		NewToken,
        Demo
	}
	
	/// <summary>
	/// Inactive means no gesture is in progress and Swap means a touch is held on the board; Update
	/// moves between these two on touch start, drag and release.
	/// </summary>
	private enum SelectState {
		Inactive,
		Combo,
		Swap,
	}
	
	/// <summary>
	/// Escape resumes from Paused only when this is Pause, so the Bestiary page is not closed by
	/// Escape in Update.
	/// </summary>
	public enum PauseMenu {
		Pause,
		Bestiary
	}
	
	public enum Difficulty {
		Easy,
		Medium,
		Hard
	}
	public static Difficulty m_difficulty = Difficulty.Easy;
	
	public PartyManager m_partyManager;
	public PuzzleManager m_puzzleManager;
	public EncounterManager m_encounterManager;
	public MenuManager m_menuManager;
	public InputManager m_inputManager;
	public UIManager m_uiManager;
	public AudioManager m_audioManager;
	public BattleStartBanner m_battleBanner;
	
	/// <summary>
	/// Prefab spawned by ProcessCombo at the last selected token; its TokenDestroyCollider script
	/// is given the ids of the tokens to remove.
	/// </summary>
	public GameObject m_tokenDestroyCollider;
	public GameObject m_damageRoll, m_statusRoll;
	
	public Material m_comboMat, m_swapMat;
    public MeshRenderer m_poisonIcon_Enemy, m_armorPierceIcon_Enemy, m_weakIcon_Enemy;
	public GameObject m_settingsLoaderOBJ;
	/// <summary>
	/// Static instance set in Start, so it is null until this component's Start has run.
	/// </summary>
	public static GameManager m_gameManager;
    /// <summary>
    /// Moved to the drag hit point, with y flattened to 0, while swapping, and parked at (20, 20,
    /// 20) when no touch is active.
    /// </summary>
    public Transform m_fingerForce;
    /// <summary>
    /// Standalone-only marker under the mouse; its material shows the kind of token hovered and it
    /// is parked at (100, 100, 100) when no token is hit.
    /// </summary>
    public Transform m_mouseHighlight;
	
	public Transform m_lightningParticle;
	
	public Material m_mouseSelectCircle, m_mouseSelectDiamond, m_mouseSelectSquare, m_mouseSelectHex;
	
	//Audio Clips
	public AudioClip m_audioTokenSelect;
	public AudioClip m_audioBattleStart;
    public AudioClip m_audioBattleStartBoss;
	public AudioClip m_audioTransition;
	public AudioClip m_audioDissolve;
    public AudioClip m_audioDissolveBoss;
	public AudioClip m_audioPause;
	public AudioClip m_audioNewToken;
	/// <summary>
	/// Update plays m_audioSelect[selectedCount - 1], so with one token picked it uses index 0;
	/// LevelUp picks any m_audioLevelUp entry at random.
	/// </summary>
	public AudioClip[] m_audioLevelUp;
	public AudioClip[] m_audioSelect;
	
	//the state of the game
    public LineRenderer m_lineRenderer01, m_lineRenderer02;
    /// <summary>
    /// Three caps: 0 and 1 mark the ends of the first line, 2 marks the end of the second line and
    /// is parked at (20, 20, 20) when fewer than three tokens are selected.
    /// </summary>
    public Transform[] m_lineCaps;
	private Encounter m_currentEncounter;
	/// <summary>
	/// Starts at -1 so the first GetEntityNum call returns 0.
	/// </summary>
	private int m_currentEntityNum = -1;
	private GameState m_gameState;
	private SelectState m_selectState;
	/// <summary>
	/// The token that began the current drag; adjacency of a blank target is measured from its row
	/// and column.
	/// </summary>
	private Token m_lastSelected;
	private InputManager.ThisTouch currentTouch;
	/// <summary>
	/// When set, the next resolved release runs ProcessCombo and resets the flag first.
	/// </summary>
	private bool m_validComboSelected;
	/// <summary>
	/// Set once a drag has swapped a token into a blank; a one-token release with this set is not
	/// treated as a tap, and the next touch start resets it.
	/// </summary>
	private bool m_didMove;

	/// <summary>
	/// Set when any special skill is triggered; a victory with it still false reports IRONMAN.
	/// </summary>
	[SerializeThis] private bool m_usedSpecial;
    /// <summary>
    /// One flag per class for its level-3 special; when all four are set outside Endless,
    /// LIMITBREAK is reported and they reset.
    /// </summary>
    [SerializeThis] private bool m_usedFinalFighterSkill, m_usedFinalMageSkill, m_usedFinalHealerSkill, m_usedFinalArcherSkill;
    public GameState gameState
    {
        get { return m_gameState; }
        set { m_gameState = value; }
    }
    /// <summary>
    /// Given its back-reference to this manager in Start.
    /// </summary>
    private ComboManager m_comboManager = new ComboManager();
	private List<Token> m_selectedTokens = new List<Token>();
	
	[SerializeThis] private int m_highestLevel = 1;
	/// <summary>
	/// Seconds of play, counted in Update outside Paused and GameOver; GameOver divides it by 60
	/// and compares it with 40 minutes.
	/// </summary>
	[SerializeThis] private float m_gameTime;
	[SerializeThis] private int m_totalComboPoints;
	[SerializeThis] private int m_damageTaken;
	public List<Token> selectedTokens {
		get {
			return m_selectedTokens;
		}
	}
	
	private PauseMenu m_pauseMenu;
	public PauseMenu pauseMenu
	{
		get {
			return m_pauseMenu;
		}
		
		set {
			m_pauseMenu = value;
		}
	}
	
	/// <summary>
	/// State to return to when Paused, NewToken or Demo ends; ChangeGameState records it on
	/// entering those states.
	/// </summary>
	public GameState m_prePauseState;
	
	/// <summary>
	/// Passed to TokenDestroyCollider.Initiate by ProcessCombo.
	/// </summary>
	private float m_match3Jiggle = 250f;

    /// <summary>
    /// Achievement ids known to be done: filled in Start from the platform and extended by each
    /// report, so ReportAchievement skips ids already listed.
    /// </summary>
    private List<string> m_achievementList = new List<string>();
	
	public int highestLevel {
		get {
			return m_highestLevel;
		}
		
		set {
			m_highestLevel = value;
		}
	}

	public int totalComboPoints
	{
		get {
			return m_totalComboPoints;
		}
		
		set {
			m_totalComboPoints = value;
		}
	}
	
	public int damageTaken {
		get {
			return m_damageTaken;
		}
		
		set {
			m_damageTaken = value;
		}
	}
	
	public float gameTime {
		get {
			return m_gameTime;
		}
		
		set {
			m_gameTime = value;
		}
	}

	public bool usedSpecial
	{
		get { return m_usedSpecial; }
		set { m_usedSpecial = value; }
	}
    public bool usedFinalFighterSkill
    {
        get { return m_usedFinalFighterSkill; }
        set { m_usedFinalFighterSkill = value; }
    }
    public bool usedFinalMageSkill
    {
        get { return m_usedFinalMageSkill; }
        set { m_usedFinalMageSkill = value; }
    }
    public bool usedFinalHealerSkill
    {
        get { return m_usedFinalHealerSkill; }
        set { m_usedFinalHealerSkill = value; }
    }
    public bool usedFinalArcherSkill
    {
        get { return m_usedFinalArcherSkill; }
        set { m_usedFinalArcherSkill = value; }
    }
	
	/// <summary>
	/// Caps the frame rate at 60 and makes sure a SettingsLoader exists before anything reads it;
	/// SpawnSettingsLoader instantiates m_settingsLoaderOBJ, so the field is cleared only after
	/// that call.
	/// </summary>
	void Awake () {
        Application.targetFrameRate = 60;
        Screen.showCursor = true;

		if (SettingsLoader.m_settingsLoader == null)
		{
			SpawnSettingsLoader();
		}
		m_settingsLoaderOBJ = null;
		Debug.Log(SettingsLoader.m_settingsLoader.m_difficulty);
	}

	
	// Use this for initialization
	void Start () {
		// Either resumes a saved run or starts a new one. A resume happens only when a save exists
		// and difficulty is not Endless: the seed stored at run start is restored, the managers
		// are initialized before loadState so the loaded data has objects to fill, and audio,
		// background and UI are then set from the restored encounter number. Otherwise a new seed
		// is drawn from the clock and saved, background 0 is loaded and the intro transition
		// plays.
		m_gameManager = this;
		m_audioManager = AudioManager.m_audioManager;
		
		DHSave.GameState state = new DHSave.GameState();
		if(state.saveStateExists() && SettingsLoader.m_settingsLoader.m_difficulty != SettingsLoader.Difficulty.Endless)
		{
            UnityEngine.Random.seed = PlayerPrefs.GetInt("Seed");

			m_audioManager.Initialize();
			m_encounterManager.Initialize();
			m_partyManager.Initialize();
			m_puzzleManager.Initialize();
			
			state.loadState();
			
			m_audioManager.SetEncounter(m_puzzleManager.encounterNum);
			m_encounterManager.LoadBackgroundFromSavedGame(m_puzzleManager.encounterNum);
			m_uiManager.InitializeFromSavedGame(m_partyManager.livingPartyList);

            // A save made in normal mode replays the save transition; any other puzzle state
            // resumes as bonus mode with the run particles switched off and the spacer scrolling.
            if (m_puzzleManager.m_puzzleState == PuzzleManager.PuzzleState.NormalMode)
            {
                gameObject.animation.Play("SaveGameTransitionNormal");
            }
            else
            {
                foreach (ParticleToggle pSystem in m_partyManager.m_runParticles)
                {
                    pSystem.TogglePfxOFF(0);
                }

                m_puzzleManager.ChangePuzzleState(PuzzleManager.PuzzleState.BonusMode);
                m_puzzleManager.doScrollSpacer = true;
            }
		}
		else
		{
            // The absolute value of the clock ticks cast to int becomes the seed, stored under
            // Seed so a resumed game can restore the same value.
            int seed = Mathf.Abs((int)DateTime.Now.Ticks);
            UnityEngine.Random.seed = seed;
            Debug.Log("Random Seed = " + seed);
            PlayerPrefs.SetInt("Seed", seed);
            PlayerPrefs.Save();

			m_audioManager.Initialize();
			m_encounterManager.Initialize();
			m_encounterManager.LoadBackground(0);
			m_partyManager.Initialize();
			m_puzzleManager.Initialize();

			m_uiManager.Initialize(m_partyManager.livingPartyList);
			
			gameObject.animation.Play("IntroTransition");
		}		
		
		m_comboManager.gameManager = this;

        // Completed achievement ids are cached when the callback returns, so ReportAchievement can
        // skip them.
        if (DalreDor.Instance.IsUserAuthenticated())
        {
            DalreDor.Instance.LoadAchievements((IAchievement[] achievements) =>
            {
                if (achievements.Length > 0)
                {
                    foreach (IAchievement achievement in achievements)
                    {
                        m_achievementList.Add(achievement.id);
                    }
                }
            });
        }
	}
	
	/// <summary>
	/// Each call hands out the next number: 0, then 1, then 2 and so on.
	/// </summary>
	public int GetEntityNum()
	{
		m_currentEntityNum++;
		return m_currentEntityNum;
	}
	
	/// <summary>
	/// Each frame reads one touch, advances game time, updates encounter and board, turns touch
	/// phases into select-state changes, handles pause by Escape or the Pause object, updates the
	/// mouse highlight on Standalone and, while swapping, tracks the drag over buttons and tokens.
	/// </summary>
	void Update () {
		currentTouch = m_inputManager.GetInput();
        // Time.deltaTime is scaled, so while NewToken or Demo hold timeScale at 0 nothing is added
        // even though those states are not excluded here.
        if (m_gameState != GameState.Paused && m_gameState != GameState.GameOver)
        {
            m_gameTime += Time.deltaTime;
        }

        // Board and encounter stop after GameOver or Victory and while a special runs; the special
        // tagged MageSpecial01 is the one case that keeps them running beside its own update.
        if (m_gameState != GameState.GameOver &&
            m_gameState != GameState.Victory && 
            m_puzzleManager.puzzleState != PuzzleManager.PuzzleState.SpecialMode)
        {
			m_encounterManager.DoUpdate();
			m_puzzleManager.UpdateBoard();
		}
		else if (m_puzzleManager.puzzleState == PuzzleManager.PuzzleState.SpecialMode)
		{
			m_puzzleManager.currentSpecial.DoUpdate(currentTouch);
			
			if (m_puzzleManager.currentSpecial != null && m_puzzleManager.currentSpecial.tag == "MageSpecial01")
			{
				m_encounterManager.DoUpdate();
				m_puzzleManager.UpdateBoard();
			}
		}
		
		// Touches reach the board only outside special mode, or during MageSpecial01.
		bool canTouchBoard = true;
		if (m_puzzleManager.puzzleState == PuzzleManager.PuzzleState.SpecialMode)
		{
			if (m_puzzleManager.currentSpecial.gameObject.tag != "MageSpecial01")
			{
				canTouchBoard = false;
			}
		}

		if (currentTouch.touchPhase != InputManager.ThisTouch.Phase.Inactive &&
			canTouchBoard)
        {
			// Key shortcut: starting a touch within 100 pixels of the bottom-left corner while
			// holding Q and T in active normal play calls CharAttack for character 0 with modifier
			// 100000.
			if (currentTouch.touchPhase == InputManager.ThisTouch.Phase.Start &&
                currentTouch.currentPosition.x < 100f &&
                currentTouch.currentPosition.y < 100f &&
                m_gameState == GameState.Active &&
                m_puzzleManager.puzzleState == PuzzleManager.PuzzleState.NormalMode &&
                Input.GetKey(KeyCode.Q) &&
                Input.GetKey(KeyCode.T))
            {
                CharAttack(0, 100000);
			}

            // While not paused, a release with tokens selected ends the gesture through Inactive;
            // any other active phase enters Swap if not already there.
            if (m_gameState != GameState.Paused)
            {
                if (currentTouch.touchPhase == InputManager.ThisTouch.Phase.Start && m_didMove)
                {
                    m_didMove = false;
                }

                if (currentTouch.touchPhase == InputManager.ThisTouch.Phase.Released && m_selectedTokens.Count > 0)
                {
                    ChangeSelectState(SelectState.Inactive);
                }
                else if (m_selectState != SelectState.Swap)
                {
                    ChangeSelectState(SelectState.Swap);
                }
            }
		}
		else if (currentTouch.touchPhase == InputManager.ThisTouch.Phase.Inactive && m_selectState != SelectState.Inactive)
        {
			ChangeSelectState(SelectState.Inactive);
		} else if(currentTouch.touchPhase == InputManager.ThisTouch.Phase.Inactive && m_fingerForce.position != Vector3.one * 20)
        {
			m_fingerForce.position = Vector3.one * 20;
		}
		// Escape pauses from Active or Hold and resumes from the Pause page of Paused or from
		// NewToken; other states ignore it.
		if (Input.GetKeyUp(KeyCode.Escape))
        {
			if (m_gameState == GameState.Active || m_gameState == GameState.Hold)
            {
				ChangeGameState(GameState.Paused);
			}
            else if ((m_gameState == GameState.Paused && m_pauseMenu == PauseMenu.Pause) || m_gameState == GameState.NewToken)
            {
				ChangeGameState(m_prePauseState);
			}
		}
		// Releasing over an object tagged Pause pauses the game from Active or Hold.
		if (currentTouch.touchPhase == InputManager.ThisTouch.Phase.Released)
        {
			Ray ray = Camera.mainCamera.ScreenPointToRay(currentTouch.currentPosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit))
            {
				if (hit.transform.gameObject.tag == "Pause")
                {
                    if (m_gameState == GameState.Active || m_gameState == GameState.Hold)
                    {
                        ChangeGameState(GameState.Paused);
                    }
				}
			}
		}
		
		if (SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.Standalone)
		{
			if (m_mouseHighlight != null)
			{
				Ray ray = Camera.mainCamera.ScreenPointToRay(currentTouch.currentPosition);
				RaycastHit hitInfo;
				if (Physics.Raycast(ray, out hitInfo))
				{
					// The highlight shape follows the token: square for immovable or frozen,
					// diamond for attack, enemy or CursedStriker tokens, hex for enemy specials,
					// circle otherwise; the material is assigned only when the current one
					// differs.
					if (hitInfo.transform.gameObject.tag == "Token")
					{
						Token thisToken = (Token) hitInfo.transform.GetComponent("Token");
						
						Vector3 tokenPos = thisToken.m_renderer.transform.position;
						tokenPos.y = 0;
						m_mouseHighlight.position = tokenPos;
						
						if (!thisToken.m_canMove || thisToken.isFrozen)
						{
							if (m_mouseHighlight.renderer.material != m_mouseSelectSquare)
							{
								m_mouseHighlight.renderer.material = m_mouseSelectSquare;
							}
						} 
						else if (thisToken.isAttackToken || (thisToken.type == Token.TokenType.Enemy || thisToken.m_tokenStatType == GameStats.TokenStats.CursedStriker))
                        {
							if (m_mouseHighlight.renderer.material != m_mouseSelectDiamond)
							{
								m_mouseHighlight.renderer.material = m_mouseSelectDiamond;
							}
						}
                        else if (thisToken.type == Token.TokenType.EnemySpecial)
						{
							if (m_mouseHighlight.renderer.material != m_mouseSelectHex)
							{
								m_mouseHighlight.renderer.material = m_mouseSelectHex;
							}
						}
						else
						{
							if (m_mouseHighlight.renderer.material != m_mouseSelectCircle)
							{
								m_mouseHighlight.renderer.material = m_mouseSelectCircle;
							}
						}
					}
					else {
						m_mouseHighlight.position = Vector3.one * 100;
					}
				}
				else
				{
					m_mouseHighlight.position = Vector3.one * 100;
				}
			}
			
			// Reverts a closed-hand cursor to the pointing hand once the left button is released.
			if (Input.GetMouseButtonUp(0) &&
				UIManager.m_UIManager.m_cursorState == UIManager.CursorState.Hand_Close)
            {
				UIManager.m_UIManager.m_cursorState = UIManager.CursorState.Hand_Point;
                Cursor.SetCursor(UIManager.m_UIManager.m_handPoint, new Vector2(0, 16), GetPlatformCursorMode());

			}
		}

		if (m_selectState == SelectState.Swap && canTouchBoard)
        {
			Ray currentTouchRay = Camera.mainCamera.ScreenPointToRay(currentTouch.currentPosition);
			// While a token is held, the ray origin's z is clamped to 3.3 to 6.3; a touch whose
			// ray starts at z 7.0 is cast from 6.3 instead.
			if (currentTouchRay.origin.z > 6.3 && m_selectedTokens.Count > 0)
            {
				Vector3 newOrigin = currentTouchRay.origin; 
				newOrigin.z = 6.3f;
				currentTouchRay.origin = newOrigin;
			}
            else if (currentTouchRay.origin.z < 3.3 && m_selectedTokens.Count > 0)
            {
				Vector3 newOrigin = currentTouchRay.origin; 
				newOrigin.z = 3.3f;
				currentTouchRay.origin = newOrigin;
			}
			RaycastHit hitInfo;
			if(Physics.Raycast(currentTouchRay, out hitInfo))
            {
				Vector3 fingerPos = hitInfo.point;
				fingerPos.y = 0;
				m_fingerForce.position = fingerPos;

				// A button starts its special only when it is active, the game is Active in normal
				// mode, and a living party member of the button's class is neither frozen nor
				// silenced.
				if (hitInfo.transform.gameObject.tag == "Button")
                {
					Button thisButton = hitInfo.transform.GetComponent<Button>();
					if (thisButton.state == Button.ButtonState.Active &&
						m_gameState == GameState.Active && m_puzzleManager.puzzleState == PuzzleManager.PuzzleState.NormalMode)
                    {
                        // In encounter 23, while the first alive enemy plays its getReady
                        // animation, specials are held back.
                        bool waitingForInvulVolanos = false;
                        if(m_puzzleManager.encounterNum == 23 && m_puzzleManager.currentEncounter.aliveEnemyList.Count > 0)
                        {
                            Enemy theFinalBoss = m_puzzleManager.currentEncounter.aliveEnemyList[0];
                            if (theFinalBoss.animation.IsPlaying("getReady"))
                            {
                                waitingForInvulVolanos = true;
                            }
                        }
                        
						Character.Class buttonClass = thisButton.m_class;
						List<Character> partyList = m_partyManager.livingPartyList;
						foreach(Character character in partyList)
						{
							if (character.myClass == buttonClass && character.myState != Actor.State.Dead && character.currentStatus != Actor.StatusEffect.Freeze && character.currentStatus != Actor.StatusEffect.Silence && !waitingForInvulVolanos)
							{
								m_usedSpecial = true;

								m_uiManager.ActivateSpecial(thisButton);
								m_puzzleManager.InitializeSpecial(thisButton.m_specialAbility);

                                // Level-3 specials mark their class as used; once all four are
                                // marked outside Endless, LIMITBREAK is reported and the marks
                                // reset so the set can be collected again.
                                if (thisButton.m_skillLevel == 3)
                                {
                                    if (buttonClass == Character.Class.Fighter && !m_usedFinalFighterSkill)
                                    {
                                        m_usedFinalFighterSkill = true;
                                    }
                                    else if (buttonClass == Character.Class.Mage && !m_usedFinalMageSkill)
                                    {
                                        m_usedFinalMageSkill = true;
                                    }
                                    else if (buttonClass == Character.Class.Healer && !m_usedFinalHealerSkill)
                                    {
                                        m_usedFinalHealerSkill = true;
                                    }
                                    else if (buttonClass == Character.Class.Archer && !m_usedFinalArcherSkill)
                                    {
                                        m_usedFinalArcherSkill = true;
                                    }

                                    if (m_usedFinalFighterSkill && m_usedFinalMageSkill && m_usedFinalHealerSkill && m_usedFinalArcherSkill && SettingsLoader.m_settingsLoader.m_difficulty != SettingsLoader.Difficulty.Endless)
                                    {
                                        ReportAchievement(DHAchievements.LIMITBREAK);
                                        m_usedFinalFighterSkill = false;
                                        m_usedFinalMageSkill = false;
                                        m_usedFinalHealerSkill = false;
                                        m_usedFinalArcherSkill = false;
                                    }
                                }
							}
						}
					}
				}
				else if (hitInfo.transform.gameObject.tag == "Token")
                {
					Token thisToken = (Token) hitInfo.transform.gameObject.GetComponent("Token");
					bool tokenIsInCombo = thisToken.partOfCombo;
					
					// Tokens already in a combo are ignored, and at most three can be in the list.
					if (m_selectedTokens.Count < 3 && !tokenIsInCombo)
                    {
						bool isAdjacent = false;
						
						// Dragging the one held token onto a blank is accepted when the blank is
						// an orthogonal neighbour of m_lastSelected or PathCheck finds a path, and
						// the held token can move. For a held token at row 2, col 3, the cells row
						// 2 col 4 and row 3 col 3 qualify but row 3 col 4 does not. Re-entering
						// Swap makes ChangeSelectState swap and drop the blank, leaving the held
						// token for further drags.
						if (m_selectedTokens.Count == 1 && thisToken.type == Token.TokenType.Blank)
                        {
							Token previousToken = m_selectedTokens[0];
							bool pathBetweenTokens = m_puzzleManager.PathCheck(previousToken, thisToken);
							
							int thisCol = thisToken.col;
							int prevCol = m_lastSelected.col;
							int thisRow = thisToken.row;
							int prevRow = m_lastSelected.row;
							
							if((thisCol == prevCol && (thisRow == prevRow + 1 || thisRow == prevRow - 1)) ||
								(thisRow == prevRow && (thisCol == prevCol + 1 || thisCol == prevCol - 1)))
							{
								isAdjacent = true;
							}

							if (isAdjacent || pathBetweenTokens)
                            {
								if (previousToken.m_canMove)
								{
									m_didMove = true;
									m_selectedTokens.Add(thisToken);
									ChangeSelectState(SelectState.Swap);
								}
							}
						}
                        else if (m_selectedTokens.Count == 0 && thisToken.type != Token.TokenType.Blank)
                        {
							if (thisToken.myChar.currentStatus != Actor.StatusEffect.Freeze)
							{
								m_selectedTokens.Add(thisToken);
								
								thisToken.ChangeSelectState(Token.SelectState.Selected);
								m_lastSelected = thisToken;
								m_audioManager.PlaySFX(m_audioSelect[m_selectedTokens.Count-1]);
							}
						}
					}
				}
			}
			else if (SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.Standalone &&
				currentTouch.touchPhase == InputManager.ThisTouch.Phase.Inactive)
	        {
	            // With no ray hit on Standalone and no touch active, the cursor is reset to the
	            // pointing hand with hotspot (0, 16).
	            Cursor.SetCursor(UIManager.m_UIManager.m_handPoint, new Vector2(0, 16), GetPlatformCursorMode());
			}

			// Lines are redrawn every frame while swapping with anything selected; DrawLine draws
			// nothing for a single token.
			if (m_selectedTokens.Count > 0) {
				DrawLine();
			}
		}
	}
	
	/// <summary>
	/// Applies the entry effects of the new state first, then the exit effects of the previous one.
	/// Entering Paused, NewToken or Demo saves the previous state in m_prePauseState and sets
	/// timeScale to 0; leaving them sets it back to 1, unpauses music and closes their menu where
	/// they have one. GameOver clears the board and notifies every alive enemy of
	/// m_currentEncounter, so SetEncounter must have been called before.
	/// </summary>
	public void ChangeGameState(GameState newState)
	{
		GameState previousState = m_gameState;
		m_gameState = newState;
		if (newState == GameState.Paused) {
			m_prePauseState = previousState;

			Time.timeScale = 0;
			audio.Stop();
			audio.PlayOneShot(m_audioPause);
			m_menuManager.CallMenu( MenuManager.MenuScreen.Pause);
			AudioManager.m_audioManager.PauseMusic();
            AudioManager.m_audioManager.SubdueMusicVolume(0.25f);
            Resources.UnloadUnusedAssets();
		} else if (newState == GameState.NewToken) {
			m_prePauseState = previousState;
			
			Time.timeScale = 0;
			AudioManager.m_audioManager.PauseMusic();
            AudioManager.m_audioManager.SubdueMusicVolume(0.25f);
			m_menuManager.CallMenu(MenuManager.MenuScreen.NewToken);
			audio.PlayOneShot(m_audioNewToken);
		} else if (newState == GameState.GameOver) {
			m_menuManager.CallMenu(MenuManager.MenuScreen.GameOver);
			m_audioManager.GameOver();
			
			m_puzzleManager.ClearBoard(true);
			List<Enemy> enemies = m_currentEncounter.aliveEnemyList;
			foreach (Enemy enemy in enemies) {
				enemy.GameOver();
			}
		} else if (newState == GameState.Victory) {
			m_menuManager.CallMenu(MenuManager.MenuScreen.Victory);
		} else if (newState == GameState.Demo) {
			m_prePauseState = previousState;
			
			Time.timeScale = 0;
			audio.Stop();
			AudioManager.m_audioManager.PauseMusic();
		}
		if (previousState == GameState.Paused) {
			m_menuManager.DestroyMenu(MenuManager.MenuScreen.Pause);
			Time.timeScale = 1;
			AudioManager.m_audioManager.UnPauseMusic();
            AudioManager.m_audioManager.SubdueMusicVolume(1);
			audio.Play();
		} else if (previousState == GameState.NewToken) {
			Time.timeScale = 1;
			AudioManager.m_audioManager.UnPauseMusic();
            AudioManager.m_audioManager.SubdueMusicVolume(1);
			m_menuManager.DestroyMenu(MenuManager.MenuScreen.NewToken);
		} else if (previousState == GameState.Demo) {
			Time.timeScale = 1;
			AudioManager.m_audioManager.UnPauseMusic();
			audio.Play();
		}
	}
	
	/// <summary>
	/// Every selected token is stopped and unselected first, then the transition decides what the
	/// gesture did: Swap to Swap with a selection swaps the tokens on the board and keeps only the
	/// non-blank ones, while a move to Inactive resolves the gesture and then empties the selection
	/// and lines.
	/// </summary>
	private void ChangeSelectState(SelectState newState)
	{
		SelectState previousSelectState = m_selectState;
		m_selectState = newState;
		
		for(int i = 0; i < m_selectedTokens.Count; i++)
		{
			Token thisToken = m_selectedTokens[i];
			if (thisToken.gameObject.animation.isPlaying)
			{
				thisToken.gameObject.animation.Stop();
			}
			
			thisToken.ChangeSelectState(Token.SelectState.Unselected);
		}
		if (newState == SelectState.Swap && previousSelectState == SelectState.Swap && m_selectedTokens.Count > 0)
        {
			m_puzzleManager.SwapTokens(m_selectedTokens);
			
			// Copied first because m_selectedTokens is cleared and refilled; for example [A,
			// blank] after SwapTokens becomes [A].
			List<Token> blankRemovedList = new List<Token>(m_selectedTokens);
			m_selectedTokens.Clear();
			foreach(Token nonBlankToken in blankRemovedList)
			{
				if (nonBlankToken.type != Token.TokenType.Blank)
				{
					m_selectedTokens.Add(nonBlankToken);
				}
			}
		}
        else if (newState == SelectState.Inactive && m_selectedTokens.Count > 0)
        {
			// A plain tap: one token, no swap during the touch, not in Hold. The release point is
			// raycast again and the tap counts only if it lands on the token with the same id.
			if (m_selectedTokens.Count == 1 && !m_didMove && m_gameState != GameState.Hold)
            {
				Token tapToken = m_selectedTokens[0];
				
				bool tokenIsSelected = false;
				Ray ray = Camera.mainCamera.ScreenPointToRay(currentTouch.currentPosition);
				RaycastHit hitInfo;
				if(Physics.Raycast(ray, out hitInfo))
                {
					if (hitInfo.transform.gameObject.tag == "Token")
                    {
						Token touchToken = (Token) hitInfo.transform.gameObject.GetComponent("Token");
						if (touchToken.id == tapToken.id)
						{
							tokenIsSelected = true;
						}
					}
				}
				
				// Tapping a shattered, unfrozen, non-blank token breaks it: a shatter effect
				// chosen by the owning character's class (index 0 for fighter and any other class,
				// 1 mage, 2 healer, 3 archer) is spawned 0.2 above it and the token is set blank.
				if (tokenIsSelected && tapToken.myState == Token.TokenState.Shattered && !tapToken.isFrozen && tapToken.type != Token.TokenType.Blank)
                {
                    int charEntityNum = tapToken.myChar.entityNum;
                    foreach (Character thisChar in PartyManager.m_partyManager.partyList)
                    {
                        if (thisChar.entityNum == charEntityNum)
                        {
                            GameObject shatterParticle = PuzzleManager.m_puzzleManager.m_shatterParticles[0];
                            if (thisChar.myClass == Character.Class.Mage)
                            {
                                shatterParticle = PuzzleManager.m_puzzleManager.m_shatterParticles[1];
                            }
                            else if (thisChar.myClass == Character.Class.Healer)
                            {
                                shatterParticle = PuzzleManager.m_puzzleManager.m_shatterParticles[2];
                            }
                            if (thisChar.myClass == Character.Class.Archer)
                            {
                                shatterParticle = PuzzleManager.m_puzzleManager.m_shatterParticles[3];
                            }

                            if (tapToken.isAttackToken)
                            {
                                tapToken.doGlassShatter = true;
                            }
                            tapToken.doBreak = true;
                            Vector3 shatteredTokenPos = tapToken.m_renderer.transform.position;
                            shatteredTokenPos.y += 0.2f;
                            Instantiate(shatterParticle, shatteredTokenPos, shatterParticle.transform.rotation);
                            tapToken.SetBlank();
                            break;
                        }
                    }
				}
                else
                {
					// Base, player skull, XP and attack tokens that are not enemy tokens look for
					// same-type neighbours through CheckForAdjacency; other tapped tokens go
					// straight to ProcessCombo.
					if ((tapToken.isBaseToken || tapToken.isPlayerBaseSkull || tapToken.isXPToken || tapToken.isAttackToken) &&
						(tapToken.type != Token.TokenType.Enemy && tapToken.type != Token.TokenType.EnemyBase) &&
                        tokenIsSelected)
                    {
						CheckForAdjacency();
					}
                    else if (tokenIsSelected)
                    {
						ProcessCombo();
					}
				}
			}
            else if (m_validComboSelected)
            {
				m_validComboSelected = false;
				ProcessCombo();
			}
            else if (previousSelectState == SelectState.Swap && m_selectedTokens.Count > 1)
            {
				bool atLeastOneBlank = false;
				foreach(Token thisToken in m_selectedTokens)
				{
					if (thisToken.type == Token.TokenType.Blank)
					{
						atLeastOneBlank = true;
					}
				}
				if (atLeastOneBlank)
				{
					m_puzzleManager.SwapTokens(m_selectedTokens);	
				}
			}
			else if (m_gameState == GameState.Hold)
            {
				for(int i = 0; i < m_selectedTokens.Count; i++)
				{
					Token thisToken = m_selectedTokens[i];
					if (thisToken.gameObject.animation.isPlaying)
					{
						thisToken.gameObject.animation.Stop();
					}					
					thisToken.ChangeSelectState(Token.SelectState.Unselected);
				}
			}
			// Reached for every resolved gesture, so the selection and lines are empty afterwards.
			m_selectedTokens.Clear();
			ClearLine();
		}
	}

    /// <summary>
    /// Reports 100 percent progress for an achievement when the user is authenticated and it is not
    /// known to be complete. The local list is checked first, then the platform's achievements are
    /// loaded and a completed match sets the flag. If the flag is still false at the final check,
    /// progress is reported and the id is added to the list, so a later call with the same id in
    /// this session does nothing.
    /// </summary>
    public void ReportAchievement(string achievementId)
    {
        double percent = 100;
        bool alreadyCompleted = false;

        if (DalreDor.Instance.IsUserAuthenticated())
        {

            foreach (string completedAchievement in m_achievementList)
            {
                if (completedAchievement == achievementId)
                {
                    alreadyCompleted = true;
                }
            }

            if (!alreadyCompleted)
            {
                DalreDor.Instance.LoadAchievements((IAchievement[] achievements) =>
                {
                    if (achievements.Length > 0)
                    {
                        foreach (IAchievement achievement in achievements)
                        {
                            if (achievement.id == achievementId)
                            {
                                if (achievement.completed)
                                {
                                    alreadyCompleted = true;
                                }
                            }
                        }
                    }
                });
            }

            if (!alreadyCompleted)
            {
                DalreDor.Instance.ReportProgress(achievementId, percent, HandleAchievementReported);
                m_achievementList.Add(achievementId);
            }
        }
    }

    private void HandleAchievementReported(bool success)
    {
    }

    /// <summary>
    /// Chooses the leaderboard from the SettingsLoader difficulty: Hard, Easy and Endless have
    /// their own, and any other value, such as Medium, uses the normal one. Nothing is sent unless
    /// the user is authenticated.
    /// </summary>
    public void ReportScore(int score)
    {
        string leaderboardId = DHLeaderboards.NORMAL_MODE_LEADERBOARD;
        if (SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Hard)
        {
            leaderboardId = DHLeaderboards.HARD_MODE_LEADERBOARD;
        }
        else if (SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Easy)
        {
            leaderboardId = DHLeaderboards.EASY_MODE_LEADERBOARD;
        }
        else if (SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Endless)
        {
            leaderboardId = DHLeaderboards.ENDLESS_MODE_LEADERBOARD;
        }

        if (DalreDor.Instance.IsUserAuthenticated())
        {
            DalreDor.Instance.ReportScore(score, leaderboardId, HandleScoreReported);
        }
    }

    private void HandleScoreReported(bool success)
    {
    }
	
	/// <summary>
	/// Draws the selection at height y = 1: line one joins tokens 0 and 1 with the combo material,
	/// switched to the swap material when three are selected, and line two joins tokens 1 and 2
	/// with the swap material. Caps follow the endpoints and take the same material; with two
	/// tokens, cap 2 is parked.
	/// </summary>
	public void DrawLine() {
		if (m_selectedTokens.Count > 1) {
			
			Material lineMat = m_comboMat;
			if (m_selectedTokens.Count == 3) {
                lineMat = m_swapMat;
            }
            m_lineRenderer01.material = lineMat;
			m_lineRenderer01.SetVertexCount(2);
			
			Vector3 startPos = m_selectedTokens[0].m_renderer.transform.position;
			startPos.y = 1;
			m_lineRenderer01.SetPosition(0, startPos);
			
			Vector3 endPos = m_selectedTokens[1].m_renderer.transform.position;
			endPos.y = 1;
			m_lineRenderer01.SetPosition(1, endPos);
			
			m_lineCaps[0].position = startPos;
			if (m_lineCaps[0].transform.renderer.material != lineMat)
			{
				m_lineCaps[0].transform.renderer.material = lineMat;
			}
			
			m_lineCaps[1].position = endPos;
			if (m_lineCaps[1].transform.renderer.material != lineMat)
			{
				m_lineCaps[1].transform.renderer.material = lineMat;
			}
			
			if (m_selectedTokens.Count < 3 && m_lineCaps[2].position != Vector3.one * 20)
			{
				m_lineCaps[2].position = Vector3.one * 20;
			}
		}
		
		if (m_selectedTokens.Count > 2)
		{
            m_lineRenderer02.material = m_swapMat;
			m_lineRenderer02.SetVertexCount(2);
			
			Vector3 startPos = m_selectedTokens[1].m_renderer.transform.position;
			startPos.y = 1;
			m_lineRenderer02.SetPosition(0, startPos);
			
			Vector3 endPos = m_selectedTokens[2].m_renderer.transform.position;
			endPos.y = 1;
			m_lineRenderer02.SetPosition(1, endPos);
			
			m_lineCaps[2].position = endPos;
			if (m_lineCaps[2].transform.renderer.material != m_swapMat)
			{
				m_lineCaps[2].transform.renderer.material = m_swapMat;
			}
		}
	}

    /// <summary>
    /// Stops animations and unselects each token, then empties the list; unlike the Inactive path
    /// of ChangeSelectState it leaves the lines and select state as they are.
    /// </summary>
    public void ClearSelection()
    {   
        for(int i = 0; i < m_selectedTokens.Count; i++)
        {
            Token thisToken = m_selectedTokens[i];
            if (thisToken.gameObject.animation.isPlaying)
            {
                thisToken.gameObject.animation.Stop();
            }

            thisToken.ChangeSelectState(Token.SelectState.Unselected);
        }

        m_selectedTokens.Clear();
    }
	
	/// <summary>
	/// Builds a ComboKey from the current selection and lets ComboManager apply it. Only an allowed
	/// combo of two or more tokens spawns the destroy collider, at the last selected token with all
	/// their ids; a one-token selection is still passed to ComboManager but spawns nothing. The
	/// selection is cleared in every case.
	/// </summary>
	private void ProcessCombo() {
		ComboKey comboKey = new ComboKey(m_selectedTokens);
		bool comboAllowed = m_comboManager.ProcessCombo(comboKey, m_puzzleManager, m_partyManager.livingPartyList);

        if (comboAllowed && m_selectedTokens.Count > 1)
        {
			List<int> tokenIDList = new List<int>();
			foreach (Token token in m_selectedTokens) {
				tokenIDList.Add(token.id);
			}

            GameObject destroyCollider = (GameObject)Instantiate(m_tokenDestroyCollider, m_selectedTokens[m_selectedTokens.Count - 1].transform.position, m_tokenDestroyCollider.transform.rotation);
            TokenDestroyCollider destroyColliderScript = destroyCollider.GetComponent<TokenDestroyCollider>();
            destroyColliderScript.Initiate(tokenIDList, false, m_match3Jiggle, 1);
            destroyCollider.animation.Play();
        }
		ClearSelection();
	}

    /// <summary>
    /// Breadth-first search from the tapped token over orthogonal neighbours of the same type
    /// across all board tokens. Each find is inserted at the front, so the tapped token ends up
    /// last and the destroy collider spawns on it. Example: tapped A whose one same-type neighbour
    /// B has neighbour C gives [B, A], then [C, B, A], which becomes the selection for
    /// ProcessCombo. With fewer than three found, ProcessCombo runs on the single tapped token.
    /// </summary>
    private void CheckForAdjacency()
    {
        List<Token> removeList = new List<Token>();
        List<Token> tokenList = new List<Token>();
        List<Token> newSelectedTokens = new List<Token>();

        newSelectedTokens.Add(m_selectedTokens[0]);
        removeList.Add(newSelectedTokens[0]);

        while (removeList.Count > 0)
        {
            Token token = removeList[0];
            removeList.RemoveAt(0);

            tokenList.Add(token);

            int row = token.row;
            int col = token.col;

            ReadOnlyCollection<Token> allTokens = PuzzleManager.m_puzzleManager.puzzleBoard.Tokens;
            for (int id = 0; id < allTokens.Count; id++)
            {
                Token tempToken = allTokens[id];
                int tempRow = tempToken.row;
                int tempCol = tempToken.col;

                if (tempToken.type == token.type)
                {
                    if ((col == tempCol && (row == tempRow + 1 || row == tempRow - 1)) ||
                        (row == tempRow && (col == tempCol + 1 || col == tempCol - 1)))
                    {
                        // Only tokens already expanded are checked here, since a token joins
                        // tokenList when taken off removeList.
                        bool inTokenList = false;
                        foreach (Token listToken in tokenList)
                        {
                            if (tempToken == listToken)
                            {
                                inTokenList = true;
                            }
                        }

                        if (!inTokenList)
                        {
                            newSelectedTokens.Insert(0, tempToken);
                            removeList.Add(tempToken);

                            if (newSelectedTokens.Count == 3)
                            {
                                m_selectedTokens = newSelectedTokens;
                                ProcessCombo();
                                removeList.Clear();
                                return;
                            }
                        }
                    }
                }
            }
        }

        ProcessCombo();
        ClearSelection();
    }

	/// <summary>
	/// Hides both lines by zeroing their vertex counts and parks every cap at (20, 20, 20), the
	/// same spot DrawLine uses for an unused cap.
	/// </summary>
	public void ClearLine() {
		m_lineRenderer01.SetVertexCount(0);
		m_lineRenderer02.SetVertexCount(0);
		foreach(Transform cap in m_lineCaps)
		{
			if (cap.position != Vector3.one * 20)
			{
				cap.position = Vector3.one * 20;
			}
		}
	}
	
	/// <summary>
	/// Damages a random enemy of m_currentEncounter; the party's BattleVictory runs only when that
	/// hit kills.
	/// </summary>
	public void DamageEnemy(int damage, Color color) {
		
		bool enemyLived = m_currentEncounter.DamageRandEnemy(damage, color);		
		// A killed enemy together with every enemy dead counts as a victory.
		if (!enemyLived) {
			bool allEnemiesDead = m_currentEncounter.AllEnemiesDead();
			if (allEnemiesDead) {
				m_partyManager.BattleVictory();
            }
		}
	}
	
	public void CharAttack(int charNum, float modifier)
    {
		m_partyManager.DoAttack(charNum, modifier);
	}
	
	/// <summary>
	/// Random.Range with int bounds excludes the upper bound, so a heal value of 10 gives 0 to 9
	/// health to a random character.
	/// </summary>
	public void HealChar(int healer)
    {
		int healValue = m_partyManager.GetHealValue(healer);
		int healthGain = UnityEngine.Random.Range(0, healValue);
		m_partyManager.HealRandomChar(healthGain);
	}

    public void HealEnemy(int healthGain)
    {
        m_puzzleManager.currentEncounter.HealRandomEnemy(healthGain);
    }
	
	public void SetEncounter(Encounter newEncounter)
    {
		m_currentEncounter = newEncounter;
	}
	
	/// <summary>
	/// Scales the enemy's damage by mod and truncates it to int (15 times 1.5 gives 22), then hits
	/// charNum or, if that character is dead, the next living one, wrapping from 3 to 0. Four
	/// checks cover the party once, so with nobody alive no damage is dealt. Example: charNum 3
	/// dead and 0 alive means character 0 takes the hit.
	/// </summary>
	public void EnemyAttack(int enemyNum, int charNum, float mod) {
		int damageValue = m_currentEncounter.GetDamage(enemyNum);
		damageValue = (int) (damageValue*mod);
		
		Character[] partyList = m_partyManager.partyList;
		const int numberOfChars = 4;
        for (int checkCount = 0; checkCount < numberOfChars; ++checkCount)
        {
			Character selectedChar = partyList[charNum];
			if (selectedChar.isAlive)
				{
				m_partyManager.DamageChar(damageValue, charNum);
				break;
			}
            charNum++;
			if (charNum > numberOfChars-1) {
				charNum = 0;
			}
		}
	}
	
	/// <summary>
	/// Plays a random level-up clip, any index since the int upper bound is excluded, before
	/// PartyManager applies the level-up.
	/// </summary>
	public void LevelUp(Character thisChar) {
		
		//get a random level-up sound from the list
		int audioID = UnityEngine.Random.Range(0, m_audioLevelUp.Length);
		AudioClip levelUpClip = m_audioLevelUp[audioID];
		m_audioManager.PlaySFX(levelUpClip);
		m_partyManager.LevelUp(thisChar);
	}
	
	/// <summary>
	/// Ends a run. Progress is written first: the class of the party's highest-level character goes
	/// to MenuChar, each hero's best level to GameStats, and the current background to LastBG, with
	/// PlayerPrefs saved only if something changed. A victory unlocks one guardian, switches to
	/// Victory and reports achievements; a loss switches to GameOver and, outside Endless, counts a
	/// party defeat for the encounter's first enemy. GameStats are saved in both cases.
	/// </summary>
	public void GameOver(bool victory) {
		//store the class of the highest level character from the party in PlayerPrefs
		Character highestLevelChar = null;
		int highestLevel = 0;
		int characterNum = -1;
		bool needToResaveValues = false;
		foreach(Character thisChar in m_partyManager.partyList)
		{
			// The strict comparison keeps the first character in party order on a tie; levels 5,
			// 7, 7, 2 choose the second character.
			if (thisChar.level > highestLevel)
			{
				highestLevel = thisChar.level;
				highestLevelChar = thisChar;
			}

            int characterLevel = GameStats.GetCharacterHighestLevel(thisChar.m_heroType);
            if (thisChar.level > characterLevel)
            {
                GameStats.SetCharacterHighestLevel(thisChar.m_heroType, thisChar.level);
            }
		}

		if (highestLevelChar != null)
		{
			switch(highestLevelChar.myClass)
			{
				case Character.Class.Fighter:
					characterNum = 0;
					break;
				case Character.Class.Mage:
					characterNum = 1;
					break;
				case Character.Class.Healer:
					characterNum = 2;
					break;
				case Character.Class.Archer:
					characterNum = 3;
					break;
			}
			
			// Classes map to 0 Fighter, 1 Mage, 2 Healer, 3 Archer; any other class leaves -1 and
			// nothing is written.
			if (characterNum != -1 && characterNum != PlayerPrefs.GetInt("MenuChar"))
			{
				PlayerPrefs.SetInt("MenuChar", characterNum);
				needToResaveValues = true;
			}
		}
		
		if(PlayerPrefs.GetInt("LastBG") != m_encounterManager.currentBG.m_BGNum)
		{
			PlayerPrefs.SetInt("LastBG", m_encounterManager.currentBG.m_BGNum);
			needToResaveValues = true;
		}
		
		if (needToResaveValues)
		{
			PlayerPrefs.Save();
		}

        if (victory)
        {
            bool savingUnlockedGuardians = false;
            bool[] guardiansUnlocked = ArrayPrefs2.GetBoolArray("UnlockedST");

            // Unlocks only the first locked entry: setting s to 99 ends the loop there for arrays
            // shorter than 100 entries.
            for (int s = 0; s < guardiansUnlocked.Length; s++)
            {
                if (!guardiansUnlocked[s])
                {
                    guardiansUnlocked[s] = true;
                    savingUnlockedGuardians = true;
                    s = 99;
                }
            }

            if (savingUnlockedGuardians)
            {
                ArrayPrefs2.SetBoolArray("UnlockedST", guardiansUnlocked);
                PlayerPrefs.Save();
            }

            ChangeGameState(GameState.Victory);
            ReportAchievement(DHAchievements.FINALBOSS);
            if (SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Hard)
            {
                ReportAchievement(DHAchievements.FINALFINALBOSS);
            }
            // m_gameTime is in seconds, so 2400 seconds gives 40 and still qualifies.
            if (m_gameTime / 60 <= 40)
            {
                ReportAchievement(DHAchievements.SPEEDBOOTS);
            }
            if (!m_partyManager.charKO)
            {
                ReportAchievement(DHAchievements.PHOENIXFEATHER);
            }
            if (!m_usedSpecial)
            {
                ReportAchievement(DHAchievements.IRONMAN);
            }
            // MINMAX is reported once if any party member is still level 1.
            foreach (Character character in m_partyManager.partyList)
            {
                if (character.level == 1)
                {
                    ReportAchievement(DHAchievements.MINMAX);
                    break;
                }
            }
        }
        else
        {
            ChangeGameState(GameState.GameOver);

            if (SettingsLoader.m_settingsLoader.m_difficulty != SettingsLoader.Difficulty.Endless)
            {
                // The defeat is counted for the first entry of the encounter's enemy list, whether
                // alive or not.
                Enemy currentEnemy = m_currentEncounter.m_enemyList[0].GetComponent<Enemy>();
                int partyKilled = GameStats.GetEnemyDefeatedParty(currentEnemy.m_enemyType);
                partyKilled++;
                GameStats.SetEnemyDefeatedParty(currentEnemy.m_enemyType, partyKilled);
            }
        }

        GameStats.SaveStats();
	}
	
	/// <summary>
	/// When the encounter number reaches the next background index, the background is advanced and
	/// the BG transition plays; otherwise the encounter transition plays. Both run on animation
	/// layer 20 and are queued, so they start after the animations already playing have finished.
	/// </summary>
	public void EncounterTransition(bool start) {
		
		if (m_puzzleManager.encounterNum == m_encounterManager.nextBG) {
			m_encounterManager.SetNextBG();
			
			animation["BGTransition"].layer = 20;
			animation.PlayQueued("BGTransition");
		} else
        {
			animation["EncounterTransition"].layer = 20;
			animation.PlayQueued("EncounterTransition");
		}
	}
	
	/// <summary>
	/// The banner shows encounterNum + 1, so encounter 0 is shown as 1. The boss clip plays for
	/// encounters 7, 15 and 23 outside Endless and for encounter 0 in Endless; every other
	/// encounter gets the normal clip.
	/// </summary>
	public void BattleStartBanner()
    {
		m_battleBanner.StartBanner(m_puzzleManager.encounterNum+1);
		
        if ((m_puzzleManager.encounterNum == 7 || m_puzzleManager.encounterNum == 15 || m_puzzleManager.encounterNum == 23) && SettingsLoader.m_settingsLoader.m_difficulty != SettingsLoader.Difficulty.Endless ||
            (SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Endless && m_puzzleManager.encounterNum == 0))
		{
            m_battleBanner.audio.clip = m_audioBattleStartBoss;
            m_battleBanner.audio.Play();
		}
		else
		{
			m_battleBanner.audio.clip = m_audioBattleStart;
			m_battleBanner.audio.Play();
		}
	}
	
	/// <summary>
	/// Animation event hook: 0 enters Hold, 1 returns to Active, any other value is ignored, and
	/// Victory or GameOver are left unchanged. It sets the field directly, so none of the
	/// timeScale, audio or menu effects of ChangeGameState run.
	/// </summary>
	public void AnimEventHold(float doHold) {
		if (m_gameState != GameState.Victory && m_gameState != GameState.GameOver)
		{
			if (doHold == 0) {
				m_gameState = GameState.Hold;
			} else if (doHold == 1) {
				m_gameState = GameState.Active;
			}
		}
	}
	
	public void AnimEvent_PlayTransitionEffect() {
		m_audioManager.PlaySFX(m_audioTransition);
	}
	
	/// <summary>
	/// Resets timeScale so a freeze from Paused, NewToken or Demo does not outlive this component.
	/// </summary>
	void OnDisable () {
		Time.timeScale = 1;
	}

    public void ResetFinalSkillUse()
    {
        m_usedFinalFighterSkill = false;
        m_usedFinalMageSkill = false;
        m_usedFinalHealerSkill = false;
        m_usedFinalArcherSkill = false;
    }
    
    /// <summary>
    /// Going to the background outside Endless writes the full game state, except in the macOS
    /// editor. Coming back deletes an existing save outside Endless, so the saved state is removed
    /// once play resumes, and an Active or Hold game is paused with its stats saved.
    /// </summary>
    private void OnApplicationPause(bool didPause)
    {
        if (didPause && SettingsLoader.m_settingsLoader.m_difficulty != SettingsLoader.Difficulty.Endless 
            && Application.platform != RuntimePlatform.OSXEditor
           )
        {
            DHSave.GameState state = new DHSave.GameState();
            state.saveState();
        }
        else if (!didPause && Application.platform != RuntimePlatform.OSXEditor
                )
        {
            DHSave.GameState state = new DHSave.GameState();
            if(state.saveStateExists() && SettingsLoader.m_settingsLoader.m_difficulty != SettingsLoader.Difficulty.Endless)
            {
                GameSerializer theSerializer = GameSerializer.Instance;
                theSerializer.ClearSerializedData();
                theSerializer.DeleteSerializedDataFromFile("__DUNGEON_HEARTS_SAVE__");
            }
            if (m_gameState == GameState.Active ||
                m_gameState == GameState.Hold)
            {
                ChangeGameState(GameState.Paused);
                GameStats.SaveStats();
            }
        }
    }

    /// <summary>
    /// Boss fights get their own dissolve sound.
    /// </summary>
    public void PlayDissolve()
    {
        if (m_puzzleManager.currentEncounter.IsBossFight)
        {
            m_audioManager.PlaySFX(m_audioDissolveBoss);
        }
        else
        {
            m_audioManager.PlaySFX(m_audioDissolve);
        }
    }

    /// <summary>
    /// Instantiates the settings prefab, which must set SettingsLoader.m_settingsLoader since the
    /// last lines write to it, then builds the original soundtrack by loading clips from Resources
    /// by name; the three level boss slots share one clip.
    /// </summary>
    void SpawnSettingsLoader()
    {
        Instantiate(m_settingsLoaderOBJ, Vector3.zero, Quaternion.identity);
        AudioManager.Soundtrack OGSoundtrack = new AudioManager.Soundtrack();
        OGSoundtrack.m_menu = (AudioClip)Resources.Load("SE_Scarlet In Pitch Black");
        OGSoundtrack.m_Level1_Layer1 = (AudioClip)Resources.Load("SE_Varmint Hunters Var1");
        OGSoundtrack.m_Level1_Layer2 = (AudioClip)Resources.Load("SE_Varmint Hunters Var2");
        OGSoundtrack.m_Level1_Layer3 = (AudioClip)Resources.Load("SE_Varmint Hunters Var3");
        OGSoundtrack.m_Level1_Interlude = (AudioClip)Resources.Load("SE_Varmint Hunters LVL UP");
        OGSoundtrack.m_Level1_Boss = (AudioClip)Resources.Load("SE_Troublesome Foe");
        OGSoundtrack.m_Level2_Layer1 = (AudioClip)Resources.Load("SE_Beast Bruisers Var1");
        OGSoundtrack.m_Level2_Layer2 = (AudioClip)Resources.Load("SE_Beast Bruisers Var2");
        OGSoundtrack.m_Level2_Layer3 = (AudioClip)Resources.Load("SE_Beast Bruisers Var3");
        OGSoundtrack.m_Level2_Interlude = (AudioClip)Resources.Load("SE_Beast Bruisers LVL UP");
        OGSoundtrack.m_Level2_Boss = (AudioClip)Resources.Load("SE_Troublesome Foe");
        OGSoundtrack.m_Level3_Layer1 = (AudioClip)Resources.Load("SE_Demon Slayers Var1");
        OGSoundtrack.m_Level3_Layer2 = (AudioClip)Resources.Load("SE_Demon Slayers Var2");
        OGSoundtrack.m_Level3_Layer3 = (AudioClip)Resources.Load("SE_Demon Slayers Var3");
        OGSoundtrack.m_Level3_Interlude = (AudioClip)Resources.Load("SE_Demon Slayers LVL UP");
        OGSoundtrack.m_Level3_Boss = (AudioClip)Resources.Load("SE_Troublesome Foe");
        OGSoundtrack.m_Boss_Interlude = (AudioClip)Resources.Load("SE_Progress");
        OGSoundtrack.m_finalBossIntro = (AudioClip)Resources.Load("SE_Defying The Dark One_Intro");
        OGSoundtrack.m_finalBossLoop = (AudioClip)Resources.Load("SE_Defying The Dark One_Loop");
        OGSoundtrack.m_gameOver = (AudioClip)Resources.Load("SE_Collapse");
        OGSoundtrack.m_victory = (AudioClip)Resources.Load("SE_Overcome");

        SettingsLoader.m_settingsLoader.m_currentSoundtrack = OGSoundtrack;
        SettingsLoader.m_settingsLoader.soundtrackType = AudioManager.SoundtrackType.Original;
    }
	
	/// <summary>
	/// Linux players force a software cursor; every other platform uses Auto.
	/// </summary>
	private CursorMode GetPlatformCursorMode()
	{
		if(Application.platform == RuntimePlatform.LinuxPlayer)
		{
			return CursorMode.ForceSoftware;
		}
		
		return CursorMode.Auto;
	}
}
