using UnityEngine;
using System.Collections;

/// <summary>
/// Enemy side of a battle. Awake scales stats and board tokens once for the selected difficulty.
/// TakeDamage drives the weak and dead states, and in endless mode it respawns the enemy in place
/// instead of killing it. Status effects (poison, weak, armor pierce) stack amounts and mirror
/// their state in the GameManager enemy icons.
/// </summary>
public class Enemy : Actor
{
    // public
    public GameStats.EnemyStats m_enemyType;
    /// <summary>
    /// Added to the attack token's maxHP, and the result is clamped to 1..3 before a skull prefab
    /// is picked. Has no effect outside hard mode.
    /// </summary>
    public int m_HardModeAttackHPMod = 0;   // change attack HP by this much in hard mode
    /// <summary>
    /// Added to each special token's maxHP, and the result is clamped to 1..3. A type with no
    /// prefab for the resulting HP keeps its original token.
    /// </summary>
    public int m_HardModeHexHPMod = 0;      // change hex HP by this much in hard mode

    public GameObject m_special;        // prefab to use for special
    public Token m_staticAttackToken;   // attack token to plant in static spaces
    public Token[] m_specialTokenList;  // token choices to plant in static spaces
    public float m_getReadySpeed = 1.0f;
    public float m_minIdleSpeed = 1.0f;
    public float m_maxIdleSpeed = 1.0f;
    public float m_getHitSpeed = 1.0f;
    public float m_attackSpeed = 1.0f;
    public float m_deathSpeed = 1.0f;
    public float m_deathShakeTime = 3f;
    public float m_hexSpeed = 1.0f;
    public float m_breathAttackSpeed = 1.0f;
    public float m_victorySpeed = 1.0f;

    // endless
    public MeshRenderer[] m_art;
    public bool m_endless = false;
    public Animation[] m_endlessCharacters;
    /// <summary>
    /// Cached in Awake and used to set clip speeds and play death. Other calls go through the
    /// inherited animation property.
    /// </summary>
    private Animation m_animation;

    // Shader stuff
    public Shader dissolveShader;         // holds the shader
    public Texture2D dissolvePattern = null;     // holds a dissolve pattern
    public Color dissolveEmissionColor;  // holds color for glow effect
    public Renderer dissolveRenderer;     // holds this mesh´s renderer
    public Renderer[] subMeshes;        // in case of having submeshes

    public GameObject m_hitParticle;

    public GameObject[] m_hexParticles;
    // sounds
    public AudioClip m_audioHex;
    public AudioClip[] m_getHit;
    public AudioClip[] m_miscAudio;   // 0 = victory

    /// <summary>
    /// Starts at 0 and only decreases once dissolve is set. Update feeds it into _DissolvePower.
    /// </summary>
    float sliceAmount;  // from 0.0 to 1.0
    float m_victoryAnimTimer = 0f;
    float m_clearBoardTimer = 0f;

    /// <summary>
    /// Set when the Dead state is entered. From then on Update advances the dissolve shader every
    /// frame.
    /// </summary>
    bool dissolve = false;
    public float dissolveSpeed = 0.1f;
    public bool tutorial
    {
        get { return m_tutorialActive; }
        set { m_tutorialActive = value; }
    }
    private bool m_tutorialActive = false;
    private bool m_gameOver = false;
    /// <summary>
    /// Set on an endless respawn. Update waits for this flag and the NoTokens puzzle state before
    /// restarting the board.
    /// </summary>
    bool m_boardCleared = false;
    private bool m_bannerPlayed = false;

    #region Access Properties
    public Token[] specialTokenList
    {
        get { return m_specialTokenList; }
    }
    public int specialTokenCount
    {
        // Number of special token choices. After Awake this can hold hard-mode replacements.
        get { return m_specialTokenList.Length; }
    }
    public Token staticAttackToken
    {
        get { return m_staticAttackToken; }
    }
    public bool poisonState
    {
        get { return m_doPoison; }
    }
    public bool weakState
    {
        get { return m_doWeak; }
    }
    public bool armorPierceState
    {
        get { return m_doArmorPierce; }
    }
    public int poisonAmt
    {
        get { return m_poisonAmnt; }
    }
    public int weakAmt
    {
        get { return m_weakAmnt; }
    }
    public int armorPierceAmt
    {
        get { return m_armorPierceAmnt; }
    }
    #endregion

