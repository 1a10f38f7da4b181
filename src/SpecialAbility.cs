using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A class to handle playing and ending a character's Special ability
/// </summary>
public class SpecialAbility : MonoBehaviour 
{
    /// <summary>
    /// Character class that uses this Special Ability
    /// </summary>
    public Character.Class m_class;

    /// <summary>
    /// The game objects that get created when using the Special.  Usually the Special window, timer bar, and panel.
    /// </summary>
    public GameObject[] m_specialObjects;

    /// <summary>
    /// Static special ability
    /// </summary>
    public static SpecialAbility m_specialAbility;

    /// <summary>
    /// How much time the special has currently been on
    /// </summary>
    public float m_currentTime = 0;

    /// <summary>
    /// List of game objects that have been instantiated 
    /// </summary>
    List<GameObject> m_objects;

    /// <summary>
    /// The timer bar to show how much time is left in the special
    /// </summary>
    Transform m_timerBar;

    /// <summary>
    /// If the special has finished
    /// </summary>
    bool m_specialOver = false;

    /// <summary>
    /// How long the special audio timer has been on for
    /// </summary>
    public float m_reviveAudioTimer = 0;

    /// <summary>
    /// How long the special audio shield charge has been on for
    /// </summary>
    public float m_shieldChargeFXTimer = 0;

    /// <summary>
    /// How long the special healing FX has been on for
    /// </summary>
    public float m_healFXTimer = 0;

    /// <summary>
    /// If the board should be cleared when the special timer elapses
    /// </summary>
    public bool m_clearBoard = true;

    /// <summary>
    /// If the timer bar should be showed
    /// </summary>
    public bool m_showtimer = true;

    /// <summary>
    /// How long the timer should go for
    /// </summary>
    public float m_duration = 3;

    /// <summary>
    /// Called when the special has loaded
    /// </summary>
    void Awake()
    {
        //Set the static special ability reference
        m_specialAbility = this;
    }

    /// <summary>
    /// Instantiate special objects and set the timer reference if needed
    /// </summary>
    public void Initialize()
    {
        //Instantiate special ability objects
        m_objects = new List<GameObject>();
        // Each prefab is cloned at its own position and rotation. Every clone is kept in m_objects
        // so EndSpecial can destroy it.
        foreach(GameObject obj in m_specialObjects)
        {
            GameObject g = (GameObject)Instantiate(obj, obj.transform.position, obj.transform.rotation);
            //Add object to list
            m_objects.Add(g);
            //If there is a timer bar, get a reference to it
            if(m_showtimer && m_timerBar == null)
            {
                // The timer bar is looked up only on the first clone. So when m_showtimer is set,
                // that clone must contain a child named Timer_Parent.
                m_timerBar = g.transform.Find("Timer_Parent").GetComponent<Transform>();
            }
        }
        //Only the Mage has to modify the duration time
        if (this.gameObject.tag == "MageSpecial01")
        {
            // Only MageSpecial01 gets the meditation bonus. It is added to m_duration on each call
            // to Initialize.
            m_duration += PartyManager.m_partyManager.mageMeditation;
        }
    }

