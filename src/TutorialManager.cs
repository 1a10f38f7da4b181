/*
 * Runs a scripted tutorial scene: public AnimEvent_ methods advance the script by showing
 * messages, freezing or resuming the tutorial clip, spawning the enemy and loading board patterns,
 * while Update reads input each frame and turns board touches into token selections, swaps and
 * combos. Awake sets up the background and animation layers, and Start spawns the party before it
 * initializes the puzzle, UI and audio managers and then plays the tutorial clip. Shared state
 * gates what ButtonClicked, Update and the combo methods may do: m_tutorialPhase, m_acceptInput,
 * m_acceptPuzzleInput and m_selectedTokens. Several thresholds resume the frozen clip: four valid
 * Strikers01 combos, thirteen level-ups and the enemy's death. Pausing goes through
 * ChangeGameState, which saves and restores both the state and the time scale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

/// <summary>
/// Inspector arrays m_partyGO, m_partySpawns and m_playerDamageRoll are read with the same index,
/// and party slots 0 to 3 are assumed by EnemyAttack and GetToken.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Hold is entered and left only through AnimEventHold; Escape pauses from Active or Hold and
    /// later returns to the saved m_prePauseState.
    /// </summary>
    public enum GameState
    {
        Active,
        Paused,
        Hold,
        GameOver
    }
    /// <summary>
    /// Declaration order is not play order: the field starts at Intro01 and phases change only by
    /// explicit assignment in AnimEvent_ShowMessage, AnimEvent_StartPattern, ProcessCombo and
    /// ButtonClicked, never by stepping through the enum.
    /// </summary>
    public enum TutorialPhase
    {
        Strikers01,
        Skulls01,
		CrossAlignment01,
		CrossAlignment02,
        Chargers01,
        Chargers02,
        Battle01,
        XP01,
        AdvancedTokens,
        Outro01,
        Intro01,
        UI01
    }
    /// <summary>
    /// Passed to ChangeSelectState; Combo has no branch of its own there, so it only unselects the
    /// held tokens.
    /// </summary>
    private enum SelectState
    {
        Inactive,
        Combo,
        Swap
    }
    private Background m_currentBackground;
    private Enemy m_currentEnemy;
    private List<Character> m_party = new List<Character>();
	/// <summary>
	/// Next id given to a spawned character; Start increments it per member, so ids run 0, 1, 2 and
	/// so on in m_partyGO order.
	/// </summary>
	private int m_currentID;
    /// <summary>
    /// Valid combos made during Strikers01; the fourth one moves the tutorial to Skulls01.
    /// </summary>
    private int m_strikersTouched;
    /// <summary>
    /// Level-ups counted by LevelUp; reaching 13 resumes the tutorial clip.
    /// </summary>
    private int m_levelsGained;

    public GameObject m_enemy;
    public GameObject m_damageRoll;
    public GameObject m_tokenDestroyCollider;
    public GameObject m_settingsLoaderOBJ;
    public GameObject[] m_partyGO;
    public GameObject[] m_messages;
    public GameObject[] m_runParticles;
    public Transform[] m_partySpawns;
    public Transform[] m_enemySpawns;
    public Transform[] m_playerDamageRoll;
    public Pattern[] m_patterns;
    public Token[] m_enemySpecials;
    public Transform m_enemyDamageRoll;
    public Transform m_fingerForce;
    public Transform m_mouseHighlight;
    public Material m_mouseSelectCircle;
    public Material m_mouseSelectDiamond;
    public Material m_mouseSelectSquare;
    public Material m_mouseSelectHex;
    public Material m_comboMat;
    public Material m_swapMat;
    public Animation m_LVLUP_Fighter;
    public Animation m_LVLUP_Archer;
    public Animation m_LVLUP_Healer;
    public Animation m_LVLUP_Mage;
    public GameObject m_pausePanel;
    public AudioClip m_audioTokenSelect;
    public AudioClip m_audioBattleStart;
    public AudioClip m_audioBattleStartBoss;
    public AudioClip m_audioTransition;
    public AudioClip m_audioDissolve;
    public AudioClip m_audioDissolveBoss;
    public AudioClip m_audioPause;
    public AudioClip[] m_audioLevelUp;
    public AudioClip[] m_audioSelect;
	public AudioClip[] m_audioPopUp;
    public LineRenderer m_lineRenderer01;
    public LineRenderer m_lineRenderer02;
    public Transform[] m_lineCaps;
    public AudioSource m_musicTrack;

    /// <summary>
    /// Messages activated by AnimEvent_ShowMessage and not yet cleared; the clearing paths
    /// deactivate them, except ProcessCombo, which destroys them.
    /// </summary>
    private List<GameObject> m_currentMessages = new List<GameObject>();
    /// <summary>
    /// Tokens in the current drag. Index 0 is the first one touched, except after
    /// CheckForAdjacency, which inserts neighbours at the front. Update never gathers more than
    /// three.
    /// </summary>
    private List<Token> m_selectedTokens = new List<Token>();
    private ComboManager m_comboManager = new ComboManager();
    private TutorialPhase m_tutorialPhase = TutorialPhase.Intro01;

    private bool m_acceptInput, m_scenePaused, m_doScroll;
    private bool m_acceptPuzzleInput, m_didMove;
    /// <summary>
    /// Passed to TokenDestroyCollider.Initiate for every valid combo of two or more tokens.
    /// </summary>
    private float m_match3Jiggle = 250;
    private bool m_validComboSelected;
    private bool m_canMoveTokens, m_destroyMessage;
    private Token m_lastSelected;
    
    private InputManager.ThisTouch currentTouch;

    /// <summary>
    /// Static handle to the live instance, assigned in Awake.
    /// </summary>
    public static TutorialManager m_gameManager;
    private GameState m_gameState;
    public GameState gameState
    {
        get { return m_gameState; }
        set {m_gameState = value;}
    }
    public GameState m_prePauseState;
    /// <summary>
    /// Time.timeScale saved when entering Paused and restored when leaving it. It starts at 1, so
    /// leaving Paused without a prior save gives normal speed.
    /// </summary>
    private float m_prePauseTimeScale = 1;
    public bool acceptPuzzleInput
    {
        get { return m_acceptPuzzleInput; }
        set { m_acceptPuzzleInput = value; }
    }
    public TutorialPhase tutorialPhase
    {
        get { return m_tutorialPhase; }
        set { m_tutorialPhase = value; }
    }
    public bool canMoveTokens
    {
        get { return m_canMoveTokens; }
        set { m_canMoveTokens = value; }
    }
    public Enemy enemy
    {
        get { return m_currentEnemy; }
    }
    public List<Character> party
    {
        get { return m_party; }
    }
    public List<Token> selectedTokens
    {
        get { return m_selectedTokens; }
    }
   
	void Awake ()
    {
        m_gameManager = this;
		
		//Enable cursor for Standalone
		Screen.showCursor = true;
		
        // The following lines read SettingsLoader.m_settingsLoader at once, so the spawned
        // m_settingsLoaderOBJ prefab must set that static while Instantiate runs.
        if (SettingsLoader.m_settingsLoader == null)
			SpawnSettingsLoader();
			
		// Only iOS and Standalone load a background; on any other platform m_currentBackground
		// stays null. AnimEvent_StartTutorial and AnimEvent_StopRunning dereference it, so they
		// depend on one of these two platforms.
		if (SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.iOS)
        {
            GameObject t_bgResource = (GameObject)Resources.Load("BG_Forest_Dark");
			
            GameObject t_bgOBJ = (GameObject)Instantiate(
                    t_bgResource,
                    t_bgResource.transform.position,
                    t_bgResource.transform.rotation);
			
			m_currentBackground = (Background)t_bgOBJ.GetComponent("Background");
        }
		else if (SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.Standalone)
		{
            GameObject t_bgResource = (GameObject)Resources.Load("Standalone/BG_Forest_Dark_PC");
			
            GameObject t_bgOBJ = (GameObject)Instantiate(
                    t_bgResource,
                    t_bgResource.transform.position,
                    t_bgResource.transform.rotation);
			
			m_currentBackground = (Background)t_bgOBJ.GetComponent("Background");
		}
			
		
		// Legacy Animation gives higher layers precedence, so the tutorial clip on layer 10 wins
		// over AttackCombo on layer 1 wherever both drive the same curves.
		if (SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.iOS)
			animation["Tutorial"].layer = 10;
		else
			animation["Tutorial_PC"].layer = 10;
		
		animation["AttackCombo"].layer = 1;
		
        // GetInt returns 0 when the key is absent, so the first run stores 1 and saves it, and
        // later runs leave the key alone.
        if (PlayerPrefs.GetInt("FirstPlay") == 0)
        {
            PlayerPrefs.SetInt("FirstPlay", 1);
            PlayerPrefs.Save();
        }
    }
    public void Start()
    {
        // Each character is parented to its spawn point and added to m_party in array order.
        // m_partySpawns and m_playerDamageRoll need at least m_partyGO.Length entries because they
        // share the index i.
        for (int i = 0; i < m_partyGO.Length; i++)
        {
            Vector3 spawnPosition = m_partySpawns[i].position;
            GameObject charOBJ = (GameObject)Instantiate(
                    m_partyGO[i],
                    spawnPosition,
                    m_partyGO[i].transform.rotation);
            Character character = (Character)charOBJ.GetComponent("Character");
            character.transform.parent = m_partySpawns[i].transform;
            m_party.Add(character);

            character.Initialize(
                m_currentID, 
                null, 
                null, 
                m_playerDamageRoll[i]);
			
            character.tutorial = true;

            m_currentID++;
        }

        TutorialPuzzleManager.m_puzzleManager.Initialize();
        // UIManager receives m_party, so the loop above has to finish first.
        UIManager.m_UIManager.Initialize(m_party);
        AudioManager.m_audioManager.Initialize();
        // This object's AudioSource plays the pause sound at master volume.
        audio.volume = SettingsLoader.m_settingsLoader.m_masterVolume;

        if (SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.iOS)
            animation.Play("Tutorial");
        else
            animation.Play("Tutorial_PC");
    }
    /// <summary>
    /// Entering Paused saves the old state and time scale, drops the music to master times 0.125
    /// (1.0 gives 0.125) and freezes time. Leaving Paused restores the saved scale and sets the
    /// music to half of master (1.0 gives 0.5). The two checks are independent, and the entering
    /// branch runs first.
    /// </summary>
    public void ChangeGameState(GameState newState)
    {
        GameState oldState = m_gameState;

        m_gameState = newState;

        if (newState == GameState.Paused)
        {
            m_prePauseState = oldState;
            m_prePauseTimeScale = Time.timeScale;
            AudioManager.m_audioManager.PauseMusic();
            m_musicTrack.volume = SettingsLoader.m_settingsLoader.m_masterVolume * 0.5f * 0.25f;
            Time.timeScale = 0f;
            m_pausePanel.SetActiveRecursively(true);
            audio.PlayOneShot(m_audioPause);
        }

        if (oldState == GameState.Paused)
        {
            m_pausePanel.SetActiveRecursively(false);
            Time.timeScale = m_prePauseTimeScale;
            AudioManager.m_audioManager.UnPauseMusic();
            m_musicTrack.volume = SettingsLoader.m_settingsLoader.m_masterVolume * 0.5f * 1f;
        }
    }
    #region Story Events
    /// <summary>
    /// Freezes both the clip and global time. Only AnimEvent_UnPauseScene undoes both, and it sets
    /// Time.timeScale to 1 rather than to any saved value. m_scenePaused tells ButtonClicked that
    /// the next click should resume.
    /// </summary>
    public void AnimEvent_PauseScene()
    {
        m_scenePaused = true;
		if (SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.iOS)
			animation["Tutorial"].speed = 0;
		else
			animation["Tutorial_PC"].speed = 0;
        Time.timeScale = 0f;
    }
    /// <summary>
    /// Opens ButtonClicked and marks the shown messages for removal on the next unpause. The
    /// _DontDestroy variant below keeps them visible past that unpause.
    /// </summary>
    public void AnimEvent_AcceptInput()
    {
        m_acceptInput = true;
        m_destroyMessage = true;
        InteractionButton.m_interactionButton.ChangeState(InteractionButton.ButtonState.Next);
    }
    public void AnimEvent_AcceptInput_DontDestroy()
    {
        m_acceptInput = true;
        m_destroyMessage = false;
        InteractionButton.m_interactionButton.ChangeState(InteractionButton.ButtonState.Next);
    }
    public void AnimEvent_ShowMessage(int message)
    {
        // Random.Range with int arguments excludes the upper bound, so the index covers every
        // element of m_audioPopUp.
        int index = Random.Range(0, m_audioPopUp.Length);
        AudioClip sfx = m_audioPopUp[index];
        AudioManager.m_audioManager.PlaySFX(sfx);

        m_messages[message].SetActiveRecursively(true);
        m_currentMessages.Add(m_messages[message]);

        // Certain indices also change the phase: 2 starts Strikers01, 16 starts Battle01 and 18
        // starts UI01. Index 26 opens board input, freezes the clip and handles the achievement.
        if (message == 2)
        {
            m_tutorialPhase = TutorialPhase.Strikers01;
        }
        else if (message == 16)
        {
            m_tutorialPhase = TutorialPhase.Battle01;
        }
        else if (message == 18)
        {
            m_tutorialPhase = TutorialPhase.UI01;
        }
        else if (message == 26) //After skill descriptions & about to go to match3 tutorial
        {
            m_acceptPuzzleInput = true;
            AnimEvent_PauseAnimTime();
            // Runs only for an authenticated user. Loaded achievements are scanned for this id
            // marked completed, and progress 100 is reported when alreadyCompleted is false at the
            // check below.
            if (DalreDor.Instance.IsUserAuthenticated()) {
                double ratio = 100;
                bool alreadyCompleted = false;
                string achievementId = DHAchievements.BASICTRAINING;
                DalreDor.Instance.LoadAchievements(delegate(UnityEngine.SocialPlatforms.IAchievement[] achievements) {
					if(achievements.Length > 0){
						foreach (var achievement in achievements) {
							if (achievement.id == achievementId && achievement.completed)
							{
								alreadyCompleted = true;
								break;
							}
						}
					}
                });
                
                if (!alreadyCompleted)
                    DalreDor.Instance.ReportProgress(achievementId, ratio, HandleAchievementReported);
            }
        }
    }
    void HandleAchievementReported(bool success) {
        // do nothing
    }
    /// <summary>
    /// Restores clip speed and time scale to 1 and closes click input. When the last AcceptInput
    /// call asked for it, every tracked message is also deactivated. Deactivating 04_FateStream02,
    /// 24_UI05 or 26_Skills02 also puts the interaction button into Wait; other messages leave the
    /// button as it was.
    /// </summary>
    public void AnimEvent_UnPauseScene()
    {
        m_scenePaused = false;
		if (SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.iOS)
			animation["Tutorial"].speed = 1;
		else
			animation["Tutorial_PC"].speed = 1;
        Time.timeScale = 1f;

        m_acceptInput = false;

        if (m_currentMessages.Count > 0)
        {
            if (m_destroyMessage)
            {
                for (int i = 0; i < m_currentMessages.Count; i++)
                {
                    GameObject message = m_currentMessages[i];

                    if (message.name == "04_FateStream02")
                        InteractionButton.m_interactionButton.ChangeState(InteractionButton.ButtonState.Wait);
                    else if (message.name == "24_UI05")
                        InteractionButton.m_interactionButton.ChangeState(InteractionButton.ButtonState.Wait);
                    else if (message.name == "26_Skills02")
                        InteractionButton.m_interactionButton.ChangeState(InteractionButton.ButtonState.Wait);

                    message.SetActiveRecursively(false);
                }
                m_currentMessages.Clear();
            }
        }
    }
    /// <summary>
    /// Starts the background scroll and the run animation on every party member.
    /// </summary>
    public void AnimEvent_StartTutorial()
    {
        m_currentBackground.StartScrolling();
        
        foreach (Character character in m_party)
        {
            character.gameObject.animation.Play("run");
        }
    }
    /// <summary>
    /// Switches every member from the run loop to getReady. The particles turned off here are
    /// PartyManager's list, not this class's m_runParticles.
    /// </summary>
    public void AnimEvent_StopRunning()
    {
        m_currentBackground.EndScrolling();
        
        foreach (Character character in m_party)
        {
            character.gameObject.animation.Stop();
            character.gameObject.animation.Play("getReady");
        }
        
        foreach (ParticleToggle particle in PartyManager.m_partyManager.m_runParticles)
        {
            particle.TogglePfxOFF(0);
        }
    }
    /// <summary>
    /// Spawns the enemy at the prefab's own position offset by the first enemy spawn point, then
    /// parents it there. DamageEnemy, EnemyAttack and GetToken(1) all use the m_currentEnemy set
    /// here, so this must run before them.
    /// </summary>
    public void AnimEvent_SpawnEnemy()
    {
        GameObject enemyOBJ = (GameObject)Instantiate(
                    m_enemy,
                    m_enemy.transform.position + m_enemySpawns[0].position,
                    m_enemy.transform.rotation);

        m_currentEnemy = (Enemy)enemyOBJ.GetComponent("Enemy");
        m_currentEnemy.Initialize(m_enemyDamageRoll, 0);
        m_currentEnemy.tutorial = true;
        enemyOBJ.transform.parent = m_enemySpawns[0];
    }
    /// <summary>
    /// Resets the board, loads m_patterns[newPattern] and turns on the UpdateBoard calls in Update.
    /// Some indices also change the phase, token movement or board input.
    /// </summary>
    public void AnimEvent_StartPattern(int newPattern)
    {
        TutorialPuzzleManager.m_puzzleManager.ResetPattern();
        Pattern pattern = m_patterns[newPattern];
        TutorialPuzzleManager.m_puzzleManager.m_currentPattern = pattern;
        m_doScroll = true;

        if (newPattern == 3) //Chargers 01
        {
            m_tutorialPhase = TutorialPhase.Chargers01;
        }
        else if (newPattern == 4) //Hit combo intro alignment pattern (cross02)
        {
            m_canMoveTokens = false;
        }
        else if (newPattern == 5) //Combo Chargers pattern
        {
            m_canMoveTokens = true;
        }
        else if (newPattern == 6) //XP Tokens pattern
        {
            InteractionButton.m_interactionButton.ChangeState(InteractionButton.ButtonState.Wait);
            m_tutorialPhase = TutorialPhase.XP01;
            m_acceptPuzzleInput = false;
        }
        else if (newPattern == 7) //Advanced tokens pattern
        {
            m_tutorialPhase = TutorialPhase.AdvancedTokens;
            m_canMoveTokens = false;
            m_acceptPuzzleInput = false;
        }
    }
    /// <summary>
    /// Stops Update from calling UpdateBoard; the loaded pattern is left as it is.
    /// </summary>
    public void AnimEvent_PausePattern()
    {
        m_doScroll = false;
    }
    /// <summary>
    /// Freezes only the clip. Unlike AnimEvent_PauseScene, Time.timeScale keeps running, so the
    /// board and input carry on.
    /// </summary>
    public void AnimEvent_PauseAnimTime()
    {
		if (SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.iOS)
			animation["Tutorial"].speed = 0;
		else
			animation["Tutorial_PC"].speed = 0;
    }
    public void AnimEvent_ResumeAnimTime()
    {
		if (SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.iOS)
			animation["Tutorial"].speed = 1;
		else
			animation["Tutorial_PC"].speed = 1;
    }
    /// <summary>
    /// Opens board input and disables the interaction button.
    /// </summary>
    public void AnimEvent_AcceptPuzzleInput()
    {
        m_acceptPuzzleInput = true;
        InteractionButton.m_interactionButton.ChangeState(InteractionButton.ButtonState.Disabled);
    }
    /// <summary>
    /// Deactivates and forgets every tracked message, whatever m_destroyMessage holds.
    /// </summary>
    public void AnimEvent_DestroyMessage()
    {
        if (m_currentMessages.Count > 0)
        {
            foreach (GameObject message in m_currentMessages)
            {
                message.SetActiveRecursively(false);
            }
            m_currentMessages.Clear();
        }
    }
    public void AnimEvent_NoTouch()
    {
    }
    public void AnimEvent_CanTouch()
    {
    }
    public void AnimEvent_DismissTouch()
    {
    }
    /// <summary>
    /// 0 means Hold and any other value means Active. Hold does not stop the board or the input
    /// code in Update, which only check for Paused.
    /// </summary>
    public void AnimEventHold(int doHold)
    {
        if (doHold == 0)
        {
            m_gameState = GameState.Hold;
        }
        else
        {
            m_gameState = GameState.Active;
        }
    }
    public void AnimEvent_FadeIn()
    {
        // Fades the music over 2 seconds to half of master volume, the same level ChangeGameState
        // uses outside a pause.
        StartCoroutine(CrossFade(m_musicTrack, SettingsLoader.m_settingsLoader.m_masterVolume * 0.5f, 2f));
    }
    public void AnimEvent_FadeOut()
    {
        StartCoroutine(CrossFade(m_musicTrack, 0f, 2f));
    }
	/// <summary>
	/// Lerps from the volume at the start to the target. currentTime is clamped to time so the !=
	/// test ends the loop exactly. Example: start 0, target 0.5 and time 2 give 0.25 after one
	/// second. The fade uses scaled deltaTime, so it holds while Time.timeScale is 0.
	/// </summary>
	private IEnumerator CrossFade(AudioSource fadeTrack, float targetVolume, float time)
	{
        float currentTime = 0;
        float startVolume = fadeTrack.volume;
        
        while (currentTime != time)
        {
            currentTime += Time.deltaTime;
            
            if (currentTime > time)
            {
                currentTime = time;
            }
            fadeTrack.volume = Mathf.Lerp(startVolume, targetVolume, currentTime / time);
            yield return null;
        }
	}
    #endregion
    #region Private Methods
    /// <summary>
    /// Every call first stops the animation on each held token and unselects it. Inactive resolves
    /// a release: a single unmoved token counts only if the release ray still hits a token with the
    /// same id. Three tokens are processed only when m_validComboSelected is set. The list and the
    /// lines are then cleared.
    /// </summary>
    private void ChangeSelectState(SelectState newState)
    {
        for (int i = 0; i < m_selectedTokens.Count; i++)
        {
            Token token = m_selectedTokens[i];
            if (token.gameObject.animation.isPlaying)
                token.gameObject.animation.Stop();
            token.ChangeSelectState(Token.SelectState.Unselected);
        }

        if (newState == SelectState.Inactive && m_selectedTokens.Count > 0)
        {
            if (m_selectedTokens.Count == 1 && !m_didMove)
            {
                Token tapToken = m_selectedTokens[0];
                bool tapped = false;

                // Uses the touch position of the release frame, so sliding off the token before
                // lifting cancels the tap.
                Ray ray = Camera.mainCamera.ScreenPointToRay(currentTouch.currentPosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.transform.gameObject.tag == "Token")
                    {
                        Token touchedToken = (Token)hit.transform.gameObject.GetComponent("Token");
                        if (touchedToken.id == tapToken.id)
                        {
                            tapped = true;
                        }
                    }
                }

                // Player base, base-skull or XP tokens grow into a same-type cluster, except in
                // Chargers02. Any other tapped token is processed alone.
                if ((tapToken.isBaseToken || tapToken.isPlayerBaseSkull || tapToken.isXPToken) &&
                    tapToken.type != Token.TokenType.Enemy &&
                    tapToken.type != Token.TokenType.EnemyBase &&
                    tutorialPhase != TutorialPhase.Chargers02 &&
                    tapped)
                {
                    CheckForAdjacency();
                }
                else
                {
                    if (tapped)
                    {
                        ProcessCombo();
                    }
                }
            }
            else if (m_selectedTokens.Count == 3 && m_validComboSelected)
            {
                m_validComboSelected = false;
                ProcessCombo();
            }
            m_selectedTokens.Clear();
            ClearLine();
        }
        // Update requests Swap after a held token is dragged onto a blank. Outside Chargers02 the
        // board swaps the tokens. The list is then rebuilt after SwapTokens has run, keeping only
        // entries whose type is not Blank.
        if (newState == SelectState.Swap && m_selectedTokens.Count > 0)
        {
            if (tutorialPhase != TutorialPhase.Chargers02)
                TutorialPuzzleManager.m_puzzleManager.SwapTokens(m_selectedTokens);

            // A copy is needed because m_selectedTokens is cleared before it is refilled.
            List<Token> tempSelected = new List<Token>(m_selectedTokens);
            m_selectedTokens.Clear();
            foreach (Token selectedToken in tempSelected)
            {
				if (selectedToken.type != Token.TokenType.Blank)
				{
	                m_selectedTokens.Add(selectedToken);
				}
            }
        }
    }
    /// <summary>
    /// ComboManager decides whether the combo is valid and applies it using the puzzle manager and
    /// the party. A valid combo in Strikers01 counts toward the four needed to move on. Any valid
    /// combo of two or more tokens spawns a TokenDestroyCollider carrying their ids. The selection
    /// is cleared whether or not the combo was valid.
    /// </summary>
    private void ProcessCombo()
    {
        ComboKey combo = new ComboKey(m_selectedTokens);

        bool validCombo = m_comboManager.ProcessTutorialCombo(combo, TutorialPuzzleManager.m_puzzleManager, m_party);
       
	    if (validCombo)
        {
            if (m_tutorialPhase == TutorialPhase.Strikers01)
            {
                m_strikersTouched++;
                // The fourth valid combo sets the button to Wait, the phase to Skulls01 and the
                // scroll speed to 2. It also closes board input, removes the tracked messages and
                // resumes the clip.
                if (m_strikersTouched >= 4)
                {
                    InteractionButton.m_interactionButton.ChangeState(InteractionButton.ButtonState.Wait);
                    m_tutorialPhase = TutorialPhase.Skulls01;
                    m_acceptPuzzleInput = false;
					TutorialPuzzleManager.m_puzzleManager.scrollSpeed = 2;
                    AnimEvent_NoTouch();

                    if (m_currentMessages.Count > 0)
                    {
                        for (int i = 0; i < m_currentMessages.Count; i ++)
                        {
                            GameObject message = m_currentMessages[i];
                            // Destroys the objects outright, while the other message paths only
                            // deactivate them.
                            Destroy(message);
                        }

                        m_currentMessages.Clear();
                    }


                    AnimEvent_ResumeAnimTime();
                }
            }

            if (m_selectedTokens.Count > 1)
            {
                List<int> tokenIDs = new List<int>();

                foreach (Token token in m_selectedTokens)
                {
                    tokenIDs.Add(token.id);
                }


                // Spawned at the last token in the list. After CheckForAdjacency that is the
                // tapped token, because neighbours are inserted at the front.
                GameObject idDestroyer = (GameObject)Instantiate(
                    m_tokenDestroyCollider,
                    m_selectedTokens[m_selectedTokens.Count - 1].transform.position,
                    m_tokenDestroyCollider.transform.rotation);

                TokenDestroyCollider comp =
                        idDestroyer.GetComponent<TokenDestroyCollider>();
                comp.Initiate(tokenIDs, false, m_match3Jiggle, 1);
                comp.isTutorial = true;
                idDestroyer.animation.Play();
            }
        }

        ClearSelection();
    }
    /// <summary>
    /// Breadth-first search from the tapped token over same-type orthogonal neighbours on the
    /// visible board, collecting up to three into m_selectedTokens. Example: a tap at row 2 col 2
    /// with same-type tokens at (2,3) and (2,4) first gives [(2,3),(2,2)]. The pass from (2,3) then
    /// inserts (2,4), the count reaches three and ProcessCombo runs.
    /// </summary>
    private void CheckForAdjacency()
    {
        List<Token> queue = new List<Token>();
        List<Token> processed = new List<Token>();

        queue.Add(m_selectedTokens[0]);

        while (queue.Count > 0)
        {
            Token checkEntry = queue[0];
            queue.RemoveAt(0);
            processed.Add(checkEntry);

            int checkRow = checkEntry.row;
            int checkCol = checkEntry.col;

            ReadOnlyCollection<Token> visibleTokens = TutorialPuzzleManager.m_puzzleManager.puzzleBoard.Tokens;

            for (int i = 0; i < visibleTokens.Count; i++)
            {
                Token checkToken = visibleTokens[i];
                int row = checkToken.row;
                int col = checkToken.col;

                if (checkToken.type == checkEntry.type)
                {
                    // && binds tighter than ||, so this means same column one row apart, or same
                    // row one column apart; diagonals never match.
                    if (checkCol == col && (checkRow == row + 1 || checkRow == row - 1) ||
                        checkRow == row && (checkCol == col + 1 || checkCol == col - 1))
                    {
                        bool alreadyProcessed = false;

                        // Tokens already taken from the queue are skipped, so the tapped token is
                        // not added again when its neighbours are scanned.
                        foreach (Token entry in processed)
                        {
                            if (checkToken == entry)
                            {
                                alreadyProcessed = true;
                            }
                        }


                        if (!alreadyProcessed)
                        {
                            m_selectedTokens.Insert(0, checkToken);
                            queue.Add(checkToken);

                            // Three tokens is the largest group. Reaching it processes the group
                            // at once and empties the queue so the outer loop ends.
                            if (m_selectedTokens.Count == 3)
                            {
                                ProcessCombo();
                                queue.Clear();
                                break;
                            }
                        }
                    }
                }
            }
        }
        // Runs after the search ends, so a group of one or two tokens is processed too.
        ProcessCombo();
        ClearSelection();
    }
    public void ClearSelection()
    {
        m_selectedTokens.Clear();
    }
    #endregion
    #region Update
    /// <summary>
    /// Each frame runs these steps in order: jitter the combo bar textures, read input, handle
    /// Escape and the pause collider, and update the Standalone mouse highlight. It then advances
    /// the board, routes touches into selections and draws the selection lines. Input is read once
    /// into currentTouch, which ChangeSelectState also reads.
    /// </summary>
    void Update()
    {
        //Combo preview lines
        List<GameObject> comboBars = TutorialPuzzleManager.m_puzzleManager.comboBars;
        if (comboBars.Count > 0)
        {
            foreach (GameObject comboBar in comboBars)
            {
                // Random.Range with int arguments yields -20 to 19, and the result is multiplied
                // by the frame time. The offset is therefore a new small shift each frame, not a
                // steady scroll.
                float offset = Time.deltaTime * Random.Range(-20, 20);
                comboBar.renderer.material.SetTextureOffset("_MainTex", new Vector2(offset, 0));
            }
        }
        currentTouch = InputManager.m_inputManager.GetInput();
		
		//Escape key doubles for Android back button in editor
		if (Input.GetKeyUp(KeyCode.Escape))
        {
            //Pause/Unpause
            if (m_gameState == GameState.Active || m_gameState == GameState.Hold)
            {
                ChangeGameState(GameState.Paused);
            }
            else if (m_gameState == GameState.Paused)
            {
                // Returns to whichever state was saved on pausing, Active or Hold.
                ChangeGameState(m_prePauseState);
            }
        }
		
		//Pause on touch
		if (currentTouch.touchPhase == InputManager.ThisTouch.Phase.Released)
		{
			Ray ray = Camera.mainCamera.ScreenPointToRay(currentTouch.currentPosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit) && hit.transform.gameObject.tag == "Pause")
			{
                // The pause collider is ignored once the outro has begun.
                if (m_gameState != GameState.Paused && m_tutorialPhase != TutorialPhase.Outro01)
                {
				    ChangeGameState(GameState.Paused);
                }
			}
		}
		
		if (SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.Standalone)
		{
			// The highlight follows the mouse only while no touch is in progress and board input
			// is open; otherwise it is moved to (100,100,100).
			if (m_mouseHighlight != null && currentTouch.touchPhase == InputManager.ThisTouch.Phase.Inactive && m_acceptPuzzleInput)
			{
		        Ray ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
		        RaycastHit hit;
		        if (Physics.Raycast(ray, out hit))
		        {
		            if (hit.transform.gameObject.tag == "Token")
		            {
		                Token token = (Token)hit.transform.GetComponent("Token");
						
						//Determine highlight location
						Vector3 highlightPosition = token.m_renderer.transform.position;
						// Sits 0.2 below the token's renderer on y.
						highlightPosition.y -= 0.2f;
						m_mouseHighlight.position = highlightPosition;
						
						//Determine highlight design
						if (token.m_canMove == false)
						{
							if (m_mouseHighlight.renderer.material != m_mouseSelectSquare)
								m_mouseHighlight.renderer.material = m_mouseSelectSquare;
						}
						else 
						{
							if (token.isAttackToken || 
								token.type == Token.TokenType.Enemy || 
								token.m_tokenStatType == GameStats.TokenStats.CursedStriker)
							{
								if (m_mouseHighlight.renderer.material != m_mouseSelectDiamond)
									m_mouseHighlight.renderer.material = m_mouseSelectDiamond;
							}
							else if (token.type == Token.TokenType.EnemySpecial)
							{
								if (m_mouseHighlight.renderer.material != m_mouseSelectHex)
									m_mouseHighlight.renderer.material = m_mouseSelectHex;
							}
							else
							{
								if (m_mouseHighlight.renderer.material != m_mouseSelectCircle)
								{
									m_mouseHighlight.renderer.material = m_mouseSelectCircle;
								}
							}
						}
		            }
					else
					{
						m_mouseHighlight.position = Vector3.one * 100;
					}
		        }
				else
				{
					m_mouseHighlight.position = Vector3.one * 100;
					// With nothing under the mouse, the cursor also returns to the pointing hand,
					// with its hotspot at (0,16).
					Cursor.SetCursor(UIManager.m_UIManager.m_handPoint, new Vector2(0, 16), GetPlatformCursorMode());
				}
			}
			else if (m_mouseHighlight != null)
			{
				m_mouseHighlight.position = Vector3.one * 100;
			}
			
			//UnTouch cursor
			if (currentTouch.touchPhase == InputManager.ThisTouch.Phase.Inactive && UIManager.m_UIManager.m_cursorState == UIManager.CursorState.Hand_Close)
			{
				UIManager.m_UIManager.m_cursorState = UIManager.CursorState.Hand_Point;
				Cursor.SetCursor(
						UIManager.m_UIManager.m_handPoint, 
						new Vector2(0, 16),
						GetPlatformCursorMode());
			}
				
		}
        //Update board
        if (m_doScroll && m_gameState != GameState.Paused)
        {
            TutorialPuzzleManager.m_puzzleManager.UpdateBoard();
        }

        // While no touch is active, the finger-force transform is held at (20,20,20); the check
        // skips rewriting an unchanged position.
        if (currentTouch.touchPhase == InputManager.ThisTouch.Phase.Inactive && m_fingerForce.position != Vector3.one * 20)
        {
            m_fingerForce.position = Vector3.one * 20;
        }


        //Puzzle board input
        if (m_acceptPuzzleInput && m_gameState != GameState.Paused)
        {
            if (currentTouch.touchPhase != InputManager.ThisTouch.Phase.Inactive)
            {
                //finished a touch
                if (currentTouch.touchPhase == InputManager.ThisTouch.Phase.Start && m_didMove)
                {
                    // Cleared at the start of each touch, so a tap after a swap is judged afresh.
                    m_didMove = false;
                }
				
				
                //release on creep do ability
                if (currentTouch.touchPhase == InputManager.ThisTouch.Phase.Released && m_selectedTokens.Count > 0)
                {
					// A release with tokens held resolves the selection through the Inactive path.
					ChangeSelectState(SelectState.Inactive);
                }
            }
            if (currentTouch.touchPhase != InputManager.ThisTouch.Phase.Inactive && 
					currentTouch.touchPhase != InputManager.ThisTouch.Phase.Released)
            {
                Ray ray = Camera.mainCamera.ScreenPointToRay(currentTouch.currentPosition);
                // While tokens are held, the ray origin's z is clamped to the range 3.3 to 6.3, so
                // a drag beyond it casts from the nearest edge of that range.
                if (m_selectedTokens.Count > 0 && ray.origin.z > 6.3f)
                {
                    Vector3 origin = ray.origin;
                    origin.z = 6.3f;
                    ray.origin = origin;
                }
                if (m_selectedTokens.Count > 0 && ray.origin.z < 3.3f)
                {
                    Vector3 origin = ray.origin;
                    origin.z = 3.3f;
                    ray.origin = origin;
                }
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    Vector3 fingerPosition = hit.point;
                    // The force point is flattened to y 0 under the finger.
                    fingerPosition.y = 0;
					m_fingerForce.position = fingerPosition;

                    // Back loads scene 0 and Finish loads scene 1; both deactivate the shown
                    // messages first.
                    if (hit.transform.gameObject.tag == "Back")
                    {
                        AnimEvent_DestroyMessage();
						Application.LoadLevel(0);
                    }
					if (hit.transform.gameObject.tag == "Finish")
					{
                        AnimEvent_DestroyMessage();
						Application.LoadLevel(1);
					}
					

                    //in the puzzle board and can move it
                    if (hit.transform.gameObject.tag == "Token")
                    {
                        Token token = (Token)hit.transform.gameObject.GetComponent("Token");
                        // This branch handles only two cases: picking a first token, or moving one
                        // held token onto a blank.
                        if (selectedTokens.Count < 3)
                        {
                            bool isAdjacent = false;
							//Snatch combo
                            if (m_selectedTokens.Count == 1 &&
                                    token.type == Token.TokenType.Blank &&
                                    m_canMoveTokens)
                            {
                                Token swappedToken = m_selectedTokens[0];
                                bool canSnatch = TutorialPuzzleManager.m_puzzleManager.PathCheck(swappedToken, token);

                                int col = token.col;
                                int selCol = m_lastSelected.col;
                                int row = token.row;
                                int selRow = m_lastSelected.row;
                                if (col == selCol && (row == selRow + 1 || row == selRow - 1) ||
                                        row == selRow && (col == selCol + 1 || col == selCol - 1))
                                {
                                    isAdjacent = true;
                                }

                                if ((isAdjacent || canSnatch) )
                                {
                                    if (swappedToken.m_canMove)
                                    {
                                        m_didMove = true;

                                        m_selectedTokens.Add(token);
                                        ChangeSelectState(SelectState.Swap);
                                    }
                                }
                            }
                            else if (m_selectedTokens.Count == 0 && token.type != Token.TokenType.Blank)
                            {
                                // The first touch may pick any non-blank token. m_lastSelected
                                // anchors the adjacency test above, and the sound index is 0
                                // because the list holds one token.
                                m_selectedTokens.Add(token);
                                token.ChangeSelectState(Token.SelectState.Selected);
                                m_lastSelected = token;
                                AudioManager.m_audioManager.PlaySFX(m_audioSelect[(m_selectedTokens.Count - 1)]);
                            }
                        }
                    }
                }
            }
        }
        if (m_selectedTokens.Count > 0)
        {
            // Lines are redrawn every frame while anything is held; the release path clears them.
            DrawLine();
        }
    }
    #endregion
    /// <summary>
    /// Acts only while click input is open and the game is not paused. Outside Strikers01 and UI01
    /// the button first goes to Wait. If the scene is frozen, a click unpauses it. Otherwise, in
    /// AdvancedTokens a click ends the puzzle: the phase moves to Outro01, the board and messages
    /// are cleared and the clip resumes.
    /// </summary>
    public void ButtonClicked()
    {
        if (m_acceptInput && m_gameState != GameState.Paused)
        {
            if (m_tutorialPhase != TutorialPhase.Strikers01)
            {
                if (m_tutorialPhase != TutorialPhase.UI01)
                {
                    InteractionButton.m_interactionButton.ChangeState(InteractionButton.ButtonState.Wait);
                }
            }
            
            if (m_scenePaused)
            {
                AnimEvent_UnPauseScene();
                if (m_tutorialPhase != TutorialPhase.Strikers01 && 
                    m_tutorialPhase != TutorialPhase.Battle01 &&
                    m_tutorialPhase != TutorialPhase.UI01)
                {
                    AnimEvent_NoTouch();
                }
            }
            else if (m_tutorialPhase == TutorialPhase.AdvancedTokens)
            {
                AnimEvent_DismissTouch();
                m_tutorialPhase = TutorialPhase.Outro01;
                TutorialPuzzleManager.m_puzzleManager.ClearBoard(true);
                AnimEvent_DestroyMessage();
                AnimEvent_ResumeAnimTime();
                InteractionButton.m_interactionButton.ChangeState(InteractionButton.ButtonState.Disabled);
            }
        }
    }
    public void DrawLine()
    {
        //line 1
        if (m_selectedTokens.Count > 1)
        {
            Material mat = m_comboMat;
            if (m_selectedTokens.Count == 3)
            {
                mat = m_swapMat;
            }

            m_lineRenderer01.material = mat;

            m_lineRenderer01.SetVertexCount(2);
            Vector3 line1Point1 = m_selectedTokens[0].m_renderer.transform.position;
            line1Point1.y = 1;
            m_lineRenderer01.SetPosition(0, line1Point1);

            Vector3 line1Point2 = m_selectedTokens[1].m_renderer.transform.position;
            line1Point2.y = 1;
            m_lineRenderer01.SetPosition(1, line1Point2);

            m_lineCaps[0].position = line1Point1;
            if (m_lineCaps[0].transform.renderer.material != mat)
            {
                m_lineCaps[0].transform.renderer.material = mat;
            }
            m_lineCaps[1].position = line1Point2;
            if (m_lineCaps[1].transform.renderer.material != mat)
            {
                m_lineCaps[1].transform.renderer.material = mat;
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
            Vector3 line2Point1 = m_selectedTokens[1].m_renderer.transform.position;
            line2Point1.y = 1;
            m_lineRenderer02.SetPosition(0, line2Point1);

            Vector3 line2Point2 = m_selectedTokens[2].m_renderer.transform.position;
            line2Point2.y = 1;
            m_lineRenderer02.SetPosition(1, line2Point2);

            m_lineCaps[2].position = line2Point2;
            if (m_lineCaps[2].transform.renderer.material != m_swapMat)
            {
                m_lineCaps[2].transform.renderer.material = m_swapMat;
            }
            
        }
    }
    /// <summary>
    /// Empties both lines and moves every cap to (20,20,20), the same position DrawLine gives an
    /// unused cap.
    /// </summary>
    public void ClearLine()
    {
        m_lineRenderer01.SetVertexCount(0);
        m_lineRenderer02.SetVertexCount(0);
        foreach (Transform cap in m_lineCaps)
        {
            if (cap.position != Vector3.one * 20)
            {
                cap.position = Vector3.one * 20;
            }
        }
    }
    /// <summary>
    /// Finds the party member that is thisChar by reference and calls Attack on it. thisChar must
    /// be a Character, or the cast throws InvalidCastException.
    /// </summary>
    public void CharAttack(Actor thisChar, float modifier)
    {
        foreach (Character character in m_party)
        {
            if (character == (Character)thisChar)
            {
                character.Attack(modifier);
                break;
            }
        }
    }
    /// <summary>
    /// TakeDamage returns whether the enemy survives. On death, scrolling stops, the board is
    /// cleared and the clip resumes.
    /// </summary>
    public void DamageEnemy(int damage, Color color)
    {
        bool living = m_currentEnemy.TakeDamage(damage, color);

        if (!living)
        {
            m_doScroll = false;
            TutorialPuzzleManager.m_puzzleManager.ClearBoard(true);
            AnimEvent_ResumeAnimTime();
            AnimEvent_NoTouch();
        }
    }
    /// <summary>
    /// Gets the damage from the enemy, then walks the party from target, wrapping from 3 to 0, and
    /// hits the first living member. Example: target 2 with slot 2 dead and slot 3 alive hits slot
    /// 3; if all four are dead, nobody is hit. target must be 0 to 3, and the party must hold four
    /// members.
    /// </summary>
    public void EnemyAttack(Actor attacker, int target)
    {
        int enemyDamage = m_currentEnemy.Attack();

        for (int i = 0; i < 4; i++)
        {
            Character character = m_party[target];
            if (character.isAlive)
            {
                character.TakeDamage(enemyDamage);
                break;
            }
            else
            {
                target += 1;
                if (target > 3)
                    target = 0;
            }
        }
    }
	/// <summary>
	/// Maps a code to a token. 1 is the enemy's attack token. The digits 2 to 5 select party slots
	/// 0 to 3, and the form of the code picks the kind: 2 attack, 22 base, 222 XP, 2222 static
	/// base, 2220 skull base, 2221 player skull. Codes 10 to 19, 110 and 111 select m_enemySpecials
	/// 0 to 11, and any other code returns null.
	/// </summary>
	public Token GetToken(int charType)
	{
		if (charType == 1)
        {
            return m_currentEnemy.attackToken;
		}
        if (charType == 2)
        {
            return m_party[0].attackToken;
		}
        if (charType == 3)
        {
            return m_party[1].attackToken;
		}
        if (charType == 4)
        {
            return m_party[2].attackToken;
		}
        if (charType == 5)
        {
            return m_party[3].attackToken;
		}
        if (charType == 22)
        {
            return m_party[0].baseToken;
		}
        if (charType == 33)
        {
            return m_party[1].baseToken;
		}
        if (charType == 44)
        {
            return m_party[2].baseToken;
		}
        if (charType == 55)
        {
            return m_party[3].baseToken;
        }
        if (charType == 222)
        {
            return m_party[0].XPToken;
		}
        if (charType == 333)
        {
            return m_party[1].XPToken;
		}
        if (charType == 444)
        {
            return m_party[2].XPToken;
		}
        if (charType == 555)
        {
            return m_party[3].XPToken;
		}
        if (charType == 2222)
        {
            return m_party[0].staticBaseToken;
		}
        if (charType == 3333)
        {
            return m_party[1].staticBaseToken;
		}
        if (charType == 4444)
        {
            return m_party[2].staticBaseToken;
		}
        if (charType == 5555)
        {
            return m_party[3].staticBaseToken;
		}
        if (charType == 2220)
        {
            return m_party[0].m_skullBaseToken;
		}
        if (charType == 3330)
        {
            return m_party[1].m_skullBaseToken;
		}
        if (charType == 4440)
        {
            return m_party[2].m_skullBaseToken;
		}
        if (charType == 5550)
        {
            return m_party[3].m_skullBaseToken;
		}
        if (charType == 2221)
        {
            return m_party[0].m_playerSkull;
		}
        if (charType == 3331)
        {
            return m_party[1].m_playerSkull;
		}
        if (charType == 4441)
        {
            return m_party[2].m_playerSkull;
		}
        if (charType == 5551)
        {
            return m_party[3].m_playerSkull;
		}
        if (charType == 10)
        {
            return m_enemySpecials[0];
		}
        if (charType == 11)
        {
            return m_enemySpecials[1];
		}
        if (charType == 12)
        {
            return m_enemySpecials[2];
		}
        if (charType == 13)
        {
            return m_enemySpecials[3];
		}
        if (charType == 14)
        {
            return m_enemySpecials[4];
		}
        if (charType == 15)
        {
            return m_enemySpecials[5];
		}
        if (charType == 16)
        {
            return m_enemySpecials[6];
		}
        if (charType == 17)
        {
            return m_enemySpecials[7];
		}
        if (charType == 18)
        {
            return m_enemySpecials[8];
		}
        if (charType == 19)
        {
            return m_enemySpecials[9];
		}
        if (charType == 110)
        {
            return m_enemySpecials[10];
		}
        if (charType == 111)
        {
            return m_enemySpecials[11];
		}
		return null;
	}
    /// <summary>
    /// Plays a random level-up clip, then levels the first party member of that class, refreshes
    /// its UI and plays the class animation. Every call counts toward m_levelsGained, even when no
    /// member has the class. The thirteenth call closes the messages and resumes the clip.
    /// </summary>
    public void LevelUp(Character.Class myClass)
    {
        int index = Random.Range(0, m_audioLevelUp.Length);
        AudioClip sfx = m_audioLevelUp[index];
        AudioManager.m_audioManager.PlaySFX(sfx);
        
        foreach (Character character in m_party)
        {
            if (character.myClass == myClass)
            {
                character.LevelUp();
                UIManager.m_UIManager.UpdateLevel(character);
                UIManager.m_UIManager.CheckButtonLevel(character);

                if (character.myClass == Character.Class.Fighter)
                {
                    m_LVLUP_Fighter.Play();
                }
                else if (character.myClass == Character.Class.Mage)
                {
                    m_LVLUP_Mage.Play();
                }
                else if (character.myClass == Character.Class.Healer)
                {
                    m_LVLUP_Healer.Play();
                }
                else if (character.myClass == Character.Class.Archer)
                {
                    m_LVLUP_Archer.Play();
                }
                break;
            }
        }
        m_levelsGained++;

        if (m_levelsGained >= 13)
        {
            AnimEvent_NoTouch();
            AnimEvent_DestroyMessage();
            AnimEvent_ResumeAnimTime();
        }
    }
    public void PlayDissolve()
    {
        AudioManager.m_audioManager.PlaySFX(m_audioDissolve);
    }
	/// <summary>
	/// Creates the settings prefab at the origin; Awake reads SettingsLoader.m_settingsLoader right
	/// after this call.
	/// </summary>
	private void SpawnSettingsLoader()
	{
		Instantiate(m_settingsLoaderOBJ, Vector3.zero, Quaternion.identity);
	}
    /// <summary>
    /// Linux players get a software cursor; every other platform lets Unity choose the mode.
    /// </summary>
    private CursorMode GetPlatformCursorMode()
    {
        if (Application.platform == RuntimePlatform.LinuxPlayer)
        {
            return CursorMode.ForceSoftware;
        }
        return CursorMode.Auto;
    }
}