    #region Unity Methods
    void Awake()
    {
        // Change stats depending on selected difficulty
        if (SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Hard)
        {
            // multiply health by difficulty
            float newHP = (float)m_baseHealth * SettingsLoader.m_settingsLoader.HardModeEnemyHealthMod;
            // The cast truncates toward zero, e.g. 45 * 1.5 = 67.5 gives 67. A tiny base with a
            // mod below 1 can therefore reach 0.
            m_baseHealth = (int)newHP;
            // multiply damage by difficulty
            float newDamage = (float)m_baseDamage * SettingsLoader.m_settingsLoader.HardModeEnemyDamageMod;
            m_baseDamage = (int)newDamage;

            if (m_HardModeAttackHPMod != 0)
            {
                // Clamped so a prefab always exists for the value, e.g. maxHP 3 with mod +1 gives
                // 4, clamped to 3. Resources paths must match these names exactly or the load
                // returns null.
                int newHPForSkull = Mathf.Clamp(m_attackToken.maxHP + m_HardModeAttackHPMod, 1, 3);
                if (newHPForSkull == 1)
                {
                    // load 1 hp skull
                    GameObject AttackTokenPrefab = Resources.Load("EnemyTokens/SkullToken_1HP") as GameObject;
                    GameObject StaticAttackTokenPrefab = Resources.Load("EnemyTokens/SkullTokenStatic_1HP") as GameObject;
                    m_attackToken = AttackTokenPrefab.GetComponent("Token") as Token;
                    m_staticAttackToken = StaticAttackTokenPrefab.GetComponent("Token") as Token;
                }
                else if (newHPForSkull == 2)
                {
                    // load 2 hp skull
                    GameObject AttackTokenPrefab = Resources.Load("EnemyTokens/SkullToken_2HP") as GameObject;
                    GameObject StaticAttackTokenPrefab = Resources.Load("EnemyTokens/SkullTokenStatic_2HP") as GameObject;
                    m_attackToken = AttackTokenPrefab.GetComponent("Token") as Token;
                    m_staticAttackToken = StaticAttackTokenPrefab.GetComponent("Token") as Token;
                }
                else if (newHPForSkull == 3)
                {
                    // load 3 hp skull
                    GameObject AttackTokenPrefab = Resources.Load("EnemyTokens/SkullToken_3HP") as GameObject;
                    GameObject StaticAttackTokenPrefab = Resources.Load("EnemyTokens/SkullTokenStatic_3HP") as GameObject;
                    m_attackToken = AttackTokenPrefab.GetComponent("Token") as Token;
                    m_staticAttackToken = StaticAttackTokenPrefab.GetComponent("Token") as Token;
                }
            }

            if (m_HardModeHexHPMod != 0)
            {
                // An empty list skips the loop entirely.
                if (m_specialTokenList.Length > 0)
                {
                    for (int i = 0; i < m_specialTokenList.Length; i++ )
                    {
                        Token hexToken = m_specialTokenList[i];
                        // Same 1..3 clamp as the skull. Only Haste, Silence and Wall have a 1HP
                        // prefab, so other types clamped to 1 keep their original token.
                        int newHPForHex = Mathf.Clamp(hexToken.maxHP + m_HardModeHexHPMod, 1, 3);
                        GameObject modifiedHex = null;
                        // Types not listed here leave modifiedHex null and the token is left as
                        // is.
                        switch (hexToken.m_specialType)
                        {
                            case Token.SpecialType.ArmorPierce:
                                    if (newHPForHex == 2)
                                    {
                                        modifiedHex = Resources.Load("EnemyTokens/Specials/ArmorPierceToken_2HP") as GameObject;
                                    }
                                    else if (newHPForHex == 3)
                                    {
                                        modifiedHex = Resources.Load("EnemyTokens/Specials/ArmorPierceToken_3HP") as GameObject;
                                    }
                                break;
                            case Token.SpecialType.Blind:
                                if (newHPForHex == 2)
                                {
                                    modifiedHex = Resources.Load("EnemyTokens/Specials/BlindToken_2HP") as GameObject;
                                }
                                else if (newHPForHex == 3)
                                {
                                    modifiedHex = Resources.Load("EnemyTokens/Specials/BlindToken_3HP") as GameObject;
                                }
                                break;
                            case Token.SpecialType.Bomb:
                                if (newHPForHex == 2)
                                {
                                    modifiedHex = Resources.Load("EnemyTokens/Specials/BombToken_2HP") as GameObject;
                                }
                                else if (newHPForHex == 3)
                                {
                                    modifiedHex = Resources.Load("EnemyTokens/Specials/BombToken_3HP") as GameObject;
                                }
                                break;
                            case Token.SpecialType.CriticalStrike:
                                if (newHPForHex == 2)
                                {
                                    modifiedHex = Resources.Load("EnemyTokens/Specials/CriticalToken_2HP") as GameObject;
                                }
                                else if (newHPForHex == 3)
                                {
                                    modifiedHex = Resources.Load("EnemyTokens/Specials/CriticalToken_3HP") as GameObject;
                                }
                                break;
                            case Token.SpecialType.Freeze:
                                if (newHPForHex == 2)
                                {
                                    modifiedHex = Resources.Load("EnemyTokens/Specials/FreezeToken_2HP") as GameObject;
                                }
                                else if (newHPForHex == 3)
                                {
                                    modifiedHex = Resources.Load("EnemyTokens/Specials/FreezeToken_3HP") as GameObject;
                                }
                                break;
                            case Token.SpecialType.Haste:
                                if (newHPForHex == 1)
                                {
                                    modifiedHex = Resources.Load("EnemyTokens/Specials/HasteToken_1HP") as GameObject;
                                }
                                else if (newHPForHex == 2)
                                {
                                    modifiedHex = Resources.Load("EnemyTokens/Specials/HasteToken_2HP") as GameObject;
                                }
                                else if (newHPForHex == 3)
                                {
                                    modifiedHex = Resources.Load("EnemyTokens/Specials/HasteToken_3HP") as GameObject;
                                }
                                break;
                            case Token.SpecialType.LifeSteal:
                                if (newHPForHex == 2)
                                {
                                    modifiedHex = Resources.Load("EnemyTokens/Specials/LifeStealToken_2HP") as GameObject;
                                }
                                else if (newHPForHex == 3)
                                {
                                    modifiedHex = Resources.Load("EnemyTokens/Specials/LifeStealToken_3HP") as GameObject;
                                }
                                break;
                            case Token.SpecialType.Poison:
                                if (newHPForHex == 2)
                                {
                                    modifiedHex = Resources.Load("EnemyTokens/Specials/PoisonToken_2HP") as GameObject;
                                }
                                else if (newHPForHex == 3)
                                {
                                    modifiedHex = Resources.Load("EnemyTokens/Specials/PoisonToken_3HP") as GameObject;
                                }
                                break;
                            case Token.SpecialType.Restore:
                                if (newHPForHex == 2)
                                {
                                    modifiedHex = Resources.Load("EnemyTokens/Specials/RestoreToken_2HP") as GameObject;
                                }
                                else if (newHPForHex == 3)
                                {
                                    modifiedHex = Resources.Load("EnemyTokens/Specials/RestoreToken_3HP") as GameObject;
                                }
                                break;
                            case Token.SpecialType.Silence:
                                if (newHPForHex == 1)
                                {
                                    modifiedHex = Resources.Load("EnemyTokens/Specials/SilenceToken_1HP") as GameObject;
                                }
                                else if (newHPForHex == 2)
                                {
                                    modifiedHex = Resources.Load("EnemyTokens/Specials/SilenceToken_2HP") as GameObject;
                                }
                                else if (newHPForHex == 3)
                                {
                                    modifiedHex = Resources.Load("EnemyTokens/Specials/SilenceToken_3HP") as GameObject;
                                }
                                break;
                            case Token.SpecialType.Wall:
                                if (newHPForHex == 1)
                                {
                                    modifiedHex = Resources.Load("EnemyTokens/Specials/WallToken_1HP") as GameObject;
                                }
                                else if (newHPForHex == 2)
                                {
                                    modifiedHex = Resources.Load("EnemyTokens/Specials/WallToken_2HP") as GameObject;
                                }
                                else if (newHPForHex == 3)
                                {
                                    modifiedHex = Resources.Load("EnemyTokens/Specials/WallToken_3HP") as GameObject;
                                }
                                break;
                            case Token.SpecialType.Weaken:
                                if (newHPForHex == 2)
                                {
                                    modifiedHex = Resources.Load("EnemyTokens/Specials/WeakToken_2HP") as GameObject;
                                }
                                else if (newHPForHex == 3)
                                {
                                    modifiedHex = Resources.Load("EnemyTokens/Specials/WeakToken_3HP") as GameObject;
                                }
                                break;
                        }
                        if (modifiedHex != null)
                        {
                            // Replaces the array slot in place. The serialized list on this
                            // instance now holds the hard-mode token.
                            m_specialTokenList[i] = modifiedHex.GetComponent("Token") as Token;
                        }
                    }
                }
            }

        }
        else if (SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Easy)
        {
            // multiply health by difficulty
            float newHP = (float)m_baseHealth * SettingsLoader.m_settingsLoader.EasyModeEnemyHealthMod;
            m_baseHealth = (int)newHP;
            // multiply damage by difficulty
            float newDamage = (float)m_baseDamage * SettingsLoader.m_settingsLoader.EasyModeEnemyDamageMod;
            m_baseDamage = (int)newDamage;
        }
        // Set after the difficulty scaling, so max health reflects the scaled base. Endless
        // respawns overwrite it later.
        m_maxHealth = m_baseHealth;

        // set speed of animations
        float initialIdleSpeed = Random.Range(m_minIdleSpeed, m_maxIdleSpeed);
        m_animation = GetComponent("Animation") as Animation;
        // getReady, idle, getHit, attack and death are indexed without a null check, so the
        // Animation must contain them. hex, breath and victory are optional.
        m_animation["getReady"].speed = m_getReadySpeed;
        m_animation["idle"].speed = initialIdleSpeed;
        m_animation["getHit"].speed = m_getHitSpeed;
        m_animation["attack"].speed = m_attackSpeed;
        m_animation["death"].speed = m_deathSpeed;
        if (m_animation["hex"] != null)
        {
            m_animation["hex"].speed = m_hexSpeed;
        }
        if (m_animation["breath"] != null)
        {
            m_animation["breath"].speed = m_breathAttackSpeed;
        }
        if (m_animation["victory"] != null)
        {
            m_animation["victory"].speed = m_victorySpeed;
        }

        // randomize start time of idle
        float idleStartTimer = Random.Range(0f, m_animation["idle"].length);
        m_animation["idle"].time = idleStartTimer;
    }