    /// <summary>
    /// Update the Special Ability
    /// </summary>
    /// <param name="currentTouch">Current player touch</param>
    public void DoUpdate(InputManager.ThisTouch currentTouch)
    {
        //Decrement shield charge fx timer
        if (m_shieldChargeFXTimer != 0)
        {
            // The FX timers count down to 0 and then stop. The clamp keeps them between 0 and 10.
            // They keep ticking after the special is over.
            m_shieldChargeFXTimer = Mathf.Clamp(m_shieldChargeFXTimer - Time.deltaTime, 0, 10);
        }
        //Decrement heal fx timer
        if (m_healFXTimer != 0)
        {
            m_healFXTimer = Mathf.Clamp(m_healFXTimer - Time.deltaTime, 0, 10);
        }
        //Decrement revived special fx timer
        if (m_reviveAudioTimer != 0)
        {
            m_reviveAudioTimer = Mathf.Clamp(m_reviveAudioTimer - Time.deltaTime, 0, 10);
        }

        //If the special has not ended
        if (!m_specialOver)
        {
            //Increment current time
            m_currentTime += Time.deltaTime;
            if (m_showtimer)
            {
                //Update the timer bar based on how long the special has been on
                float t = m_currentTime / m_duration;
                // m_timerBar is only set in Initialize, so Initialize must run before DoUpdate
                // when m_showtimer is true.
                Vector3 scale = m_timerBar.transform.localScale;
                // Mathf.Lerp clamps t to 0..1, so the bar shrinks from full width to 0. For
                // example, with a 3 second duration, after 1.5 seconds scale.x is 0.5.
                scale.x = Mathf.Lerp(1, 0, t);
                m_timerBar.transform.localScale = scale;
            }
            //Done with special
            if (m_currentTime >= m_duration)
            {
                //If the Fighter Special 1 is running, Jump Out early
                if(PuzzleManager.m_puzzleManager.currentSpecial.tag == "FighterSpecial01")
                {
                    // Fighter specials 01 and 03 are not ended here; their own JumpOut is called
                    // instead. m_specialOver is set after either path, so this branch runs once.
                    FighterSpecial01.m_fighterSpecial01.JumpOut();
                }
                    //If the Fighter Special 3 is running, Jump Out early
                else if (PuzzleManager.m_puzzleManager.currentSpecial.tag == "FighterSpecial03")
                {
                    FighterSpecial03.m_fighterSpecial03.JumpOut();
                }
                else
                {
                    //End the special
                    PuzzleManager.m_puzzleManager.EndSpecial(false);
                }
                //Update special over variable
                m_specialOver = true;
            }

            //Get a reference to the puzzle manager and party manager
            PuzzleManager puzzleManager = PuzzleManager.m_puzzleManager;
            // Touch handling below still runs on the frame where the timer runs out.
            PartyManager partyManager = PartyManager.m_partyManager;
            //Get the current touch position
            Vector3 pos = currentTouch.currentPosition;
            //If a special is running
            if (puzzleManager.puzzleState == PuzzleManager.PuzzleState.SpecialMode)
            {
                //Raycast from the camera towards the touch, if an object is hit, store that info in the hit variable
                Ray ray = Camera.mainCamera.ScreenPointToRay(pos);
                RaycastHit hit;
                // Only a touch whose ray hits a collider has any effect.
                if (Physics.Raycast(ray, out hit))
                {
                    //If the current special is Mage 2, and the touch is released, store the hit target
                    //The mage special involves transmuting token types
                    if (puzzleManager.currentSpecial.gameObject.tag == "MageSpecial02" && currentTouch.touchPhase == InputManager.ThisTouch.Phase.Released)
                    {
                        //If the touched object is a token, change the type
                        if (hit.transform.gameObject.tag == "Token")
                        {
                            Token tok = (Token)hit.transform.gameObject.GetComponent("Token");
                            // MageSpecial02 acts on release only, and never on Blank tokens. The
                            // token is retyped to the first living Mage's base token. The break
                            // stops after that Mage.
                            if (tok.type != Token.TokenType.Blank)
                            {
                                List<Character> charList = partyManager.livingPartyList;
                                foreach (Character ch in charList)
                                {
                                    if (ch.myClass == Character.Class.Mage)
                                    {
                                        AudioManager.m_audioManager.PlaySFX(Mage.m_mage.m_audioTransmute);
                                        Vector3 sparklePos = tok.transform.position;
                                        Instantiate(Mage.m_mage.m_transumteParticle, sparklePos, Mage.m_mage.m_transumteParticle.transform.rotation);
                                        Token baseTokenType = ch.baseToken;
                                        tok.ReType(baseTokenType, ch);

                                        // A fixed 175 damage collider is spawned at the retyped
                                        // token. The empty type list is passed as is.
                                        float damage = 175;
                                        List<int> legalTypeList = new List<int>();
                                        GameObject specialAttack = (GameObject)Instantiate(PuzzleManager.m_puzzleManager.m_tokenDestroyCollider,
                                        tok.transform.position,
                                        PuzzleManager.m_puzzleManager.m_tokenDestroyCollider.transform.rotation);
                                        TokenDestroyCollider tokenDestroyCollider = specialAttack.GetComponent<TokenDestroyCollider>();
                                        tokenDestroyCollider.Initiate(legalTypeList, false, damage, 1);
                                        specialAttack.animation.Play();
                                        break;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                            }
                        }
                    }
                        //If the current special is Mage 3, and the touch is released, target the hit Token
                        //The Mage Special involves transforming Heroes back into Tokens
                    else if (puzzleManager.currentSpecial.gameObject.tag == "MageSpecial03" && hit.transform.gameObject.tag == "Token" && currentTouch.touchPhase == InputManager.ThisTouch.Phase.Released)
                    {
                        Token tok = (Token)hit.transform.gameObject.GetComponent("Token");
                        // MageSpecial03 acts only on the four hero base tokens, and only when the
                        // token is not frozen. The token's own character must still be in the
                        // living party, and the token becomes that character's attack token.
                        if (tok.type == Token.TokenType.ArcherBase || tok.type == Token.TokenType.FighterBase || tok.type == Token.TokenType.HealerBase || tok.type == Token.TokenType.MageBase)
                        {
                            if (!tok.isFrozen)
                            {
                                List<Character> charList = partyManager.livingPartyList;
                                foreach (Character ch in charList)
                                {
                                    if (ch == tok.myChar)
                                    {
                                        AudioManager.m_audioManager.PlaySFX(Mage.m_mage.m_audioTransmute);
                                        Vector3 sparklePos = tok.transform.position;
                                        Instantiate(Mage.m_mage.m_transumteParticle, sparklePos, Mage.m_mage.m_transumteParticle.transform.rotation);
                                        Token baseTokenType = ch.attackToken;
                                        tok.ReType(baseTokenType, ch);

                                        float damage = 175;
                                        List<int> legalTypeList = new List<int>();
                                        GameObject specialAttack = (GameObject)Instantiate(PuzzleManager.m_puzzleManager.m_tokenDestroyCollider,
                                        tok.transform.position,
                                        PuzzleManager.m_puzzleManager.m_tokenDestroyCollider.transform.rotation);
                                        TokenDestroyCollider tokenDestroyCollider = specialAttack.GetComponent<TokenDestroyCollider>();
                                        tokenDestroyCollider.Initiate(legalTypeList, false, damage, 1);
                                        specialAttack.animation.Play();
                                        break;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                            }

                        }
                    }
                        //The Archer's special taps the screen to shoot arrows at the enemy.  Different Archer Specials apply different debuffs to the enemy
                    else if (puzzleManager.currentSpecial.tag == "ArcherSpecial01" || puzzleManager.currentSpecial.tag == "ArcherSpecial02" || puzzleManager.currentSpecial.tag == "ArcherSpecial03")
                    {
                        //Find angle based on current position minust start position
                        if (currentTouch.touchPhase == InputManager.ThisTouch.Phase.Released)
                        {
                            // The swipe is the release position minus the start position.
                            // sqrMagnitude over 150 means a length over about 12.25, because the
                            // square root of 150 is about 12.25.
                            Vector3 angle = currentTouch.currentPosition - currentTouch.startPosition;
                            //Only fire if the swipe is long enough
                            float sqrMagnitude = angle.sqrMagnitude;
                            if (sqrMagnitude > 150)
                            {
                                // Screen y is moved into world z and y is zeroed, so the arrow
                                // flies flat. For example, a swipe of (30, 40, 0) becomes (30, 0,
                                // 40) and normalizes to (0.6, 0, 0.8).
                                angle.z = angle.y;
                                angle.y = 0;
                                angle.Normalize();

                                List<Character> charList = partyManager.livingPartyList;
                                foreach (Character ch in charList)
                                {
                                    if (ch.myClass == Character.Class.Archer)
                                    {
                                        // The cast requires the Archer-class character to be an
                                        // Archer. Only the first living Archer fires.
                                        Archer archer = (Archer)ch;
                                        archer.SpawnSpecialArrow(angle);
                                        break;
                                    }

                                }
                            }

                        }

                    }

                }
            }
        }
    }

    /// <summary>
    /// Called when a special ability button is pressed
    /// </summary>
    /// <param name="numButton">The number of the button clicked</param>
    public void SpecialButtonClick(int numButton)
    {
        //Fighter 2 special requires a window opened up by a hit
        if (PuzzleManager.m_puzzleManager.currentSpecial.tag == "FighterSpecial02")
        {
            // The bonus flag is set only while the hit window is valid. Other presses do nothing.
            // The Fighter specials ignore numButton.
            if (FighterSpecial02.m_fighterSpecial02.isWindowValid)
            {
                //If the extra window hit is present, enable the bonus damage
                FighterSpecial02.m_fighterSpecial02.extraDamage = true;
            }
        }
            //Fighter 1 special requires a window opened up by a hit
        else if (PuzzleManager.m_puzzleManager.currentSpecial.tag == "FighterSpecial01")
        {
            if (FighterSpecial01.m_fighterSpecial01.isWindowValid)
            {
                //If the extra window hit is present, enable the bonus damage
                FighterSpecial01.m_fighterSpecial01.extraDamage = true;
            }
        }
            //Fighter 3 special requires a window opened up by a hit
        else if (PuzzleManager.m_puzzleManager.currentSpecial.tag == "FighterSpecial03")
        {
            if (FighterSpecial03.m_fighterSpecial03.isWindowValid)
            {
                //If the extra window hit is present, enable the bonus damage
                FighterSpecial03.m_fighterSpecial03.extraDamage = true;
            }
        }
            //Healer 1 special heals the Fighter once
        else if (PuzzleManager.m_puzzleManager.currentSpecial.tag == "HealerSpecial01" && numButton == 0)
        {
            // For HealerSpecial01 and HealerSpecial03, buttons 0 to 3 map to Fighter, Mage, Healer
            // and Archer. Any other number does nothing.
            PartyManager.m_partyManager.HealChar(Character.Class.Fighter);
        }
            //Healer 1 special heals the Mage once
        else if (PuzzleManager.m_puzzleManager.currentSpecial.tag == "HealerSpecial01" && numButton == 1)
        {
            PartyManager.m_partyManager.HealChar(Character.Class.Mage);
        }
            //Healer 1 special heals the healer once
        else if (PuzzleManager.m_puzzleManager.currentSpecial.tag == "HealerSpecial01" && numButton == 2)
        {
            PartyManager.m_partyManager.HealChar(Character.Class.Healer);
        }
            //Healer 1 special heals the Archer once
        else if (PuzzleManager.m_puzzleManager.currentSpecial.tag == "HealerSpecial01" && numButton == 3)
        {
            PartyManager.m_partyManager.HealChar(Character.Class.Archer);
        }
            //Healer 3 special charges the Fighter's shield
        else if (PuzzleManager.m_puzzleManager.currentSpecial.tag == "HealerSpecial03" && numButton == 0)
        {
            PartyManager.m_partyManager.ChargeShield(Character.Class.Fighter);
        }
            //Healer 3 special charges the Mage's shield
        else if (PuzzleManager.m_puzzleManager.currentSpecial.tag == "HealerSpecial03" && numButton == 1)
        {
            PartyManager.m_partyManager.ChargeShield(Character.Class.Mage);
        }
            //Healer 3 special charges the Healer's shield
        else if (PuzzleManager.m_puzzleManager.currentSpecial.tag == "HealerSpecial03" && numButton == 2)
        {
            PartyManager.m_partyManager.ChargeShield(Character.Class.Healer);
        }
            //Healer 3 special charges the Archer's shield
        else if (PuzzleManager.m_puzzleManager.currentSpecial.tag == "HealerSpecial03" && numButton == 3)
        {
            PartyManager.m_partyManager.ChargeShield(Character.Class.Archer);
        }
            //Healer 2 special has a moving button that must be pressed to activate the heal
        else if (PuzzleManager.m_puzzleManager.currentSpecial.tag == "HealerSpecial02")
        {
            // HealerSpecial02 ignores numButton. Any press moves its button.
            HealerSpecial02.m_healerSpecial02.Move();
        }

    }

    /// <summary>
    /// Ends a special
    /// </summary>
    public void EndSpecial()
    {
        //Destroy special objects
        foreach(GameObject obj in m_objects)
        {
            // m_objects is created in Initialize, so EndSpecial must not run before it. Destroy
            // takes effect at the end of the frame.
            Destroy(obj);
        }
    }

}
