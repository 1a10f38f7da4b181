/*
 * Drives one party hero in a battle that is fought by matching tokens on a puzzle board. The
 * hero's health, damage, energy and status effects are derived from its stats and level, and the
 * hero reacts to hits, heals, shields and walls. Initialize or Reinitialize must run before
 * combat, because they store the puzzle and game managers and derive max health. After that, state
 * changes go through ChangeState, which shatters the hero's tokens, fires the UI and stats
 * updates, or starts the dissolve. Update then animates blinking, damage-over-time status effects
 * and the dissolve each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

/// <summary>
/// A party member built on Actor. Actor supplies the shared health, shield, status and timer fields
/// used here, such as m_currentHealth, m_doShield and m_poisonTimer.
/// </summary>
public class Character : Actor
{ 
	public Token m_baseToken;
    public Token m_staticBaseToken;
    public Token m_playerSkull;
    public Token m_skullBaseToken;
    public Token m_XPToken;

    /// <summary>
    /// Selects the class-specific branches: passive procs, stamina and synergy bonuses, special
    /// buttons, element colour and FX cleanup.
    /// </summary>
    protected Class m_class;
	/// <summary>
	/// Key passed to GameStats when the KO and combo counters are read and written for this hero.
	/// </summary>
	public GameStats.CharacterStats m_heroType;

    public int m_vitality = 1;              //effects max health
    public int m_attackPWR = 1;             //effects damage

    public int m_spirit = 1;               //effects charges for shield, revive, specials, etc
    /// <summary>
    /// Energy that must be reached to level up in GainEnergy; on Hard difficulty Initialize scales
    /// it once.
    /// </summary>
    protected int m_maxEnergy = 25;
    [SerializeThis]
    protected int m_level = 1;
    /// <summary>
    /// Snapshot of m_level, taken by Reinitialize and StartBonusMode so the earlier value can still
    /// be read afterwards.
    /// </summary>
    protected int m_lastLevel = 1;
    [SerializeThis]
    protected float m_internalLevel = 1;
    /// <summary>
    /// Snapshot of m_internalLevel taken before StartBonusMode raises it.
    /// </summary>
    protected float m_lastInternalLevel = 1;
    
    /// <summary>
    /// The playback speeds below are copied onto the matching animation clips in Start.
    /// </summary>
    public float m_attackSpeed = 1;
    public float m_runSpeed = 1;
    public float m_getHitSpeed = 1;
    public float m_getReadySpeed = 1;
    public float m_victorySpeed = 1;
    public float m_reviveNormalSpeed = 1;
    public float m_endGameSpeed = 1;
    public float m_deathSpeed = 1;
    
    /// <summary>
    /// Renderers toggled by index through ToggleFXOn/ToggleFXOff and by DisableFX.
    /// </summary>
    public Renderer[] m_FX;

    public MeshFilter m_faceFilter;
    /// <summary>
    /// Indexed by ChangeFaceState: 0 Idle, 1 Hit, 2 Blink, 3 KO, 4 Victory, 5 Attack, 6 Skill; an
    /// empty array turns off blinking in Update.
    /// </summary>
    public Mesh[] m_faceMeshes;

    /// <summary>
    /// Cleared when the hero enters Dead, and set again when it leaves Dead in ChangeState.
    /// </summary>
    protected bool m_isAlive = true;

    public bool isAlive
    {
        get { return m_isAlive; }
    }

    

    [SerializeThis] protected int m_currentEnergy;

    public enum FaceState { Idle, Blink, KO, Hit, Victory, Attack, Skill, Other };
    /// <summary>
    /// Read by Update to drive blinking; any state other than Idle or Blink pauses the blink loop.
    /// </summary>
    FaceState m_faceState;

    /// <summary>
    /// While true, DoDamage hits the wall held in m_wall instead of the enemy.
    /// </summary>
    protected bool m_wallActive = false;
    /// <summary>
    /// In tutorial mode, damage is not applied to health or to stats, and damage numbers use
    /// TutorialManager's prefab.
    /// </summary>
    protected bool m_tutorialActive = false;
    /// <summary>
    /// Hit points of the active wall; DoWall sets and tops it up, and DoDamage lowers it.
    /// </summary>
    protected int m_wallHealth;

    protected PuzzleManager m_puzzleManager;
    protected GameManager m_gameManager;

    protected Animation m_animation;
    /// <summary>
    /// Update puts the idle animation back only while this is true; Freeze clears it so a frozen
    /// hero stays still.
    /// </summary>
    protected bool m_returnToIdle = true;

    /// <summary>
    /// Live shield object, live wall object and the latest floating status text; the status text is
    /// replaced each time a new status is shown.
    /// </summary>
    GameObject m_shield,
               m_wall,
               m_currentStatusRoll;

    // New fields for common (all character) shared animation FX
    public AudioClip[] m_audioAttack;
    // For Disolve
    public Shader dissolveShader;
    public Texture2D dissolvePattern;
    public Color dissolveEmissionColor;
    public Renderer dissolveRenderer;
    public Renderer[] subMeshes;
    /// <summary>
    /// Set by ChangeState(Victory); Update then lowers sliceAmount each frame to dissolve the
    /// model.
    /// </summary>
    protected bool dissolve;
    /// <summary>
    /// Starts at zero and only decreases while dissolving.
    /// </summary>
    float sliceAmount;
    public float dissolveSpeed = 0.1f;
    /// <summary>
    /// Material captured in Initialize and put back on every slot when a tinting status (Freeze,
    /// Poison, LifeSteal) ends.
    /// </summary>
    Material m_sharedMaterial;
    // For instantiate tracking
    public GameObject[] instantiateFX;
    // For Blink
    float m_freezeTime = 10f;

    /// <summary>
    /// Delay before the next blink; the first is 2 s, later ones are rolled between 1 and 5 s.
    /// </summary>
    float m_blinkTime = 2f;
    float m_blinkTimer = 0f;
    // For damage rolls
    float attackModifier = 1.0f;

    #region GET SET
    public Token baseToken
    {
        get { return m_baseToken; }
    }

    public Token staticBaseToken
    {
        get { return m_staticBaseToken; }
    }

    public Token XPToken
    {
        get { return m_XPToken; }
    }

    /// <summary>
    /// Index of this hero in the party, taken from Actor's m_entityNum.
    /// </summary>
    public int charNum
    {
        get { return m_entityNum; }
    }

    public int level
    {
        get { return m_level; }
        set { m_level = value; }
    }

    public float internalLevel
    {
        get { return m_internalLevel; }
        set { m_internalLevel = value; }
    }

    public int maxHealth
    {
        get { return m_maxHealth; }
    }

    public int maxEnergy
    {
        get { return m_maxEnergy; }
    }

    public int currentEnergy
    {
        get { return m_currentEnergy; }
        set { m_currentEnergy = value; }
    }

    public Class myClass
    {
        get { return m_class; }
    }

    public bool tutorial
    {
        get { return m_tutorialActive; }
        set { m_tutorialActive = value; }
    }

    public int lastLevel
    {
        get { return m_lastLevel; }
        set { m_lastLevel = value; }
    }

    public float lastInternalLevel
    {
        get { return m_lastInternalLevel; }
        set { m_lastInternalLevel = value; }
    }
    #endregion
    #region Start/Init
    /// <summary>
    /// Copies the tuned speeds onto the clips. Every named clip except "death" must exist on the
    /// Animation component, which is why only "death" is checked before use.
    /// </summary>
    public void Start()
    {
        m_animation = (Animation)GetComponent("Animation");
        m_animation["attack"].speed = m_attackSpeed;
        m_animation["run"].speed = m_runSpeed;
        m_animation["getHit"].speed = m_getHitSpeed;
        m_animation["getReady"].speed = m_getReadySpeed;
        m_animation["victory"].speed = m_victorySpeed;
        m_animation["reviveNormal"].speed = m_reviveNormalSpeed;
        m_animation["standToWeak"].speed = m_endGameSpeed;
        
        if (m_animation["death"])
        {
            m_animation["death"].speed = m_deathSpeed;
        }
    }

    /// <summary>
    /// Must run before any combat call: it stores the managers that most methods read and fills the
    /// hero to full health. Worked example: baseHealth 100, vitality 20, internalLevel 5.7 gives
    /// floor 5 and (5+3)/4 = 2, so 100 + 20*2 = 140; a Fighter with fighterStamina 10 gets a 1.1
    /// multiplier, giving 154 after truncation.
    /// </summary>
    public void Initialize(int charaNumber, PuzzleManager puzzleManager, GameManager gameManager, Transform damageRoll)
    {
        m_puzzleManager = puzzleManager;
        m_gameManager = gameManager;
        m_entityNum = charaNumber;
        m_damageRoll = damageRoll;

        // Calculate Max Health from stats
        // Formula: baseHealth + (vit * ((floor(level) + 3) / 4))
        float staminaBonus = 1f;

        // The stamina bonus is a percentage, so fighterStamina 10 adds 0.10 to the multiplier.
        if (m_class == Class.Fighter && PartyManager.m_partyManager.fighterStamina > 0)
        {
            staminaBonus += PartyManager.m_partyManager.fighterStamina * 0.01f;
        }

        float vitality = m_vitality;
        float floored = Mathf.Floor(m_internalLevel);
        float baseHealth = m_baseHealth;
        float revisedHealth = (baseHealth + (vitality * ((floored + 3.0f) / 4.0f)) ) * staminaBonus;

        // The cast truncates, so 153.9 becomes 153.
        m_maxHealth = (int)revisedHealth;
        m_currentHealth = m_maxHealth;

        // Captured before any status can tint the instanced materials, so InflictStatus can
        // restore the original look later.
        m_sharedMaterial = dissolveRenderer.sharedMaterial;

        // Hard vs Normal difficulty
        if (SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Hard)
        {
            // The cast truncates the scaled cap; the scaling runs each time Initialize runs.
            m_maxEnergy = (int)(m_maxEnergy * SettingsLoader.m_settingsLoader.HardModeEnergyMod);
        }
        else if (SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Endless)
        {
            m_level = 99;
        }
    }

    /// <summary>
    /// Restores a hero from saved data. Max health is recomputed with the same formula as
    /// Initialize, but current health is left as loaded. A saved status is applied through
    /// InflictStatus, so the Archer ward roll also applies here. A hero at zero health is put
    /// straight into death without ChangeState, so no sounds, token shatter or KO counting happen.
    /// It is moved from the living list to the KO list instead.
    /// </summary>
    public void Reinitialize(int statusEffect)
    {
        m_animation = (Animation)GetComponent("Animation");
        // Calculate Max Health from stats
        // Formula: baseHealth + (vit * ((floor(level) + 3) / 4))
        float staminaBonus = 1f;

        if (m_class == Class.Fighter && PartyManager.m_partyManager.fighterStamina > 0)
        {
            staminaBonus += PartyManager.m_partyManager.fighterStamina * 0.01f;
        }

        float vitality = m_vitality;
        float floored = Mathf.Floor(m_internalLevel);
        float baseHealth = m_baseHealth;
        float revisedHealth = (baseHealth + (vitality * ((floored + 3.0f) / 4.0f)) ) * staminaBonus;

        m_maxHealth = (int)revisedHealth;
        // Syncs the snapshots so that a later comparison with lastLevel starts from the loaded
        // level.
        m_lastLevel = m_level;
        m_lastInternalLevel = m_internalLevel;

        // Zero is passed when there is no status to restore; any other value is cast to
        // StatusEffect.
        if (statusEffect != 0)
        {
            InflictStatus((StatusEffect)statusEffect);
        }


        if (m_currentHealth <= 0)
        {
            gameObject.animation.Stop();
            ChangeFaceState(FaceState.KO);

            gameObject.animation.Play("death");

            m_state = State.Dead;
            m_isAlive = false;
            // The living list is indexed by alive place, not by entity number, so the place is
            // looked up before removal.
            int aliveNum = PartyManager.m_partyManager.GetAliveListPlace(entityNum);
            PartyManager.m_partyManager.livingPartyList.RemoveAt(aliveNum);
            PartyManager.m_partyManager.koPartyList.Add(this);
        }
        else
        {
            CheckHealthState();
        }
    }
    #endregion

    #region Changing State
    /// <summary>
    /// Stores the state and swaps the face mesh. Other has no case, so it keeps whichever mesh is
    /// showing and also stops the blink loop in Update from replacing it.
    /// </summary>
    public void ChangeFaceState(FaceState newState)
    {
        m_faceState = newState;
        switch (m_faceState)
        {
            case FaceState.Idle:
                m_faceFilter.mesh = m_faceMeshes[0];
                break;
            case FaceState.Blink:
                m_faceFilter.mesh = m_faceMeshes[2];
                break;
            case FaceState.Hit:
                m_faceFilter.mesh = m_faceMeshes[1];
                break;
            case FaceState.KO:
                m_faceFilter.mesh = m_faceMeshes[3];
                break;
            case FaceState.Victory:
                m_faceFilter.mesh = m_faceMeshes[4];
                break;
            case FaceState.Attack:
                m_faceFilter.mesh = m_faceMeshes[5];
                break;
            case FaceState.Skill:
                m_faceFilter.mesh = m_faceMeshes[6];
                break;
        }
    }

	/// <summary>
	/// Central state transition; the state is stored before any side effect runs, so the calls made
	/// below read the new state. Leaving Dead marks the hero alive again. Dead and Weak shatter
	/// this hero's tokens, Victory starts the dissolve, and afterwards the board refreshes this
	/// hero's token state unless the hero is frozen or the board has no tokens.
	/// </summary>
	public void ChangeState(State newState)
	{
		State oldState = m_state;
		m_state = newState;
		
        if (oldState == State.Dead)
        {
            m_isAlive = true;
        }

        if (m_state == State.Dead) 
        {
			audio.clip = PartyManager.m_partyManager.m_audioKO;
			audio.Play();
			// Remove status effect on death
			InflictStatus(StatusEffect.None);

            

            if (m_doShield)
            {
                DismissShield();
            }
			
			m_isAlive = false;
			
            // If dead, change energy to 0
			m_currentEnergy = 0;
			UIManager.m_UIManager.UpdateEnergy(this);
			
            // Let the UI buttons know
			UIManager.m_UIManager.DisableButtons(this);

            // Character Shaking
			UIManager.m_UIManager.ShakeUI(this, 0.5f);

            // Increment your KO count
            int charKOs = GameStats.GetCharacterKOCount(m_heroType);
            charKOs++;
            GameStats.SetCharacterKOCount(m_heroType, charKOs);

			// Collects the ids of this hero's non-Blank tokens and hands them to a
			// TokenDestroyCollider spawned at the board's end, which shatters them with no delay.
			List<int> tokTypes = new List<int>();
           
            // Shatter all of this character's tokens
			ReadOnlyCollection<Token> allTokens = m_puzzleManager.puzzleBoard.Tokens;
			foreach(Token tok in allTokens)
			{
				if(tok.myChar == this && tok.type != Token.TokenType.Blank)
				{
					tokTypes.Add (tok.id);
				}
			}
			
			GameObject shatterCollider = (GameObject)Instantiate(m_puzzleManager.m_tokenDestroyCollider, m_puzzleManager.m_boardEnd.transform.position, m_puzzleManager.m_tokenDestroyCollider.transform.rotation);
			TokenDestroyCollider tdc = shatterCollider.GetComponent<TokenDestroyCollider>();
			tdc.Shatter(tokTypes, 0f);
			
			shatterCollider.animation.Play();
            
		}
		else if(m_state == State.Weak)
        {
            // Get rid of tokens in play, it's a go time.
            if (m_puzzleManager.puzzleState != PuzzleManager.PuzzleState.NoTokens)
            {// Shatter all of this character's tokens
                List<int> tokTypes = new List<int>();
                ReadOnlyCollection<Token> allTokens = m_puzzleManager.puzzleBoard.Tokens;
                foreach (Token tok in allTokens)
                {
                    if (tok.myChar == this && tok.type != Token.TokenType.Blank)
                    {
                        tokTypes.Add(tok.id);
                    }
                }

                GameObject shatterCollider = (GameObject)Instantiate(m_puzzleManager.m_tokenDestroyCollider, m_puzzleManager.m_boardEnd.transform.position, m_puzzleManager.m_tokenDestroyCollider.transform.rotation);
                TokenDestroyCollider tdc = shatterCollider.GetComponent<TokenDestroyCollider>();
                tdc.Shatter(tokTypes, 0f);

                shatterCollider.animation.Play();
            }
		}
        else if (m_state == State.Victory)
        {
            //Checks if the victorious character was using attack
            if (animation.IsPlaying("attack"))
                DisableFX();

            //Remove the Shield
            if(m_doShield)
                DismissShield();

            // Blink shows its mesh, then Other freezes that mesh in place because Other has no
            // case and stops Update's blink loop.
            ChangeFaceState(FaceState.Blink);
            ChangeFaceState(FaceState.Other);

            //Animation
            animation.Stop();
            animation.Play("standToWeak");
            
            audio.clip = m_gameManager.m_audioDissolve;
            audio.Play();

            // Change Shader
            Material[] mats = dissolveRenderer.materials;
            foreach (Material mat in mats)
            {
                mat.shader = dissolveShader;
                mat.SetColor("_DissolveEmissionColor", dissolveEmissionColor);
                mat.SetFloat("_DissolveEmissionThickness", -0.05f);
                mat.SetTexture("_DissolveTex", dissolvePattern);
                mat.SetTextureOffset("_DissolveTex", new Vector2(Random.Range(1f, 10f), Random.Range(1f, 10f)));
            }

            if (subMeshes.Length > 0)
            {
                foreach (Renderer subMesh in subMeshes)
                {
                    Material[] mats2 = subMesh.materials;
                    foreach (Material mat in mats2)
                    {
                        mat.shader = dissolveShader;
                        mat.SetColor("_DissolveEmissionColor", dissolveEmissionColor);
                        mat.SetFloat("_DissolveEmissionThickness", -0.05f);
                        mat.SetTexture("_DissolveTex", dissolvePattern);
                        mat.SetTextureOffset("_DissolveTex", new Vector2(Random.Range(1f, 10f), Random.Range(1f, 10f)));
                    }
                }
            }

            // Update reads this flag from the next frame on and starts lowering sliceAmount.
            dissolve = true;
        }


        // A frozen hero keeps its tokens locked; the token state is refreshed when Freeze ends in
        // InflictStatus.
        if (m_currentStatusEffect != StatusEffect.Freeze && m_puzzleManager.puzzleState != PuzzleManager.PuzzleState.NoTokens)
        {
            m_puzzleManager.ChangeTokenState(this);
        }
    }
    #endregion
    #region Energy
    // True if you have levelled
    public bool GainEnergy(int xp)
    {
        if (m_class == Class.Healer && PartyManager.m_partyManager.healerSynergy > 0)
        {
            float tempXP = xp;
            tempXP = tempXP * (1 + (PartyManager.m_partyManager.healerSynergy * 0.01f));
            xp = (int)tempXP;
        }

        bool leveledUp = false;
        if (m_currentStatusEffect != StatusEffect.Silence)
        {
            m_currentEnergy += xp;
            if (m_currentEnergy >= m_maxEnergy)
            {
                m_currentEnergy = 0;
                leveledUp = true;
            }
        }

        //Update
        int charCombos = GameStats.GetCharacterComboCount(m_heroType);
        charCombos += xp;
        GameStats.SetCharacterComboCount(m_heroType, charCombos);

        return leveledUp;
    }

    /// <summary>
    /// Raises internalLevel by 2.5 and rescales max health, keeping the same fraction of health.
    /// Worked example: 60 of 120 is 0.5; if the new max is 150, current health becomes 75. A dead
    /// hero (health 0) keeps its old max health and stays at 0, because the whole rescale is
    /// skipped.
    /// </summary>
    public void StartBonusMode()
    {
        m_lastInternalLevel = m_internalLevel;
        m_lastLevel = m_level;

        m_internalLevel += 2.5f;

        float staminaBonus = 1f;

        if (m_class == Class.Fighter && PartyManager.m_partyManager.fighterStamina > 0)
        {
            staminaBonus += PartyManager.m_partyManager.fighterStamina * 0.01f;
        }

        float vitality = m_vitality;
        float floored = Mathf.Floor(m_internalLevel);
        float baseHealth = m_baseHealth;
        float revisedHealth = (baseHealth + (vitality * ((floored + 3.0f) / 4.0f)) ) * staminaBonus;
        if (m_currentHealth > 0)
        {
            // The ratio must be taken from the old max before m_maxHealth is overwritten below.
            float healthRatio = (float)m_currentHealth / (float)m_maxHealth;

            m_maxHealth = (int)revisedHealth;

            float newCurrent = Mathf.Clamp(Mathf.Lerp(0f, revisedHealth, healthRatio), 0f, revisedHealth);

            m_currentHealth = (int)newCurrent;

            CheckHealthState();
            UIManager.m_UIManager.UpdateHealth(this);
        }

    }

    /// <summary>
    /// Raises the level, records a new record high outside the tutorial, and restores ten percent
    /// of max health. Worked example: 50 of 200 is 0.25, plus 0.1 gives 0.35, so health becomes 70.
    /// The 0.1 is added to the ratio, so a hero near full is capped at max health.
    /// </summary>
    public void LevelUp()
    {
        m_level++;

        if (!m_tutorialActive && m_level > m_gameManager.highestLevel)
        {
            m_gameManager.highestLevel = m_level;
        }

        // Restore a small bit of health too
        float healthRatio = (float)m_currentHealth / (float)m_maxHealth;

        float newCurrent = Mathf.Clamp(Mathf.Lerp(0f, m_maxHealth, healthRatio + 0.1f), 0f, m_maxHealth);

        m_currentHealth = (int)newCurrent;

        CheckHealthState();
        UIManager.m_UIManager.UpdateHealth(this);

        // Achievements fire only on the exact level reached, 20 or 60, so skipping past them does
        // not report.
        if (m_level == 20)
        {
            // Grinding Spot Achievement, out
            m_gameManager.ReportAchievement(DHAchievements.GRINDINGSPOT);
        }
        else if (m_level == 60)
        {
            // New Game Plus Achievement, out
            m_gameManager.ReportAchievement(DHAchievements.NEWGAMEPLUS);
        }

    }
    #endregion
    #region Update
    /// <summary>
    /// Runs each frame: the blink loop, the return to idle, at most one damage-over-time status
    /// effect, and the dissolve after Victory.
    /// </summary>
    void Update()
    {
        // Blink code
        if (m_faceMeshes.Length > 0)
        {
            if (m_faceState == FaceState.Idle)
            {
                // Idle waits m_blinkTime seconds, shows the Blink mesh, and rolls a new wait of 1
                // to 5 s; Blink goes back to Idle after 0.5 s.
                m_blinkTimer += Time.deltaTime;
                if (m_blinkTimer > m_blinkTime)
                {
                    m_blinkTimer = 0;
                    ChangeFaceState(FaceState.Blink);
                    m_blinkTime = Random.Range(1f, 5f);
                }
            }
            else if (m_faceState == FaceState.Blink)
            {
                m_blinkTimer += Time.deltaTime;
                if (m_blinkTimer > 0.5f)
                {
                    m_blinkTimer = 0;
                    ChangeFaceState(FaceState.Idle);
                }
            }
        }

        // Whenever no clip is playing, the hero falls back to idle, unless it is dead or frozen
        // (m_returnToIdle is false).
        if (!gameObject.animation.isPlaying && m_state != State.Dead && m_returnToIdle)
        {
            ChangeFaceState(FaceState.Idle);
            gameObject.animation.Play("idle");
        }
        
        // Poison ticks only during NormalMode, so specials and bonus phases pause it. Every 8 s it
        // deals 5% of max health through the party manager; for example, max 200 gives 10 damage
        // per tick.
        if (m_currentStatusEffect == StatusEffect.Poison && m_state != State.Dead && m_puzzleManager.puzzleState == PuzzleManager.PuzzleState.NormalMode)
        {

            m_poisonTimer += Time.deltaTime;
            if (m_poisonTimer >= 8)
            {
                Vector3 particleLocation = transform.position;

                Instantiate(PartyManager.m_partyManager.m_poisonDOTParticle,
                            particleLocation + PartyManager.m_partyManager.m_poisonDOTParticle.transform.position,
                            PartyManager.m_partyManager.m_poisonDOTParticle.transform.rotation);

                m_poisonTimer = 0;

                // Converted to float so the 5% share is computed before truncation; a max below 20
                // gives a tick of 0.
                float dotDamage = m_maxHealth;

                PartyManager.m_partyManager.DamageChar((int)(dotDamage * .05f), m_entityNum);

                AudioManager.m_audioManager.PlaySFX(PartyManager.m_partyManager.m_audioPoisonHit);
            }
        }
        else if (m_currentStatusEffect == StatusEffect.Freeze && m_state != State.Dead)
        {
            m_freezeTimer += Time.deltaTime;
            // Freeze ends on its own after m_freezeTime seconds; InflictStatus(None) resets the
            // timer and restores materials and tokens.
            if (m_freezeTimer >= m_freezeTime)
            {
                InflictStatus(StatusEffect.None);
            }
        }
        else if (m_currentStatusEffect == StatusEffect.LifeSteal && m_state != State.Dead && m_puzzleManager.puzzleState == PuzzleManager.PuzzleState.NormalMode)
        {
            m_lifeStealTimer += Time.deltaTime;
            if (m_lifeStealTimer >= 5)
            {

                Vector3 particleLocation = transform.position;

                Instantiate(PartyManager.m_partyManager.m_lifeStealDOTParticle,
                            particleLocation + PartyManager.m_partyManager.m_lifeStealDOTParticle.transform.position,
                            PartyManager.m_partyManager.m_lifeStealDOTParticle.transform.rotation);

                m_lifeStealTimer = 0;

                float dotDamage = m_maxHealth;

                PartyManager.m_partyManager.DamageChar((int)(dotDamage * .05f), m_entityNum);
                m_gameManager.HealEnemy((int)(dotDamage * .05f));
                AudioManager.m_audioManager.PlaySFX(PartyManager.m_partyManager.m_audioLifeStealHit);
            }

            
        }

        if (dissolve)
        {
            // sliceAmount falls from zero, so dissolvePower falls from 0.65 by sin(0.9), about
            // 0.78, per unit. The face is hidden once the power drops below 0.4, which is after
            // about 3.2 s at a dissolveSpeed of 0.1.
            sliceAmount -= Time.deltaTime * dissolveSpeed;
            float dissolvePower = 0.65f + (Mathf.Sin(0.9f) * sliceAmount);
            // Check if face should tween away smoothly too
            if (dissolvePower < 0.4f && m_faceFilter.gameObject.active)
            {
                m_faceFilter.gameObject.SetActiveRecursively(false);
            }
            Material[] mats = dissolveRenderer.materials;
            foreach (Material mat in mats)
            {
                mat.SetFloat("_DissolvePower", dissolvePower);
            }

            if (subMeshes.Length > 0)
            {
                foreach (Renderer subMesh in subMeshes)
                {
                    Material[] mats2 = subMesh.materials;
                    foreach (Material mat in mats2)
                    {
                        mat.SetFloat("_DissolvePower", dissolvePower);
                    }
                }
            }
        }
    }
    #endregion
    #region Actions
    /// <summary>
    /// Adds 20% of max health to current health and leaves Dead through ChangeState. The state
    /// depends on a 25% threshold: from 0 with max 100, health becomes 20, which is at most 25, so
    /// the hero goes to Weak. If the added amount truncates to 0, neither branch runs and the state
    /// stays Dead, but the revive animation still plays.
    /// </summary>
    public void Revive()
    {
        m_currentHealth = m_currentHealth + (int)(m_maxHealth * 0.2f);

        float lowHealthPercent = m_maxHealth * 0.25f;

        if (m_currentHealth <= lowHealthPercent && m_currentHealth > 0)
        {
            ChangeState(State.Weak);
        }
        else if (m_currentHealth > lowHealthPercent)
        {
            ChangeState(State.Normal);
        }

        m_animation.Stop();
        m_animation.Play("reviveNormal");
    }

    /// <summary>
    /// Ignored while dead. realLife is the part that fits under max health and is the number shown,
    /// for example max 100, current 90, heal 25 shows 10 and ends at 100.
    /// </summary>
    public void Heal(int life)
    {
        if (m_state != State.Dead)
        {

            int realLife = life;

            if (life > (m_maxHealth - m_currentHealth))
            {
                realLife = m_maxHealth - m_currentHealth;
            }

            m_currentHealth += life;

            if (m_currentHealth > m_maxHealth)
            {
                m_currentHealth = m_maxHealth;
            }

            CheckHealthState();

            DoHealRoll(realLife);
        }
    }

    /// <summary>
    /// Re-derives Normal or Weak from a 20% threshold and calls ChangeState only when the state
    /// would change, so Weak's token shatter is not repeated. At exactly zero health neither branch
    /// applies; death is handled by the callers.
    /// </summary>
    void CheckHealthState()
    {
        float lowHealthPercent = m_maxHealth * 0.2f;

        if (m_currentHealth <= lowHealthPercent && m_currentHealth > 0 && m_state != State.Weak)
        {
            ChangeState(State.Weak);
        }
        else if (m_currentHealth > lowHealthPercent && m_state != State.Normal)
        {
            ChangeState(State.Normal);
        }

    }

	/// <summary>
	/// Applies an incoming hit and returns false if it kills the hero. A single random roll decides
	/// this class's passive proc and the later Archer dodge. Order: class proc roll, shield absorb
	/// or Armor Pierce, proc effect, overkill cap for stats, damage number, health loss, then KO or
	/// hit reaction. In the tutorial no passive proc fires, health is not reduced, and damageTaken
	/// is not recorded.
	/// </summary>
	public bool TakeDamage(int damage)
	{
        bool willpowerCheck = false;    // mage
        bool armoredCheck = false;      // fighter
        bool karmaCheck = false;        // healer
        bool doDamageRoll = true;       // fighter (if true)
        bool attackAnim = true;

        float randomNum = Random.Range(0f, 1f);

        // Check for incomming status proc effects.
        if (m_class == Class.Mage && PartyManager.m_partyManager.mageWillpower > 0 && !m_tutorialActive)    // Mage
        {
            // Passive values are percentages; mageWillpower 15 procs when the roll is at most
            // 0.15.
            float willpowerCheckNum = PartyManager.m_partyManager.mageWillpower * 0.01f;
            if (randomNum <= willpowerCheckNum)
            {
                willpowerCheck = true;
            }
        }
        else if (m_class == Class.Fighter && PartyManager.m_partyManager.fighterArmor > 0 && !m_tutorialActive) // Fighter
        {
            float armoredCheckNum = PartyManager.m_partyManager.fighterArmor * 0.01f;
            if (randomNum <= armoredCheckNum)
            {
                armoredCheck = true;
            }
        }
        else if (m_class == Class.Healer && PartyManager.m_partyManager.healerKarma > 0 && !m_tutorialActive) // Healer
        {
            float karmaCheckNum = PartyManager.m_partyManager.healerKarma * 0.01f;
            if (randomNum <= karmaCheckNum)
            {
                // Karma turns the hit into a Healer heal, so the damage number and hit animation
                // are suppressed.
                karmaCheck = true;
                doDamageRoll = false;
                attackAnim = false;
            }
        }

        // Shield handling, is before anything else.
        int hitNum = damage;
        if (m_doShield)
        {
            // Worked example: 30 damage against a 20-point shield lets 10 through and leaves the
            // shield at -10, so it breaks. A shield larger than the hit lets 0 through.
            hitNum = Mathf.Clamp((damage - m_shieldAmnt), 0, damage);

            m_shieldAmnt -= damage;

            // Resize the shield.
            Vector3 sizeMin = Vector3.one * .25f;
            Vector3 sizeMax = Vector3.one;

            // A damaged shield scales from 0.25 at empty up to 1 at full; Vector3.Lerp clamps the
            // ratio, so an overdrawn shield shows at the minimum size.
            Vector3 newSize = Vector3.Lerp(sizeMin, sizeMax, (float)m_shieldAmnt / (float)m_maxShieldAmnt);

            m_shield.transform.localScale = newSize;

            if (m_shieldAmnt <= 0)
            {
                DismissShield();
                Vector3 newPos = transform.position;
                newPos.y += 1;
                newPos.z += 0.5f;
                Instantiate(PartyManager.m_partyManager.m_shieldShatterParticle, newPos,
                            PartyManager.m_partyManager.m_shieldShatterParticle.transform.rotation);
            }
            else
            {
                Hashtable shakeArgs = new Hashtable();
                shakeArgs["amount"] = new Vector3(0.1f, 0, 0.1f);
                shakeArgs["islocal"] = true;
                shakeArgs["time"] = 0.5;
                iTween.ShakePosition(m_shield.gameObject, shakeArgs);
            }

            damage = hitNum;
        }
        else if (m_currentStatusEffect == StatusEffect.ArmorPierce)
        {
            // Armor Pierce increases damage by 50%
            float armorPierceDamage = (damage * 1.5f);
            damage = (int)armorPierceDamage;
            hitNum = damage;
        }

        if (armoredCheck)
        {
            // Armored halves after the shield: 31 becomes 15 after truncation.
            float redux = damage * .5f;

            damage = (int)redux;
            hitNum = damage;
        }
        else if (karmaCheck)    // Redirect damage into a heal.
        {
            PartyManager.m_partyManager.HealChar(Class.Healer);
            damage = 0;
            hitNum = 0;
        }
        else if (willpowerCheck)
        {
            // Willpower leaves the damage as it is and grants 5 energy instead.
            PartyManager.m_partyManager.GainEnergy(m_entityNum, 5);
        }

        // For the damageTaken statistic, a lethal hit counts only the health the hero had left. An
        // Archer may dodge it entirely with the same roll used above.
        if (damage > m_currentHealth)
        {
            if (m_class == Class.Archer && PartyManager.m_partyManager.archerClairvoyance > 0 && !m_tutorialActive)
            {
                float clairBonus = PartyManager.m_partyManager.archerClairvoyance * 0.01f;

                if (randomNum <= clairBonus)
                {
                    damage = 0;
                    hitNum = 0;

                    attackAnim = false;
                }
                else
                {
                    hitNum = m_currentHealth;
                }

                
            }
            else
            {
                hitNum = m_currentHealth;
            }
        }

        // Combo Damage Storage

        if (!m_tutorialActive)
        {
            int totDam = m_gameManager.damageTaken;
            totDam += hitNum;

            m_gameManager.damageTaken = totDam;
        }

        // The damage number shows the full damage, even beyond remaining health.
        if (doDamageRoll)
        {
            DoDamageRoll(damage);
        }

        if (!m_tutorialActive)
        {
            m_currentHealth -= damage;
        }
        

        // An overkill hit can push health below zero, so it is clamped to 0, and the UI shakes
        // only for survivors.
        if (m_currentHealth < 0)
        {
            m_currentHealth = 0;
        }
        else if (m_currentHealth > 0)
        {
                UIManager.m_UIManager.ShakeUI(this, 0.2f);
        }

        if (attackAnim)
        {
            Vector3 newPos = transform.position;
            newPos.z++;
            newPos.y++;
            Instantiate(PartyManager.m_partyManager.m_hitParticle, newPos, Quaternion.identity);
        }

        // Reaching zero runs the death path in ChangeState, then swaps face and animation.
        if (m_currentHealth == 0)
        {
            ChangeState(State.Dead);

            if (animation.IsPlaying("attack"))
                DisableFX();

            ChangeFaceState(FaceState.KO);
            gameObject.animation.Play("death");
            return false;
        }

        CheckHealthState();

        // A shielded hero and a proc that cancelled the hit both skip the hit reaction; a frozen
        // hero keeps the face change but not the getHit animation.
        if (!m_doShield && attackAnim)
        {
            if (animation.IsPlaying("attack"))
                DisableFX();

            ChangeFaceState(FaceState.Hit);

            if (m_currentStatusEffect != StatusEffect.Freeze)
                gameObject.animation.Play("getHit");
        }

        return true;
	}


    /// <summary>
    /// Previews outgoing damage without applying it or rolling Blind. Worked example: baseDamage
    /// 10, attackPWR 8, internalLevel 9 gives (9+3)/4 = 3, so 10 + 24 = 34; times 1.5 is 51, and
    /// Weaken halves that to 25. The 9999 cap is applied after Weaken.
    /// </summary>
    public int GetDamage(float modifier)
    {//Capped at 9999
        float baseDam = m_baseDamage;
        float powerCharacter = m_attackPWR;
        float flooredLevel = Mathf.Floor(m_internalLevel);

        float revisedDamage = (baseDam + (powerCharacter * ((flooredLevel + 3.0f) / 4.0f))) * modifier;
        int finalDamage = (int)revisedDamage;

        if (m_currentStatusEffect == StatusEffect.Weaken)
        {
            // Halve damage
            float revisedDamage2 = finalDamage / 2f;
            finalDamage = (int)revisedDamage2;
        }

        if (finalDamage > 9999)
        {
            finalDamage = 9999;
        }

        return finalDamage;
    }

    

    /// <summary>
    /// Applies outgoing damage using the attackModifier last stored by Attack. The formula is the
    /// same as GetDamage, plus a Blind roll, and the result goes either to this hero's active wall
    /// or to the enemy. The element colour comes from the class: Archer green, Healer blue, Mage
    /// yellow, otherwise red.
    /// </summary>
    public void DoDamage()//Capped at 9999
    {
        float baseDam = m_baseDamage;
        float powerCharacter = m_attackPWR;
        float flooredLevel = Mathf.Floor(m_internalLevel);

        float revisedDamage = (baseDam + (powerCharacter * ((flooredLevel + 3.0f) / 4.0f))) * attackModifier;
        int finalDamage = (int)revisedDamage;

        if (m_currentStatusEffect == StatusEffect.Weaken)
        {
            // Halve damage
            float revisedDamage2 = finalDamage / 2f;
            finalDamage = (int)revisedDamage2;
        }

        if (finalDamage > 9999)
        {
            finalDamage = 9999;
        }

        if (m_currentStatusEffect == StatusEffect.Blind)
        {
            // Roll a percent chance
            int randomRoll = Random.Range(0, 100);
            // If greater than 50, do no damage.
            if (randomRoll > 50)
            {
                finalDamage = 0;
            }
        }

        // Check if you're attacking a player's wall or not
        if (m_wallActive)
        {
            m_wallHealth -= finalDamage;

            Color elementColor = Color.red;
            
            if (m_class == Class.Archer)
            {
                elementColor = Color.green;
            }
            else if (m_class == Class.Healer)
            {
                elementColor = Color.blue;
            }
            else if (m_class == Class.Mage)
            {
                elementColor = Color.yellow;
            }

            // A wall brought to zero or below shatters with the final hit's damage and is then
            // cleared through DoWall(false).
            if (m_wallHealth <= 0)
            {
                Vector3 newPos = m_wall.transform.position;
                newPos.y += 1;
                newPos.z += 0.5f;
                
                // Call the shatter effect on the wall.
                Wall wall = (Wall)m_wall.transform.GetComponent("Wall");
                wall.DestroyWall(finalDamage, elementColor);

                DoWall(false);
            }
            else
            {
                Wall wall = (Wall)m_wall.transform.GetComponent("Wall");
                wall.TakeDamage(finalDamage, elementColor);
            }
        }
        else
        {
            Color elementColor = Color.red;

            if (m_class == Class.Archer)
            {
                elementColor = Color.green;
            }
            else if (m_class == Class.Healer)
            {
                elementColor = Color.blue;
            }
            else if (m_class == Class.Mage)
            {
                elementColor = Color.yellow;
            }

            // The tutorial keeps its own enemy, reached through TutorialManager's manager instead
            // of the stored game manager.
            if (!m_tutorialActive)
            {
                m_gameManager.DamageEnemy(finalDamage, elementColor);
            }
            else
            {
                TutorialManager.m_gameManager.DamageEnemy(finalDamage, elementColor);
            }
        }
    }
    #endregion
	/// <summary>
	/// Stores the modifier for the following DoDamage, plays a random attack clip and starts the
	/// attack animation. m_audioAttack must hold at least one clip, since the index is drawn from 0
	/// up to its length.
	/// </summary>
	public void Attack(float modifier)
	{
        attackModifier = modifier;

        int randomAudioClip = Random.Range(0, m_audioAttack.Length);
        AudioClip attackClip = m_audioAttack[randomAudioClip];

        audio.clip = attackClip;
        audio.Play();

        // Check if you're interrupting attack with an attack
        if (animation.IsPlaying("attack"))
            DisableFX();

        ChangeFaceState(FaceState.Attack);
        gameObject.animation.Play("attack");
	}

    /// <summary>
    /// Creates the shield on the first charge and then adds charge up to m_maxShieldAmnt. A full
    /// shield ignores further charges and shows no number. A charging shield scales from 0.5 to 1,
    /// unlike the 0.25 floor used when it takes damage.
    /// </summary>
    public void ChargeShield(int amount)
    {
        if (m_state != State.Dead)
        {
            bool isNewShield = false;
            if (!m_doShield)
            {
                m_doShield = true;
                isNewShield = true;
                // Point of creation.
                Vector3 pos1 = transform.position;
                
                // Create new shield
                m_shield = (GameObject)(Instantiate(PartyManager.m_partyManager.m_shield,
                                                    pos1, Quaternion.identity));

                pos1.y += 1;
                pos1.z += 0.5f;
                audio.clip = PartyManager.m_partyManager.m_audioShieldCreate;
                audio.Play();

                Instantiate(PartyManager.m_partyManager.m_shieldCreateParticle, 
                            pos1, PartyManager.m_partyManager.m_shieldCreateParticle.transform.rotation);
            }

            if (m_shieldAmnt < m_maxShieldAmnt)
            {
                // The displayed number is the requested amount, not the part that fit under the
                // cap.
                m_shieldAmnt = Mathf.Clamp(m_shieldAmnt + amount, 0, m_maxShieldAmnt);

                DoDamageRoll(amount);

                Vector3 sizeMin = (Vector3.one * .5f);
                Vector3 sizeMax = Vector3.one;

                Vector3 newSize = Vector3.Lerp(sizeMin, sizeMax, (float)m_shieldAmnt / (float)m_maxShieldAmnt);

                m_shield.transform.localScale = newSize;

                Vector3 pos2 = transform.position;
                pos2.y += 1;
                pos2.z += 0.5f;

                // Charge FX and sound are throttled through the current special's timer: they play
                // only when it is zero, and then it is set to 0.5. A brand-new shield skips them
                // because its creation effect just played.
                if (!isNewShield && (m_puzzleManager.currentSpecial != null) && (m_puzzleManager.currentSpecial.m_shieldChargeFXTimer == 0.0f))
                {
                    m_puzzleManager.currentSpecial.m_shieldChargeFXTimer = 0.5f;

                    Instantiate(PartyManager.m_partyManager.m_shieldChargeParticle, 
                                pos2, PartyManager.m_partyManager.m_shieldChargeParticle.transform.rotation);

                    audio.clip = PartyManager.m_partyManager.m_audioShieldCharge;
                    audio.Play();
                }
            }
        }
    }

    /// <summary>
    /// Destroys the shield object and resets the Actor shield fields; callers check m_doShield
    /// first, since m_shield is not cleared.
    /// </summary>
    public void DismissShield()
    {
        Destroy(m_shield.gameObject);

        m_doShield = false;
        m_shieldAmnt = 0;
    }

    /// <summary>
    /// Replaces the current status; passing None clears it. An Archer with ward may block any real
    /// status on a percent roll; the block happens before anything is changed, so the UI is not
    /// updated either. Ending Freeze, Poison or LifeSteal restores the shared material and resets
    /// that status's timer. The new status applies its tint, UI or token effects, and any status
    /// other than None shows a floating label.
    /// </summary>
    public void InflictStatus(StatusEffect newStatus)
    {
        //"Ward" Archer ability
        if (m_class == Class.Archer && PartyManager.m_partyManager.archerWard > 0 && newStatus != StatusEffect.None)
        {
            float randomNum = Random.Range(0f, 1f);
            float wardNum = PartyManager.m_partyManager.archerWard * 0.01f;

            if (randomNum <= wardNum)
            {
                return;
            }
        }

        StatusEffect oldStatus = m_currentStatusEffect;
        m_currentStatusEffect = newStatus;
        
        UIManager.m_UIManager.UpdateStatusEffect(m_class, newStatus);
        string statusText = "TEST";

        if (oldStatus == StatusEffect.Freeze || oldStatus == StatusEffect.Poison || oldStatus == StatusEffect.LifeSteal)
        {
            // New arrays filled with m_sharedMaterial replace the tinted per-renderer instances on
            // every slot.
            Material[] mats = new Material[dissolveRenderer.materials.Length];
            for (int i = 0; i < mats.Length; i++)
            {
                mats[i] = m_sharedMaterial;
            }
            
            dissolveRenderer.materials = mats;

            foreach (Renderer subMesh in subMeshes)
            {
                mats = new Material[subMesh.materials.Length];
                for (int i = 0; i < mats.Length; i++)
                {
                    mats[i] = m_sharedMaterial;
                }

                subMesh.materials = mats;
            }
        }

        if (oldStatus == StatusEffect.Poison)
        {
            m_poisonTimer = 0;
        }
        else if (oldStatus == StatusEffect.Freeze)
        {
            m_returnToIdle = true;
            m_freezeTimer = 0;
            // Unfreezing hands the tokens back to the board, because ChangeState skips the refresh
            // while frozen.
            m_puzzleManager.ChangeTokenState(this);
        }
        else if (oldStatus == StatusEffect.LifeSteal)
        {
            m_lifeStealTimer = 0;
        }

        if (newStatus == StatusEffect.Silence)
        {
            statusText = "SILENCE";
            // Silence empties energy and looks up this class's special buttons; the first one in
            // the Active state is passed to UIManager.ActivateSpecial, and the search stops there.
            m_currentEnergy = 0;
            UIManager.m_UIManager.UpdateEnergy(this);
            Button[] specialArray = UIManager.m_UIManager.fighterSpecials;

            if (m_class == Class.Mage)
            {
                specialArray = UIManager.m_UIManager.mageSpecials;
            }
            else if (m_class == Class.Healer)
            {
                specialArray = UIManager.m_UIManager.healerSpecials;
            }
            else if (m_class == Class.Archer)
            {
                specialArray = UIManager.m_UIManager.archerSpecials;
            }

            foreach (Button special in specialArray)
            {
                if (special.state == Button.ButtonState.Active)
                {
                    UIManager.m_UIManager.ActivateSpecial(special);
                    break;
                }
            }
        }
        else if (newStatus == StatusEffect.Freeze)
        {
            // Need to deselect highlighted tokens
            List<Token> highlight = m_gameManager.selectedTokens;
            if (highlight.Count > 0)
            {
                Token firstToken = highlight[0];
                if (firstToken.myChar.entityNum == m_entityNum)
                {
                    foreach (Token tokUnselect in highlight)
                    {
                        if (tokUnselect.gameObject.animation.isPlaying)
                        {
                            tokUnselect.gameObject.animation.Stop();
                        }
                        tokUnselect.ChangeSelectState(Token.SelectState.Unselected);
                    }

                    m_gameManager.ClearSelection();
                    m_gameManager.ClearLine();
                }
            }

            foreach (Material mat in dissolveRenderer.materials)
            {
                mat.SetColor("_Color", Color.blue);
            }

            foreach (Renderer subMesh in subMeshes)
            {
                foreach (Material mat in subMesh.materials)
                {
                    mat.SetColor("_Color", Color.blue);
                }
            }

            statusText = "FREEZE";
            m_returnToIdle = false;

            // Check if you're interrupting attack with an attack
            if (animation.IsPlaying("attack"))
                DisableFX();

            // Stopping animation with m_returnToIdle false leaves the frozen hero in its current
            // pose until Freeze ends.
            m_animation.Stop();
            m_puzzleManager.ChangeTokenState(this);
        }
        else if (newStatus == StatusEffect.Blind)
        {
            statusText = "BLIND";
        }
        else if (newStatus == StatusEffect.ArmorPierce)
        {
            statusText = "ARMOR \n PIERCE";
        }
        else if (newStatus == StatusEffect.LifeSteal)
        {
            foreach (Material mat in dissolveRenderer.materials)
            {
                mat.SetColor("_Color", new Color(0.5f, 0, 0.5f, 1));
            }

            foreach (Renderer subMesh in subMeshes)
            {
                foreach (Material mat in subMesh.materials)
                {
                    mat.SetColor("_Color", new Color(0.5f, 0, 0.5f, 1));
                }
            }

            statusText = "LIFE \n STEAL";

            // Need particle effect the moment it's inflicted
            Vector3 particleLocation = transform.position;

            Instantiate(PartyManager.m_partyManager.m_lifeStealDOTParticle,
                        particleLocation + PartyManager.m_partyManager.m_lifeStealDOTParticle.transform.position,
                        PartyManager.m_partyManager.m_lifeStealDOTParticle.transform.rotation);
        }
        else if (newStatus == StatusEffect.Weaken)
        {
            statusText = "WEAK";
        }
        else if (newStatus == StatusEffect.Poison)
        {
            foreach (Material mat in dissolveRenderer.materials)
            {
                mat.SetColor("_Color", new Color(0f, 0.5f, 0, 1));
            }

            foreach (Renderer subMesh in subMeshes)
            {
                foreach (Material mat in subMesh.materials)
                {
                    mat.SetColor("_Color", new Color(0f, 0.5f, 0, 1));
                }
            }

            statusText = "POISON";

            // Need particle effect the moment it's inflicted
            Vector3 particleLocation = transform.position;

            Instantiate(PartyManager.m_partyManager.m_poisonDOTParticle,
                        particleLocation + PartyManager.m_partyManager.m_poisonDOTParticle.transform.position,
                        PartyManager.m_partyManager.m_poisonDOTParticle.transform.rotation);
        }

        if (newStatus != StatusEffect.None)
        {
            // New status message.
            Vector3 damagePos = transform.position;
            damagePos.y += 1;
            damagePos.z += 1;
            StatusRoll statusRoll = ((GameObject)Instantiate(GameManager.m_gameManager.m_statusRoll, damagePos,
                                    GameManager.m_gameManager.m_statusRoll.transform.rotation)).GetComponent<StatusRoll>();

            // Only the newest status label is kept; the previous one is destroyed before the new
            // one is stored.
            if (m_currentStatusRoll != null)
            {
                Destroy(m_currentStatusRoll);
                m_currentStatusRoll = null;
            }

            m_currentStatusRoll = statusRoll.gameObject;

            statusRoll.Initialize(statusText);
        }
    }

    /// <summary>
    /// true creates a wall with (encounterNum + 1) * 20 health, for example 60 at encounter 2.
    /// While a wall is already up, true adds the same amount and clamps at 500. false destroys an
    /// active wall; false with no wall does nothing.
    /// </summary>
    public void DoWall(bool activateWall)
    {
        if (activateWall && !m_wallActive)
        {
            m_wall = (GameObject)Instantiate(PartyManager.m_partyManager.m_wall,
                                             transform.position, Quaternion.identity);

            m_wallActive = true;
            m_wallHealth = (m_puzzleManager.encounterNum + 1) * 20;
        }
        else if (activateWall && m_wallActive)
        {
            m_wallHealth = Mathf.Clamp(m_wallHealth + (m_puzzleManager.encounterNum + 1) * 20, 0, 500);
        }
        else if (!activateWall && m_wallActive)
        {
            Destroy(m_wall);
            m_wallHealth = 0;
            m_wallActive = false;
        }
    }

    /// <summary>
    /// Fighter specials with these tags return early, so the hero does not celebrate while one of
    /// them is running. Otherwise the victory clip plays at once if idle, or is queued after the
    /// current clip.
    /// </summary>
    public void Victory()
    {
        if (m_puzzleManager.m_puzzleState == PuzzleManager.PuzzleState.SpecialMode && this.m_class == Character.Class.Fighter)
        {
            if (m_puzzleManager.currentSpecial.tag == "FighterSpecial01" ||
                m_puzzleManager.currentSpecial.tag == "FighterSpecial02" ||
                m_puzzleManager.currentSpecial.tag == "FighterSpecial03")
            {
                return;
            }
        }

        ChangeFaceState(FaceState.Victory);
        if (m_animation.IsPlaying("idle"))
        {
            m_animation.Stop();
            m_animation.Play("victory");
        }
        else
        {
            m_animation.PlayQueued("victory");
        }
    }

    /// <summary>
    /// Shows a floating number at the damage-roll anchor, jittered by up to 0.25 on x and z. The
    /// tutorial takes its prefab from TutorialManager's manager.
    /// </summary>
    private void DoDamageRoll(int amount)
    {
        Vector3 damagePos = m_damageRoll.transform.position;
        damagePos.x += Random.Range(-0.25f, 0.25f);
        damagePos.z += Random.Range(-0.25f, 0.25f);

        if (m_tutorialActive)
        {
            GameObject damageRoll = (GameObject)Instantiate(TutorialManager.m_gameManager.m_damageRoll, damagePos,
                    TutorialManager.m_gameManager.m_damageRoll.transform.rotation);
            DamageGUI damageGUI = (DamageGUI)damageRoll.transform.GetComponent("DamageGUI");
            damageGUI.StartRoll(amount, Color.white);
        }
        else
        {
            GameObject damageRoll = (GameObject)Instantiate(m_gameManager.m_damageRoll, damagePos,
                                                        m_gameManager.m_damageRoll.transform.rotation);

            DamageGUI damageGUI = (DamageGUI)damageRoll.transform.GetComponent("DamageGUI");
            damageGUI.StartRoll(amount, Color.white);
        }
    }

    /// <summary>
    /// Same placement as DoDamageRoll, but starts the heal variant of the number.
    /// </summary>
    private void DoHealRoll(int amount)
    {
        Vector3 damagePos = m_damageRoll.transform.position;
        damagePos.x += Random.Range(-0.25f, 0.25f);
        damagePos.z += Random.Range(-0.25f, 0.25f);

        if (m_tutorialActive)
        {
            GameObject damageRoll = (GameObject)Instantiate(TutorialManager.m_gameManager.m_damageRoll, damagePos,
                    TutorialManager.m_gameManager.m_damageRoll.transform.rotation);
            DamageGUI damageGUI = (DamageGUI)damageRoll.transform.GetComponent("DamageGUI");
            damageGUI.StartHealRoll(amount, Color.white);
        }
        else
        {
            GameObject damageRoll = (GameObject)Instantiate(m_gameManager.m_damageRoll, damagePos,
                                                            m_gameManager.m_damageRoll.transform.rotation);
            DamageGUI damageGUI = (DamageGUI)damageRoll.transform.GetComponent("DamageGUI");
            damageGUI.StartHealRoll(amount, Color.white);
        }
    }

    #region Face FX
    /// <summary>
    /// Only indices beyond the array's end are ignored.
    /// </summary>
    public void ToggleFXOn(int item)
    {
        if (item < m_FX.Length)
        {
            Renderer renderFX = m_FX[item];
            renderFX.enabled = true;
        }
    }

    public void ToggleFXOff(int item)
    {
        if (item < m_FX.Length)
        {
            Renderer renderFX = m_FX[item];
            renderFX.enabled = false;
        }
    }

    /// <summary>
    /// Turns off the attack FX for each class; Enemy has no case and is left untouched.
    /// </summary>
    void DisableFX()
    {
        switch (m_class)
        {
            case Class.Fighter:
                ToggleFXOn(0);
                ToggleFXOff(1);
                break;
            case Class.Mage:
                GetComponent<ParticleToggle>().TogglePfxOFF(0);
                break;
            case Class.Healer:
                ToggleFXOff(0);
                GetComponent<ParticleToggle>().TogglePfxOFF(0);
                break;
            case Class.Archer:
                GetComponent<ParticleToggle>().TogglePfxOFF(0);
                ToggleFXOff(0);
                break;
        }
    }
    #endregion
    #region Actions
    public void Run()
    {
        animation.Stop();
        ChangeFaceState(FaceState.Idle);
        animation.Play("run");
    }

    /// <summary>
    /// A frozen hero ignores this; otherwise the Healer shows its KO face and the others their
    /// Victory face.
    /// </summary>
    public void GetReady()
    {
        if (m_currentStatusEffect != StatusEffect.Freeze)
        {
            animation.Stop();

            if (m_class == Class.Healer)
            {
                ChangeFaceState(FaceState.KO);
            }
            else
            {
                ChangeFaceState(FaceState.Victory);
            }
            animation.Play("getReady");
        }
    }
    #endregion
    #region Tutorial Dialogue
    /// <summary>
    /// Setting Other first stops Update's blink loop from overwriting the chosen mesh.
    /// </summary>
    public void ChangeFaceMesh(int meshNum)
    {
        ChangeFaceState(FaceState.Other);
        m_faceFilter.mesh = m_faceMeshes[meshNum];
    }
    #endregion
    #region Animation Events
    // Note: Instantiate prefab, not the gameobject!
    public void AnimEvent_SpawnNewParticle(int FXNum)
    {
        if (FXNum < instantiateFX.Length)
        {
            GameObject subFX = instantiateFX[FXNum];
            Instantiate(subFX, gameObject.transform.position, subFX.transform.rotation);
        }
    }
    #endregion

    public enum Class { Fighter, Mage, Healer, Archer, Enemy };
}