    void ChangeState(State newState)
    {
        // The state is stored before the side effects run, so code triggered below already sees
        // the new state.
        m_state = newState;

        // special behavior for weak&dead state
        if(newState == State.Weak)
        {
            if (!m_tutorialActive)
            {
                // Token state is changed before the shatter. The board scan then collects every
                // non-blank token this enemy owns.
                PuzzleManager.m_puzzleManager.ChangeTokenState(this);
                // shatter all tokens for this character (shouldn't be more than 3)
                System.Collections.Generic.List<int> conversionIDs = new System.Collections.Generic.List<int>();
                System.Collections.ObjectModel.ReadOnlyCollection<Token> tokenBoard = PuzzleManager.m_puzzleManager.puzzleBoard.Tokens;
                foreach (Token tok in tokenBoard)
                {
                    if (tok.myChar == this && tok.type != Token.TokenType.Blank)
                    {
                        conversionIDs.Add(tok.id);
                    }
                }

                GameObject spawnedDestroyCollider = Instantiate(PuzzleManager.m_puzzleManager.m_tokenDestroyCollider,
                    PuzzleManager.m_puzzleManager.m_boardEnd.position, PuzzleManager.m_puzzleManager.m_tokenDestroyCollider.transform.rotation) as GameObject;
                TokenDestroyCollider destroyCollider = spawnedDestroyCollider.GetComponent<TokenDestroyCollider>();
                // A delay of 0 shatters the collected tokens immediately. The spawned collider's
                // own animation plays alongside.
                destroyCollider.Shatter(conversionIDs, 0f);
                spawnedDestroyCollider.animation.Play();
            }
            else
            {
                TutorialPuzzleManager.m_puzzleManager.ChangeTokenState(this);
                // shatter all tokens for this character (shouldn't be more than 3)
                System.Collections.Generic.List<int> conversionIDs = new System.Collections.Generic.List<int>();
                System.Collections.ObjectModel.ReadOnlyCollection<Token> tokenBoard = TutorialPuzzleManager.m_puzzleManager.puzzleBoard.Tokens;
                foreach (Token tok in tokenBoard)
                {
                    if (tok.myChar == this && tok.type != Token.TokenType.Blank)
                    {
                        conversionIDs.Add(tok.id);
                    }
                }

                GameObject spawnedDestroyCollider = Instantiate(TutorialPuzzleManager.m_puzzleManager.m_tokenDestroyCollider,
                    TutorialPuzzleManager.m_puzzleManager.m_boardEnd.position, TutorialPuzzleManager.m_puzzleManager.m_tokenDestroyCollider.transform.rotation) as GameObject;
                TokenDestroyCollider destroyCollider = spawnedDestroyCollider.GetComponent<TokenDestroyCollider>();
                // Must be flagged before Shatter so the collider works against the tutorial board.
                destroyCollider.isTutorial = true;
                destroyCollider.Shatter(conversionIDs, 0f);
                spawnedDestroyCollider.animation.Play();
            }
        }
        else if( newState == State.Dead )
        {
            if (!m_tutorialActive)
            {
                // if a mage special is active, end it
                if (PuzzleManager.m_puzzleManager.puzzleState == PuzzleManager.PuzzleState.SpecialMode
                    && PuzzleManager.m_puzzleManager.currentSpecial.tag == "MageSpecial01")
                {
                    PuzzleManager.m_puzzleManager.EndSpecial(true);
                }

                // kill status icons
                GameManager.m_gameManager.m_poisonIcon_Enemy.renderer.enabled = false;
                GameManager.m_gameManager.m_weakIcon_Enemy.renderer.enabled = false;
                GameManager.m_gameManager.m_armorPierceIcon_Enemy.renderer.enabled = false;

                // stop input launching the next battle
                PuzzleManager.m_puzzleManager.ChangePuzzleState(PuzzleManager.PuzzleState.NoTokens);

                // empty the board since we´re ending the encounter
                PuzzleManager.m_puzzleManager.ClearBoard(true);
            }

            // play the rest of the death animation
            m_animation.Play("death");

            // play the death effect

            dissolveRenderer.material.shader = dissolveShader;
            dissolveRenderer.material.SetColor("_DissolveEmissionColor", dissolveEmissionColor);
            dissolveRenderer.material.SetFloat("_DissolveEmissionThickness", -0.05f);
            dissolveRenderer.material.SetTexture("_DissolveTex", dissolvePattern);
            // A random texture offset in 1..10 on each axis makes the dissolve pattern differ from
            // death to death.
            dissolveRenderer.material.SetTextureOffset("_DissolveTex", new Vector2(Random.Range(1f, 10f), Random.Range(1f, 10f)));

            // Each sub mesh gets the same dissolve setup so the whole model fades together. An
            // empty array skips this step.
            if (subMeshes.Length > 0)
            {
                foreach (Renderer _renderer in subMeshes)
                {
                    _renderer.material.shader = dissolveShader;
                    _renderer.material.SetColor("_DissolveEmissionColor", dissolveEmissionColor);
                    _renderer.material.SetFloat("_DissolveEmissionThickness", -0.05f);
                    _renderer.material.SetTexture("_DissolveTex", dissolvePattern);
                    _renderer.material.SetTextureOffset("_DissolveTex", new Vector2(Random.Range(1f, 10f), Random.Range(1f, 10f)));
                }
            }
            dissolve = true;

            // shake the camera
            if (!m_tutorialActive)
                GameManager.m_gameManager.PlayDissolve();
            else
                TutorialManager.m_gameManager.PlayDissolve();

            // The camera shakes for m_deathShakeTime seconds, 3 by default.
            CamShake(m_deathShakeTime);
        }
        
    }

    /// <summary>
    /// Initializes the enemy character and sets their current health.
    /// </summary>
    /// <param name="damageRoll">A GameObject for damage rolls to spawn at.</param>
    public void Initialize(Transform damageRoll, int enemyNum)
    {
        // set current health
        m_currentHealth = m_baseHealth;

        // set damage roll marker
        m_damageRoll = damageRoll;

        // set enemy id num
        m_entityNum = enemyNum;
    }

    public void Reinitialize()
    {
        // Already at or below zero: a dead enemy is not moved back to weak.
        if (m_currentHealth <= 0)
        {
            return;
        }
        else
        {
            // check if we need to go to weak state
            float weakAt = (float)m_baseHealth * 0.20f;
            if (m_currentHealth <= weakAt && m_currentHealth > 0 && m_state != State.Weak)
            {
                ChangeState(State.Weak);
            }
        }
    }

    /// <summary>
    /// Checks if the enemy character is alive
    /// </summary>
    /// <returns>true if the enemy is not in the dead state</returns>
    public bool IsAlive()
    {
        // Only the Dead state counts as not alive. Weak is still alive.
        if (m_state == State.Dead)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reduces the enemy's health by the specified amount and plays a hit animation.
    /// </summary>
    /// <param name="damage">Amount to reduce health by.</param>
    public bool TakeDamage(int damage, Color color)
    {
        if (m_doArmorPierce)
        {
            // Armor pierce is added before health is reduced, so the damage roll shows the boosted
            // total, e.g. 12 + 3 = 15.
            damage += m_armorPierceAmnt; // extra damage for armor pierce
        }

        // reduce health
        m_currentHealth -= damage;
        DoDamageRoll(damage, color);

        // play a sound
        if(m_getHit.Length > 0)
        {
            int sound = Random.Range( 0, m_getHit.Length );
            AudioClip newClip = m_getHit[ sound ];
            audio.clip = newClip;
            audio.Play();
        }
        

        // check health
        // check if we need to go to weak state
        float weakAt = (float)m_baseHealth * 0.20f;
        // Endless enemies never enter the weak state. Their low-health tokens are not shattered.
        if (m_currentHealth <= weakAt && m_currentHealth > 0 && m_state != State.Weak && !m_endless)
        {
            ChangeState(State.Weak);
        }

        // Check if Dead
        if (m_currentHealth <= 0)
        {
            if (m_endless)
            {
                // Every endless hero plays death on the enemy respawn. Heroes caught mid-attack
                // have their attack effects switched off first.
                foreach(Animation anim in m_endlessCharacters)
                {
                    if (anim.IsPlaying("attack"))
                    {
                        // turn effects off
                        Character tempChar = anim.transform.GetComponent("Character") as Character;
                            switch(tempChar.m_heroType)
                            {
                                case GameStats.CharacterStats.Fighter:
                                    tempChar.ToggleFXOn(0);
                                    tempChar.ToggleFXOff(1);
                                    break;
                                case GameStats.CharacterStats.Mage:
                                    anim.transform.GetComponent<ParticleToggle>().TogglePfxOFF(0);
                                    break;
                                case GameStats.CharacterStats.Healer:
                                    tempChar.ToggleFXOff(0);
                                    anim.transform.GetComponent<ParticleToggle>().TogglePfxOFF(0);
                                    break;
                                case GameStats.CharacterStats.Archer:
                                    anim.transform.GetComponent<ParticleToggle>().TogglePfxOFF(0);
                                    tempChar.ToggleFXOff(0);
                                    break;
                            }
                    }
                    anim.Stop();
                    anim.Play("death");
                }

                // advance encounter num
                PuzzleManager.m_puzzleManager.encounterNum++;

                // Endless health scales with the encounter count, e.g. base 100 with encounterNum
                // now 2 gives 300. The count must be incremented first.
                m_maxHealth = m_baseHealth * (PuzzleManager.m_puzzleManager.encounterNum + 1);

                PuzzleManager.m_puzzleManager.currentEncounter.RandomizeValues(PuzzleManager.m_puzzleManager.encounterNum);
                // Respawn damage is 10 per encounter level, e.g. encounterNum 2 gives 30. This
                // ignores the difficulty-scaled base damage.
                m_baseDamage = 10 * (PuzzleManager.m_puzzleManager.encounterNum + 1);
                // Refill happens after the new max is set, so the enemy returns at full scaled
                // health.
                m_currentHealth = m_maxHealth;

                // play a sound!
                audio.clip = PartyManager.m_partyManager.m_audioKO;
                audio.Play();

                foreach(Character hero in PartyManager.m_partyManager.partyList)
                {
                    // StartBonusMode is called twice per hero on each endless kill.
                    for (int bonus = 0; bonus < 2; bonus++)
                    {
                        hero.StartBonusMode();
                    }
                }

                // if a mage special is active, end it
                if (PuzzleManager.m_puzzleManager.puzzleState == PuzzleManager.PuzzleState.SpecialMode)
                {
                    PuzzleManager.m_puzzleManager.EndSpecial(true);
                }

                // wipe status effects
                m_doPoison = false;
                m_poisonAmnt = 0;
                m_poisonTimer = 0f;
                m_doWeak = false;
                m_weakAmnt = 0;
                m_doArmorPierce = false;
                m_armorPierceAmnt = 0;

                GameManager.m_gameManager.m_poisonIcon_Enemy.renderer.enabled = false;
                GameManager.m_gameManager.m_weakIcon_Enemy.renderer.enabled = false;
                GameManager.m_gameManager.m_armorPierceIcon_Enemy.renderer.enabled = false;

                // stop input launching the next battle
                m_boardCleared = true;
                PuzzleManager.m_puzzleManager.ChangePuzzleState(PuzzleManager.PuzzleState.NoTokens);
                PuzzleManager.m_puzzleManager.ClearBoard(true);
                // The enemy stays alive in endless mode, so the caller is told the hit was
                // survived.
                return true;
            }
            else
            {
                // Health is clamped to 0 so overkill does not leave a negative value.
                m_currentHealth = 0;

                // trigger special dead behavior
                ChangeState( State.Dead );

                return false;
            }
            
            
        }
        else if( damage > 0 )
        {
            // chance to poison on DAMAGE!
            if (color == Color.green && PartyManager.m_partyManager.archerVenom > 0f && !m_doPoison && !m_tutorialActive)
            {
                float roll = Random.Range(0f, 1f);   // generate random between 0 and 1
                // archerVenom is a percentage, e.g. 25 gives a 0.25 chance.
                float poisonChance = PartyManager.m_partyManager.archerVenom * 0.01f; // convert % to raw value
                if (roll <= poisonChance)
                {
                    // try poisoning
                    float amt = 1f * ((Archer.m_archer.internalLevel + 3f) / 4f);
                    InflictPoison((int)amt);
                }
            }
            // trigger special damaged behavior
            if(m_endless)
            {
                // get random character, interrupt attack
                Animation anim = m_endlessCharacters[Random.Range(0, m_endlessCharacters.Length)];
                if(anim.IsPlaying("attack"))
                {
                    // turn effects off
                    Character tempChar = anim.transform.GetComponent("Character") as Character;
                    switch (tempChar.m_heroType)
                    {
                        case GameStats.CharacterStats.Fighter:
                            tempChar.ToggleFXOn(0);
                            tempChar.ToggleFXOff(1);
                            break;
                        case GameStats.CharacterStats.Mage:
                            anim.transform.GetComponent<ParticleToggle>().TogglePfxOFF(0);
                            break;
                        case GameStats.CharacterStats.Healer:
                            tempChar.ToggleFXOff(0);
                            anim.transform.GetComponent<ParticleToggle>().TogglePfxOFF(0);
                            break;
                        case GameStats.CharacterStats.Archer:
                            anim.transform.GetComponent<ParticleToggle>().TogglePfxOFF(0);
                            tempChar.ToggleFXOff(0);
                            break;
                    }
                }
                anim.Stop();
                anim.Play("getHit");
            }
            else
            {
                // play an animation
                animation.Stop();
                animation.Play("getHit");
                // shake the player when hit
                Hashtable shakeArgs = new Hashtable();
                shakeArgs.Add("amount", new Vector3 (0.2f, 0f, 0.2f));
                shakeArgs.Add("islocal", true);
                shakeArgs.Add("time", 0.5);
                iTween.ShakePosition(gameObject, shakeArgs);

                // bash!
                if (m_hitParticle != null)
                {
                    // The prefab's own position is treated as an offset from the enemy.
                    Instantiate(m_hitParticle, gameObject.transform.position + m_hitParticle.transform.position, m_hitParticle.transform.rotation);
                }
            }
            
        }

        return true;
    }

    /// <summary>
    /// Function called by AnimationEvent. Calculates the ATT of the Enemy and returns it.
    /// </summary>
    /// <returns>damage of enemy</returns>
    /// <summary> 
    /// Also triggers the attacking animation.
    /// </summary>
    public int Attack()
    {
        // start attack animation
        if(m_endless)
        {
            // get random character, attack
            Animation anim = m_endlessCharacters[Random.Range(0, m_endlessCharacters.Length)];
            anim.Stop();
            anim.Play("attack");
        }
        else
            animation.Play("attack");

        float str = 1f;
        float damageToGive = m_baseDamage * str;

        if (m_doWeak)   // reduce outgoing damage if we´re attacking
        {
            // Weak subtracts a flat amount, e.g. 30 damage with weak 10 gives 20. The result is
            // floored at 0.
            damageToGive -= m_weakAmnt;
            if (damageToGive < 0)   // can´t go below 0!
            {
                damageToGive = 0;
            }
        }

        // Truncates the float back to an int.
        return (int)damageToGive;   // return ATT
    }

    /// <summary>
    /// Inflicts Poison on the Enemy (stacks with pre-existing poison)
    /// </summary>
    /// <param name="amount">Amount of Poison to pass to the enemy.</param>
    public void InflictPoison(int amount)
    {
        // The icon is only switched on the first time. Later calls just bounce it and stack the
        // amount.
        if(!m_doPoison)
        {
            m_doPoison = true;
            GameManager.m_gameManager.m_poisonIcon_Enemy.renderer.enabled = true;
        }
        GameManager.m_gameManager.m_poisonIcon_Enemy.transform.animation.Play("IconBounce");
        m_poisonAmnt += amount;
        // The inflicted amount is shown as a green roll, not as damage taken.
        DoDamageRoll(amount, Color.green);
    }
    /// <summary>
    /// Inflicts Weak on the Enemy (stacks with pre-existing weak)
    /// </summary>
    /// <param name="amount">Amount of Weak to pass to the enemy.</param>
    public void InflictWeak(int amount)
    {
        if(!m_doWeak)
        {
            m_doWeak = true;
            GameManager.m_gameManager.m_weakIcon_Enemy.renderer.enabled = true;
        }
        GameManager.m_gameManager.m_weakIcon_Enemy.transform.animation.Play("IconBounce");
        m_weakAmnt += amount;
        DoDamageRoll(amount, Color.green);
    }
    /// <summary>
    /// Inflicts ArmorPierce on the Enemy (stacks with pre-existing ArmorPierce)
    /// </summary>
    /// <param name="amount">Amount of ArmorPierce to pass to the enemy.</param>
    public void InflictArmorPierce(int amount)
    {
        if(!m_doArmorPierce)
        {
            m_doArmorPierce = true;
            GameManager.m_gameManager.m_armorPierceIcon_Enemy.renderer.enabled = true;
        }
        GameManager.m_gameManager.m_armorPierceIcon_Enemy.transform.animation.Play("IconBounce");
        m_armorPierceAmnt += amount;
        DoDamageRoll(amount, Color.green);
    }

    /// <summary>
    /// Called by animation event. Inflicts a random status effect (except Wall, Restore) on a character of possession.
    /// Only affects Endless Mode.
    /// </summary>
    /// <param name="charNum">The index of the character on their character list to inflict.</param>
    public void AnimEvent_InflictRandomStatus(int charNum)
    {
        // roll for effect
        int effectToInflict = Random.Range(0, 7);
        Actor.StatusEffect selectedEffect = StatusEffect.ArmorPierce;
        switch (effectToInflict)
        {
            case 0: selectedEffect = StatusEffect.ArmorPierce;
                break;
            case 1: selectedEffect = StatusEffect.Blind;
                break;
            case 2: selectedEffect = StatusEffect.Freeze;
                break;
            case 3: selectedEffect = StatusEffect.LifeSteal;
                break;
            case 4: selectedEffect = StatusEffect.Poison;
                break;
            case 5: selectedEffect = StatusEffect.Silence;
                break;
            case 6: selectedEffect = StatusEffect.Weaken;
                break;
        }

        // apply effect to character specified
        Character[] tempParty = PartyManager.m_partyManager.partyList;
        // charNum indexes partyList directly and must be within its bounds. Dead heroes are
        // skipped.
        Character targetChar = tempParty[charNum];
        if(targetChar.isAlive)
            targetChar.InflictStatus(selectedEffect);
    }

    public void ClearStatusEffects()
    {
        // Each effect is reset only if active, and its icon is hidden with it.
        if (m_doPoison)
        {
            m_doPoison = false;
            m_poisonAmnt = 0;
            m_poisonTimer = 0f;
            GameManager.m_gameManager.m_poisonIcon_Enemy.renderer.enabled = false;
        }
        if(m_doWeak)
        {
            m_doWeak = false;
            m_weakAmnt = 0;
            GameManager.m_gameManager.m_weakIcon_Enemy.renderer.enabled = false;
        }
        if(m_doArmorPierce)
        {
            m_doArmorPierce = false;
            m_armorPierceAmnt = 0;
            GameManager.m_gameManager.m_armorPierceIcon_Enemy.renderer.enabled = false;
        }
        
    }

    void Update()
    {
        if(m_endless)
        {
            // wait until the board is cleared, then start a new encounter and start the puzzle
            if (PuzzleManager.m_puzzleManager.m_puzzleState == PuzzleManager.PuzzleState.NoTokens && m_boardCleared)
            {
                // Counts time after the endless board clear. The banner shows at 1.5 s and play
                // resumes at 3 s.
                m_clearBoardTimer += Time.deltaTime;
                // play a banner
                if(m_clearBoardTimer > 1.5f && !m_bannerPlayed)
                {
                    GameManager.m_gameManager.BattleStartBanner();
                    m_bannerPlayed = true;
                }
                if (m_clearBoardTimer > 3f)
                {
                    // NormalMode is set first, and the flags reset so the restart runs once per
                    // clear.
                    PuzzleManager.m_puzzleManager.ChangePuzzleState(PuzzleManager.PuzzleState.NormalMode);
                    m_clearBoardTimer = 0f;
                    m_boardCleared = false;
                    m_bannerPlayed = false;
                    PuzzleManager.m_puzzleManager.SpawnTokenMoveBarrier();
                }
            }
            // force idle animations that stopped
            foreach(Animation anim in m_endlessCharacters)
            {
                // Endless heroes fall back to idle whenever a clip ends.
                if(!anim.isPlaying)
                {
                    anim.Play("idle");
                }
            }
        }

        // if we´re in this weird state, the death anim probably skipped or the event didnt trigger
        if (m_state == State.Dead && !m_tutorialActive && !gameObject.animation.IsPlaying("death"))
        {
            Debug.Log("anim event missed/skipped, triggering end encounter");
            EndEncounter();
            return;
        }

        // play idle if animation isnt playing
        if (!gameObject.animation.isPlaying && m_state != State.Dead && !m_endless)
        {
            gameObject.animation.Play("idle");
        }

        // hacky game over check to make the enemy do the victory animation
        if(m_gameOver && m_state != State.Dead)
        {
            m_victoryAnimTimer += Time.deltaTime;
            // The victory animation waits at least 2 s after game over and until idle is playing.
            if(m_victoryAnimTimer > 2f && animation.IsPlaying("idle"))
            {
                // Pushes the timer far negative so the 2 s check never passes again and victory
                // plays once.
                m_victoryAnimTimer = -1e9f;
                animation.Stop();
                // getReady stands in for enemies that have no victory clip.
                if(animation["victory"] != null)
                {
                    animation.Play("victory");
                }
                else
                {
                    animation.Play("getReady");
                }
            }
        }
        
        // try dealing poison damage
        if(m_doPoison && PuzzleManager.m_puzzleManager.m_puzzleState == PuzzleManager.PuzzleState.NormalMode
            && GameManager.m_gameManager.gameState == GameManager.GameState.Active)
        {
            m_poisonTimer += Time.deltaTime;
            // Deals the full stacked amount every 10 s, e.g. poison 3 gives 3 per tick. The timer
            // restarts at 0.
            if(m_poisonTimer >= 10f)
            {
                // clear timer
                m_poisonTimer = 0f;
                // take poison!
                GameManager.m_gameManager.DamageEnemy(m_poisonAmnt, Color.green);
            }
        }

        if (dissolve)
        {
            sliceAmount -= Time.deltaTime * dissolveSpeed;
            // sin(0.9) is about 0.783, so with speed 0.1 the power drops from 0.65 to about 0.572
            // after 1 s.
            dissolveRenderer.material.SetFloat("_DissolvePower", 0.65f + Mathf.Sin(0.9f) * sliceAmount);
            if(subMeshes.Length > 0)
            {
                foreach(Renderer r in subMeshes)
                {
                    r.material.SetFloat("_DissolvePower", 0.65f + Mathf.Sin(0.9f) * sliceAmount);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Ends the encounter if this is a normal, non-tutorial enemy. Just calls PuzzleManager.EndEncounter.
    /// </summary>
    public void EndEncounter()
    {
        // Tutorial enemies never end the encounter.
        if (!m_tutorialActive)
            PuzzleManager.m_puzzleManager.EndEncounter();
    }

    /// <summary>
    /// Clears all status effects and heals 1/4 of the boss' total HP. Used for Endless Mode.
    /// </summary>
    public void Restore()
    {
        ClearStatusEffects();
        // Heals a quarter of base health, e.g. 2000 gives 500. Large bases are capped, e.g. 5000
        // gives 1250, capped to 999.
        float HPtoGive = ((float)m_baseHealth / 4);
        if (HPtoGive > 999f)
            HPtoGive = 999f;
        Heal((int)HPtoGive);
        // plant tokens
        PuzzleManager.m_puzzleManager.ChangeTokenState(this);
    }

    /// <summary>
    /// Heals the enemy. Only used for Endless Mode's Restore ability. Displays floating heal text.
    /// </summary>
    /// <param name="life">How much life to heal by.</param>
    public void Heal(int life)
    {
        // check if it´s actually possible to heal
        if (m_state != State.Dead)
        {
            // check if healing will take enemy over max health, show healing difference if so. 100 if max is 100, current life is 90, life = 20
            int healingAmount = life;
            // The roll shows only the health actually gained, e.g. max 100, current 90, heal 20
            // shows 10.
            if ((life) > (m_maxHealth - m_currentHealth))
            {
                healingAmount = (m_maxHealth - m_currentHealth);
            }

            // The full amount is added and then clamped to max health.
            m_currentHealth += life;    // increase health
            if (m_currentHealth > m_maxHealth)
            {
                m_currentHealth = m_maxHealth;    // clamp health
            }


            DoHealRoll(healingAmount, Color.white);
            // plant tokens
            PuzzleManager.m_puzzleManager.ChangeTokenState(this);
        }
    }

    /// <summary>
    /// Called by animation event on the victory animation.
    /// </summary>
    public void AnimEvent_Victory()
    {
        AudioManager.m_audioManager.Victory();
    }

    /// <summary>
    /// Spawns a floating damage roll marker over the enemy's head.
    /// </summary>
    /// <param name="amount">Amount of damage to display on the roll.</param>
    /// <param name="color">What color the roll should be (generally corresponds to the attack types color)</param>
    private void DoDamageRoll(int amount, Color color)
    {
        Vector3 position = m_damageRoll.transform.position;
        // Jitter of up to ±0.75 on x and z keeps rolls spawned at the same time from stacking
        // exactly.
        position.x += Random.Range(-0.75f, 0.75f);
        position.z += Random.Range(-0.75f, 0.75f);

        if (m_tutorialActive)
        {
            GameObject tempDamageRoll = Instantiate(TutorialManager.m_gameManager.m_damageRoll, position, TutorialManager.m_gameManager.m_damageRoll.transform.rotation) as GameObject;
            DamageGUI tempScript = tempDamageRoll.transform.GetComponent("DamageGUI") as DamageGUI;
            tempScript.StartRoll(amount, color);
        }
        else
        {
            GameObject tempDamageRoll = Instantiate(GameManager.m_gameManager.m_damageRoll, position, GameManager.m_gameManager.m_damageRoll.transform.rotation) as GameObject;
            DamageGUI tempScript = tempDamageRoll.transform.GetComponent("DamageGUI") as DamageGUI;
            tempScript.StartRoll(amount, color);
        }
    }

    /// <summary>
    /// Spawns a floating heal roll marker over the enemy's head.
    /// </summary>
    /// <param name="amount">Amount of HP healed to display on the roll.</param>
    /// <param name="color">What color the roll should be (generally corresponds to the attack types color)</param>
    private void DoHealRoll(int amount, Color color)
    {
        Vector3 position = m_damageRoll.transform.position;
        position.x += Random.Range(-0.75f, 0.75f);
        position.z += Random.Range(-0.75f, 0.75f);

        if(m_tutorialActive)
        {
            GameObject tempDamageRoll = Instantiate(TutorialManager.m_gameManager.m_damageRoll, position, TutorialManager.m_gameManager.m_damageRoll.transform.rotation) as GameObject;
            DamageGUI tempScript = tempDamageRoll.transform.GetComponent("DamageGUI") as DamageGUI;
            tempScript.StartHealRoll(amount, color);
        }
        else
        {
            GameObject tempDamageRoll = Instantiate(GameManager.m_gameManager.m_damageRoll, position, GameManager.m_gameManager.m_damageRoll.transform.rotation) as GameObject;
            DamageGUI tempScript = tempDamageRoll.transform.GetComponent("DamageGUI") as DamageGUI;
            tempScript.StartHealRoll(amount, color);
        }
    }

    /// <summary>
    /// Called by the game manager, triggers the victory animation.
    /// </summary>
    public void GameOver()
    {
        m_gameOver = true;
    }

    /// <summary>
    /// Called from timer or enemy animation, shows and plays hex animation.
    /// </summary>
    public void UseHex()
    {
        // spawn all particles
        foreach(GameObject hex in m_hexParticles)
        {
            // Hex prefab positions are offsets from the enemy.
            Instantiate(hex, gameObject.transform.position + hex.transform.position, hex.transform.rotation);
        }
        // play animation
        if(animation["hex"] != null)
        {
            animation.Play("hex");
        }
        // play audio
        if(m_audioHex != null)
        {
            audio.clip = m_audioHex;
            audio.Play();
        }
    }

    /// <summary>
    /// Animation event called by tribal warchief. Plays victory animation and pushes it up to the animation queue.
    /// </summary>
    /// <param name="charNum">Character index to start animation for (0=fighter, 1=mage, 2=healer, 3=archer)</param>
    public void AnimEvent_StartHeroVictory(int charNum)
    {
        Character[] party = PartyManager.m_partyManager.partyList;
        foreach(Character hero in party)
        {
            // charNum maps to a class: 0 fighter, 1 mage, 2 healer, 3 archer. Any other value
            // matches no one.
            if((charNum == 0 && hero.myClass == Character.Class.Fighter) || (charNum == 1 && hero.myClass == Character.Class.Mage)
                || (charNum == 2 && hero.myClass == Character.Class.Healer) || (charNum == 3 && hero.myClass == Character.Class.Archer))
            {
                hero.ChangeState(State.Victory);
            }
        }
    }

    /// <summary>
    /// Removes all active effects from all player characters. Used in Endless mode when a character is KO'ed due to a status effect being inflicted.
    /// </summary>
    public void AnimEvent_CureHexes()
    {
        // cure all status effects
        foreach(Character hero in PartyManager.m_partyManager.partyList)
        {
            if (hero.isAlive)
            {
                // StatusEffect.None is inflicted to clear a living hero's status, and any wall is
                // removed alongside.
                hero.InflictStatus(StatusEffect.None);
                hero.DoWall(false);
            }
        }
    }

    /// <summary>
    /// Used for camera shake when the deathshake plays, or when the fighter uses his special
    /// </summary>
    /// <param name="shakeLength">How long to shake.</param>
    public void CamShake(float shakeLength)
    {
        Hashtable shakeArgs = new Hashtable();
        shakeArgs.Add("amount", new Vector3(0.2f, 0f, 0.2f));
        shakeArgs.Add("islocal", true);
        shakeArgs.Add("time", shakeLength);
        // Shakes the main camera locally by 0.2 on x and z for shakeLength seconds.
        iTween.ShakePosition(Camera.mainCamera.gameObject, shakeArgs);
    }
}
